/*
 * Starts the Word add-in and supplies shared settings and mistake categories. The constructor runs
 * Initialize, which sets the file paths under roaming app data, copies missing setting files from
 * the add-in's Resources folder, and loads settings twice: first the bundled reference copy, then
 * the user's cached copy. If the versions differ, the cached Systemd section is replaced. Valid
 * API entries then go to Service.ApiMapping. GetOemName, GetAppName and GetResultTitle read the
 * static Setting, so they depend on Initialize having loaded it. LoadMistakeType asks the server
 * for mistake categories, caches the raw reply in MistakeTypesFile, and falls back to that cache.
 */
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Configuration;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Util;
using IxtaTor.Models.Mistakes;

namespace IxtaTor
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        #region 属性

        /// <summary>
        /// 库根目录
        /// </summary>
        public static string AddinPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// 本地设置对象
        /// </summary>
        public static SettingRoot Setting;

        public static string CurrentEndPointSettingKey;

        #region AssemblyInfo

        /// <summary>
        /// When there is no title attribute, or its title is empty, this falls back to the assembly
        /// file name without its extension, so a CodeBase ending in IxtaTor.dll gives IxtaTor.
        /// </summary>
        public static string AssemblyTitle
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        /// <summary>
        /// Assembly versions carry four parts, so this reads like 1.2.0.0.
        /// </summary>
        public static string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public static string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public static string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public static string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public static string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// GetCurrentMethod inside a field initializer returns the App constructor, so this holds
        /// App's namespace, IxtaTor.
        /// </summary>
        public string ProjectName = MethodBase.GetCurrentMethod().DeclaringType.Namespace;

        public App()
        {
            // Initialize runs inside the constructor after the XAML resources load, so paths,
            // Setting and Service.ApiMapping are set by the time construction returns, unless
            // Initialize logged a failure.
            InitializeComponent();

            Initialize();
        }

        /// <summary>
        /// CheckoutNecessaryFile finds ConfigFile and MistakeTypesFile by property name through
        /// reflection, so renaming either breaks that lookup.
        /// </summary>
        public static string AppPath { get; set; }
        public static string ConfigFile { get; set; }
        public static string MistakeTypesFile { get; set; }

        public static bool BetaDebug { get; set; }

        public static string GetAppName(bool isPart = false)
        {
            // With ProductEnglish A and MediumLine B this returns A-B_WordAddin, or A_WordAddin
            // when isPart is set and the line is Default.
            return GetOemName(isPart) + "_WordAddin";
        }

        public static string GetOemName(bool isPart = false)
        {
            var name = Setting.Systemd.ProductEnglish.Values + "-" + Setting.Systemd.MediumLine.Values;
            // isPart shortens the name only when MediumLine parses to Default; any other line
            // keeps the full A-B form.
            if (isPart && Setting.Systemd.MediumLine.GetValues<MediumLines>() == MediumLines.Default)
            {
                name = Setting.Systemd.ProductEnglish.Values;
            }
            return name;
        }

        public static string GetResultTitle()
        {
            // ResultTitle wins when it has text; a null or empty ResultTitle falls back to
            // ProductName.
            return string.IsNullOrEmpty(Setting.Systemd.ResultTitle.Values) ? Setting.Systemd.ProductName.Values : Setting.Systemd.ResultTitle.Values;
        }

        /// <summary>
        /// Every failure here is only logged, so the add-in keeps starting even with missing files
        /// or bad settings.
        /// </summary>
        public void Initialize()
        {
            try
            {
                BetaDebug = IxtaTor.Properties.Settings.Default.BetaDebug;

                // Settings and logs live under the user's roaming data folder, in Company\Product
                // taken from the assembly attributes.
                AppPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AssemblyCompany, AssemblyProduct);
                // These bare file names are also looked up under AddinPath\Resources, so they must
                // match the bundled files.
                ConfigFile = System.IO.Path.Combine(AppPath, "Addin.setting");
                MistakeTypesFile = System.IO.Path.Combine(AppPath, "mistakeTypes.json");

                var logPath = System.IO.Path.Combine(AppPath, "logs");
                // CreateDirectory builds every missing parent, so this also creates AppPath,
                // before the necessary files are checked.
                if (!Directory.Exists(logPath))
                {
                    Directory.CreateDirectory(logPath);
                }

                Log.Information("Initialize WordAddin.");
                Log.Information("APP_PATH: {0}", AppPath);
                Log.Information("ADDIN_PATH: {0}", AddinPath);

                // 如果需要的文件不存在，就需要终止程序
                if (!CheckoutNecessaryFile(NecessaryFiles.ConfigFile)
                    || !CheckoutNecessaryFile(NecessaryFiles.MistakeTypesFile))
                {
                    // The message box only warns; start-up goes on after it whichever button is
                    // pressed.
                    MessageBox.Show("配置文件不存在!", "启动失败", MessageBoxButton.OKCancel);
                }

                // 本地参考设置文件路径
                var extSettingFileName = System.IO.Path.GetFileName(ConfigFile);
                // This is the same Resources file that CheckoutNecessaryFile copies on first run,
                // so a fresh cache matches it and the version check below finds no difference.
                var refSettingPath = System.IO.Path.Combine(AddinPath, "Resources", extSettingFileName);
                // 从本地参考设置文件的加载配置
                SettingHelper.Init(refSettingPath, typeof(SettingRoot), false);
                // The reference object must be taken now, because the next Init replaces
                // SettingHelper.setting. The as cast yields null for any other type, which skips
                // the upgrade check.
                var refSetting = SettingHelper.setting as SettingRoot;


                // 重新读取本地缓存，存放最新的安装路径的配置文件。
                SettingHelper.Init(ConfigFile, typeof(SettingRoot), false);
                // From here SettingHelper.Save writes to ConfigFile, not to the reference file.
                Setting = (SettingRoot)SettingHelper.setting;


                // 如果本地缓存和本地参考配置不一至（说明是软件进行了升级）
                if (refSetting != null && Setting != null)
                {
                    // 修改本地缓存 Systemd
                    if (Setting.Systemd.Version.Values != refSetting.Systemd.Version.Values)
                    {
                        // A version change replaces only the Systemd section; the user's other
                        // cached sections stay as they were.
                        Setting.Systemd = refSetting.Systemd;

                        // The file is written only on a version change, so an unchanged cache is
                        // not rewritten here.
                        SettingHelper.Save();
                    }
                }

                // 存放暂时没有做任何保护性判断的本地的Setting的ApiMaps的字典
                // 这里做了一轮保护性处理
                var Maps = new Dictionary<string, string>();
                // Entries with an empty address or a repeated name are logged and dropped; the
                // first entry for a name wins.
                foreach (var apiMap in Setting.Systemd.Network.ApiMaps)
                {
                    var address = apiMap.Value;
                    var name = apiMap.Key;

                    if (!string.IsNullOrEmpty(address) && !Maps.TryGetValue(apiMap.Key, out var _))
                    {
                        // 添加类似“login”字符串之类的东西
                        Maps.Add(name, address);
                        continue;
                    }

                    // This logs entries that were skipped, not ones that were added.
                    Log.Information("FOUND: {0}, {1}", name, address);

                }

                // The count is taken after filtering, so it can be lower than the number of
                // ApiMaps entries.
                Log.Information("ApiCount" + Maps.Count);


                // The map is replaced as a whole. If anything above threw, this line is never
                // reached and Service.ApiMapping keeps its earlier value.
                Service.ApiMapping = Maps;
            }
            catch (Exception ex)
            {
                // Errors are swallowed here; if loading threw before Setting was assigned, Setting
                // stays null for the getters above.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// 如果需要的文件不存在，就新建文件
        /// </summary>
        /// <returns></returns>
        private static bool CheckoutNecessaryFile(NecessaryFiles fileType)
        {
            bool IsOk = false;

            // For NecessaryFiles.ConfigFile this gives the name ConfigFile, whose property value
            // is the Addin.setting path under AppPath.
            var filename = fileType.ToString();
            // The enum member name must match a static string property on App, such as ConfigFile,
            // or this lookup throws.
            var path = typeof(App).GetProperty(filename).GetValue(null).ToString();

            Log.Information("{0} path is {1}", filename, path);

            // 目标文件存在
            if (File.Exists(path))
            {
                Log.Information("{0} is exists", filename);
                // An existing file is kept as is, whatever the bundled copy holds; the upgrade
                // path relies on the Systemd version compare instead.
                return true;

            }

            // 文件名称
            var file = Path.GetFileName(path);
            // 文件目录
            var folder = Path.GetDirectoryName(path);
            // The folder is the parent of the target path, usually AppPath, which Initialize has
            // already created.
            Log.Information("Destination Path is: {0}", folder);

            // 如果目标目录不存在，就新建该目录
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }

            // 推断文件的源文件路径
            var src = Path.Combine(AddinPath, "Resources", file);
            // 如果源文件不存在，代表 加载项被破坏（例如被杀毒软件隔离部份文件）
            if (!File.Exists(src))
            {
                // A missing bundled source returns false, and Initialize then shows its start-up
                // warning.
                var msg = $"{filename} not detected at {src}";
                Log.Error(msg);
                return IsOk;
            }


            // Overwrite is never reached for an existing file, since that case returned above.
            if (!File.Exists(path))//-- 该文件不存在放置覆盖
                File.Copy(src, path, true);

            // The file is present now, either found or copied, so the check reports success.
            IsOk = true;
            return IsOk;
        }

        /// <summary>
        /// Returns the category groups to show. When the server reply has data, the server list is
        /// used and cached; when it is unusable, the cached file is used.
        /// </summary>
        public static List<Models.Mistakes.MistakeTypeModel> LoadMistakeType()
        {
            // This blocks the calling thread until the server replies; an empty reply returns null
            // with no local fallback.
            var jsonString = Quadalor_Common.Core.Service.getMistakeTypesFromServer().Result;
            if (string.IsNullOrEmpty(jsonString))
            {
                return null;
            }

            // This makes sure the cache file exists, copying it from Resources if needed, so the
            // fallback read at the end has a file to open.
            CheckoutNecessaryFile(NecessaryFiles.MistakeTypesFile);

            //使用线上接口
            if (jsonString != null)
            {
                // Deserializing, flattening and writing the cache all sit in this try, so any
                // failure drops through to the cached file.
                try
                {
                    MistakeTypeRespondModel json = JsonConvert.DeserializeObject<MistakeTypeRespondModel>(jsonString);

                    // A reply without data, or with an empty list for the user's case, also drops
                    // through to the cached file.
                    if (json != null && json.data != null)
                    {
                        // A logged-in user gets listNew, flattened so each subclass holds the leaf
                        // types titled with their parent main_cate; otherwise the flat list is
                        // wrapped in one "所有错误" group.
                        if (Service.LoginedUser != null)
                        {
                            // The remaining character count is refreshed only for a logged-in
                            // user, and before the list check, so it updates even when listNew is
                            // empty.
                            Service.LoginedUser.CharacterResidue = json.data.wordleft_nums;
                            if (json?.data?.listNew?.Count() > 0)
                            {
                                // The raw reply overwrites the cache only when it carries a
                                // non-empty list, so an empty reply never erases an earlier good
                                // cache.
                                File.WriteAllText(MistakeTypesFile, jsonString);
                                var listNew = json.data.listNew.ToList();
                                foreach (var item in listNew)
                                {
                                    if (item.subclass != null && item.subclass.Count > 0)
                                    {
                                        List<MistakeTypeModel> leafTypes = new List<MistakeTypeModel>();
                                        // Removing the head each pass empties subclass, which is
                                        // then replaced by the flattened list.
                                        while (item.subclass.Count > 0)
                                        {
                                            // For subclass [S1 titled X with a and b, S2 titled Y
                                            // with c], the loop yields [a titled X, b titled X, c
                                            // titled Y], all unchecked.
                                            var subclassModel = item.subclass[0];
                                            foreach (MistakeTypeModel leafType in subclassModel.list)
                                            {
                                                leafType.Title = subclassModel.main_cate;
                                                leafType.IsChecked = false;
                                                leafTypes.Add(leafType);
                                            }
                                            item.subclass.Remove(subclassModel);
                                        }
                                        item.subclass = leafTypes;
                                    }
                                }
                                // The returned items are the deserialized objects, changed in
                                // place; items without subclasses come back untouched.
                                return listNew;
                            }
                        }
                        else
                        {
                            // Without a logged-in user only the flat list field is used, and
                            // listNew is ignored.
                            if (json?.data?.list?.Count() > 0)
                            {
                                File.WriteAllText(MistakeTypesFile, jsonString);
                                // All flat types go into one group, giving the view a single
                                // category.
                                List<MistakeTypeModel> mistakeTypeModels = new List<MistakeTypeModel>()
                                {
                                    new MistakeTypeModel(){
                                        main_cate="所有错误",
                                        list=json.data.list.ToList()
                                    }
                                };
                                return mistakeTypeModels;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // After logging, control continues to the cached-file fallback below.
                    Log.Error(ex, "获取在线错误类型失败： ");
                }
            }
            // Fallback reads the cached file: listNew for a logged-in user when it holds one,
            // otherwise its list wrapped in one "所有错误" group as above.
            var cachedJson = File.ReadAllText(MistakeTypesFile);
            // The cache holds either the last good server reply or the bundled Resources copy.
            var cachedRespond = JsonConvert.DeserializeObject<MistakeTypeRespondModel>(cachedJson);

            // Cached listNew is returned as stored, without the subclass flattening and unchecking
            // done for a live reply.
            if (Service.LoginedUser != null && cachedRespond?.data?.listNew?.Count() > 0)
                return cachedRespond.data.listNew.ToList();
            // Without a usable cached list the single group gets an empty list, so the caller
            // still receives one group rather than null.
            return new List<MistakeTypeModel>() { new MistakeTypeModel() { main_cate = "所有错误", list = cachedRespond?.data?.list?.ToList() ?? new List<MistakeTypeModel>() } };
        }

    }
}
