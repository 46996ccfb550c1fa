/*
 * Runs the Word ribbon tab. On load it decides which buttons are visible from the configured
 * medium line, business line and feature flags, and loads each button's image. It then disables
 * the working buttons and, depending on the medium, either starts an auto-login on a background
 * task, checks DVD activation, or enables everything straight away for the offline line.
 * SetButtonsLoginState switches the tab between its logged-in and logged-out looks, and Load,
 * InitLogin and the token check all call it. Most clicks go to ButtonClickDisptcher, which checks
 * the token for eight of the buttons, then maps the button name to a view model by reflection and
 * invokes it; the debug buttons have their own handlers.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Products;
using Quadalor_Common.Util;
using TortaZa.ViewModels.Forms.Menus;
using TortaZa.ViewModels.Presentations.Page.Account;
using TortaZa.ViewModels.Presentations.Page.Offlines;
using Serilog;
using Quadalor_Common.Core;
using IxtaTor.Views.Presentations.Windows;
using System.Windows.Controls;
using System.Windows;
using Quadalor_Common.Interfaces.Menus;

namespace TortaZa
{
    public partial class Quadalor_Menu
    {
        public int Width = 690;
        public int Height = 440;

        /// <summary>
        /// The ribbon factory comes from the add-in globals, and InitializeComponent must run here
        /// so that every designer-built control exists before Load reads it.
        /// </summary>
        public Quadalor_Menu()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        private void Quadalor_Menu_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                // WPF allows only one Application per AppDomain, so one is created only when none
                // exists; constructing a second would throw InvalidOperationException.
                if (System.Windows.Application.Current == null)
                {
                    new IxtaTor.App();
                }

                this.tabQuadalor.Label = App.Setting.Systemd.ProductName.Values;
                // Visibility is set before the login state because SetButtonsLoginState later
                // overrides the visibility of the upgrade, switch-industry and report buttons.
                this.SetButtonsVisibility();

                AddinHost addinHost = Globals.ThisAddIn.GetHostCollection().Host;
                var type = this.GetType();
                var fileds = RuntimeReflectionExtensions.GetRuntimeFields(type).ToList();
                // Only field names containing "btn" are kept. This leaves out buttonGetLog,
                // buttonGetUpload, buttonGetFormula and the check boxes, so they get no image.
                // SetBtnImage throws on a missing file, which ends this loop and the rest of Load
                // at the catch below, so the login handling never runs.
                var btnFileds = fileds.Where(x => x.Name.Contains("btn")).ToList();
                foreach (var item in btnFileds)
                {
                    if (item.GetValue(this) is RibbonButton button)
                    {
                        this.SetBtnImage(button, addinHost);
                    }
                }

                // Every working button starts disabled. If no login type is stored, they stay
                // disabled until the user logs in.
                this.SetButtonsLoginState(false);
                //如果是dvd激活版：那么要检查激活状态
                if (!string.IsNullOrEmpty(App.Setting.UserInfo.LoginType.Values))
                {
                    var loginType = App.Setting.UserInfo.LoginType.GetValues<ClientLoginTypes>();
                    var mediumLineType = App.Setting.Systemd.MediumLine.GetValues<MediumLines>();
                    // Every medium except Dvd and OfflineLine attempts auto-login. InitLogin
                    // itself acts only for Web, Api and Cli.
                    if (mediumLineType != MediumLines.Dvd && mediumLineType != MediumLines.OfflineLine)
                    {
                        Log.Information("AutoLogin is {0}.", App.Setting.UserInfo.AutoLogin.Values);
                        // The raw value is tested for null before it is read as a boolean, so a
                        // missing AutoLogin setting means no auto-login.
                        if (App.Setting.UserInfo.AutoLogin.Values != null && App.Setting.UserInfo.AutoLogin.GetValue())
                        {
                            Log.Information("quadalor_menu countdown start");
                            // The task is not awaited, so Load returns at once and the "countdown
                            // end" log appears before the login has finished.
                            Task.Run(() => this.InitLogin(loginType));   //实际中会花去部分时间去等待
                            Log.Information("quadalor_menu countdown end");
                        }
                    }
                    else if (mediumLineType == MediumLines.Dvd)
                    {
                        var vm = new ViewModels.Presentations.Page.Offlines.DvdActivationViewModel(true);
                        vm.checkActiveStatusAsync();
                    }
                    else if (mediumLineType == MediumLines.OfflineLine)
                    {
                        // The offline line needs no account. SetButtonsLoginState(true) skips its
                        // user-label branch for Dvd and OfflineLine, so a null LoginedUser is fine
                        // here.
                        this.SetButtonsLoginState(true);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Validates the stored credentials by fetching the common custom-word list with them. It
        /// has no await, so it runs to completion on the thread-pool thread started in Load and
        /// blocks on .Result while the service answers. Every failure path ends in
        /// SetButtonsLoginState(false), which also resets the login button label and enables it
        /// again.
        /// </summary>
        private async Task InitLogin(ClientLoginTypes loginType)
        {
            try
            {
                Log.Information("Menu InitLogin method invoked.");
                // The button is disabled while logging in so the user cannot start a second login;
                // SetButtonsLoginState re-enables it on every outcome.
                this.btnLogin.Label = "正在登录...";
                this.btnLogin.Enabled = false;
                string token = App.Setting.UserInfo.Token.Values;
                string name = App.Setting.UserInfo.Username.Values;
                string version = App.Setting.UserInfo.Version.Values;
                string userId = App.Setting.UserInfo.UserId.Values;
                string maxTextNumRestrict = App.Setting.UserInfo.MaxWordLimit.Values;

                MediumLines mediumLine = App.Setting.Systemd.MediumLine.GetValues<MediumLines>();
                BizLines biz = App.Setting.Systemd.BizLine.GetValues<BizLines>();
                if (mediumLine == MediumLines.Web || mediumLine == MediumLines.Api || mediumLine == MediumLines.Cli)
                {
                    Log.Information(
                        "{0}_{1}Addin-{2} product loging...",
                        App.Setting.Systemd.ProductEnglish.Values,
                        mediumLine,
                        biz);
                    if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(version) || string.IsNullOrEmpty(name))
                    {
                        // The description is passed as paramName so that the catch below, which
                        // logs ParamName, records it.
                        throw new ArgumentNullException(
                            paramName: string.Format("Login information is null. token: {0}, name: {1}, version: {2}, userId: {3}",
                                   string.IsNullOrEmpty(token) ? token : "***", name, version, userId));
                    }
                    string api = Service.GetUrl("customWord.get");
                    var accountTemp = new Account
                    {
                        Id = userId,
                        Token = token
                    };
                    var customWordsResult = Service.GetWordList(CustomizeWordTypes.Common, "", accountTemp).Result;
                    // The token counts as valid only when a result exists, its code is not 500 and
                    // its message does not contain "token" in any letter case. For example, a
                    // message "Token Expired" lowercases to "token expired" and is treated as a
                    // failure.
                    if (customWordsResult != null && customWordsResult.code != 500 && customWordsResult.GetMessage().ToLower().IndexOf("token") < 0)
                    {
                        var account = new Account();
                        account.Token = token;
                        account.Id = userId;
                        account.Name = name;
                        // Enum.Parse throws ArgumentException for an unknown version string, and
                        // int.Parse at the next line throws FormatException for a non-numeric
                        // limit. Both go to the general catch before LoginedUser is assigned, so
                        // the tab ends logged out.
                        account.Version = (UserTypeEnum)Enum.Parse(typeof(UserTypeEnum), version);
                        account.MaxTextNumRestrict = int.Parse(maxTextNumRestrict);
                        // LoginedUser must be set before SetButtonsLoginState(true), because that
                        // call reads its Name and Version.
                        Service.LoginedUser = account;
                        Service.SetUserEquities();
                        this.SetButtonsLoginState(true);
                        return;
                    }
                    else
                    {
                        App.ResetSettingUserInfo();
                        // The single-string constructor fills ParamName, so this message is what
                        // the ArgumentNullException catch logs.
                        throw new System.ArgumentNullException("Network error or token expired.");
                    }
                }
            }
            catch (System.ArgumentNullException ex)
            {
                this.SetButtonsLoginState(false);
                Log.Error(ex, ex.ParamName);
            }
            catch (Exception ex)
            {
                this.SetButtonsLoginState(false);
                Log.Error(ex, ex.Message);
            }
            Log.Information("Menu InitLogin method end");
        }
        /// <summary>
        /// Form-encodes the parameters and sends them by POST, or sends a GET to URL alone. Only a
        /// 200 response is deserialized from JSON into T. Any other status, and any exception,
        /// returns default(T). The HttpClient is disposed when the method exits.
        /// </summary>
        public static async Task<T> getHttpResults<T>(List<KeyValuePair<string, string>> RequestParams, string URL, bool IsPost = true)
        {
            using HttpClient httpClient = new HttpClient();
            try
            {
                // The content is built for both verbs, but the GET branch sends only the URL, so
                // GET parameters must already be part of URL.
                var content = new FormUrlEncodedContent(RequestParams);
                HttpResponseMessage response;
                if (IsPost) response = await Task.Run(() => httpClient.PostAsync(URL, content));
                else response = await Task.Run(() => httpClient.GetAsync(URL));

                if (response != null)
                {
                    Log.Information(response.StatusCode.ToString());
                    if (response.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Log.Information("接口请求成功：");
                        string respondResult = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<T>(respondResult);
                    }
                }
            }
            catch (Exception ex)
            {
                var errorx = ex;
            }
            return default(T);
        }

        private void SetBtnImage(RibbonButton button, AddinHost host)
        {
            string btnLable = button.Id;
            string addinHost = host.ToString();
            // The image path is AddinPath/Resources/Images/<host name>/<button Id>.png, so each
            // Office host has its own image folder keyed by control Id.
            string imgDataUri = Path.Combine(App.AddinPath, "Resources", "Images", addinHost, btnLable + ".png");
            Log.Information("{0} path is {1} ", btnLable, imgDataUri);
            if (!System.IO.File.Exists(imgDataUri))
            {
                string message = btnLable + " image is not exists at " + imgDataUri + " ";
                Log.Error(message);
                throw new System.IO.FileNotFoundException(btnLable + " image is not exists at " + imgDataUri + " ");
            }

            var image = new System.Drawing.Bitmap(imgDataUri);
            var imageSize = image.Size;
            // Creates a second bitmap of the same size drawn from the loaded one and assigns that
            // copy to the button.
            image = new System.Drawing.Bitmap(image, imageSize);
            button.Image = image;
        }

        /// <summary>
        /// Hides eleven controls first, then shows the ones the medium line allows, and records in
        /// AppStatus.ApiFrom which client source later calls report. For example, Web with Campus
        /// shows Login, Report, Polish, SaveHistory and LoadHistory and sets WordAddinPolish; Web
        /// with Press shows Polish but no history buttons.
        /// </summary>
        private void SetButtonsVisibility()
        {
            var buttons = new RibbonControl[] {
                this.btnLogin, this.btnUpgrade, this.btnSetting, this.btnDvdActivation,
                this.btnCheckUpdate, this.btnLoadHistory, this.btnSaveHistory, this.btnPolish,
                this.btnSwitchIndustry,this.btnReport,this.btnManual};
            foreach (var btn in buttons)
                btn.Visible = false;

            BizLines biz = App.Setting.Systemd.BizLine.GetValues<BizLines>();
            MediumLines medium = App.Setting.Systemd.MediumLine.GetValues<MediumLines>();
            switch (medium)
            {
                case MediumLines.Web:
                    this.btnLogin.Visible = true;
                    this.btnReport.Visible = true; //v2.0.5新增审校报告按钮
                    this.btnManual.Visible = true;
                    AppStatus.ApiFrom = Converter.EnumToIntString(ClientSources.WordAddin);
                    if (biz == BizLines.Campus || biz == BizLines.Press)
                    {
                        AppStatus.ApiFrom = Converter.EnumToIntString(ClientSources.WordAddinPolish);
                        this.btnPolish.Visible = true;
                        if (biz == BizLines.Campus)
                        {
                            this.btnLoadHistory.Visible = true;
                            this.btnSaveHistory.Visible = true;
                        }
                    }
                    break;
                case MediumLines.Cli:
                    this.btnSetting.Visible = true;
                    this.btnLogin.Visible = true;
                    AppStatus.ApiFrom = Converter.EnumToIntString(ClientSources.CliClient);
                    break;
                case MediumLines.Api:
                    this.btnSetting.Visible = true;
                    this.btnLogin.Visible = true;
                    AppStatus.ApiFrom = Converter.EnumToIntString(ClientSources.CliClient);
                    break;
                case MediumLines.Dvd:
                    this.btnDvdActivation.Visible = true;
                    AppStatus.ApiFrom = Converter.EnumToIntString(ClientSources.WordAddin);
                    Service.StartLocalCorrectServer();
                    break;
                // Every medium not listed above, OfflineLine included, takes this branch and
                // starts the local correction server, as Dvd does.
                default:
                    AppStatus.ApiFrom = Converter.EnumToIntString(ClientSources.WordAddin);
                    Service.StartLocalCorrectServer();
                    break;
            }

            var trigger = (UpgradeTriggers)App.Setting.Systemd.Publishment.ForceUpdate.GetValues<UpgradeTriggers>();
            // The check-update button is shown unless the force-update trigger is ShutdownAddin.
            if (trigger != UpgradeTriggers.ShutdownAddin)
            {
                this.btnCheckUpdate.Visible = true;
            }

            // This runs after the switch, so the Manual feature flag decides the manual button for
            // every medium and overrides the Web branch.
            this.btnManual.Visible = App.Setting.Systemd.Feature.Manual.GetValue();  //v2.0.5修改，通过设置feature值决定暴露功能

            // The three debug buttons are both visible and enabled only in debug mode.
            bool debugMode = App.Setting.Systemd.DebugMode.GetValue();
            Globals.Ribbons.Quadalor_Menu.buttonGetFormula.Visible = debugMode;
            Globals.Ribbons.Quadalor_Menu.buttonGetLog.Visible = debugMode;
            Globals.Ribbons.Quadalor_Menu.buttonGetUpload.Visible = debugMode;
            Globals.Ribbons.Quadalor_Menu.buttonGetFormula.Enabled = debugMode;
            Globals.Ribbons.Quadalor_Menu.buttonGetLog.Enabled = debugMode;
            Globals.Ribbons.Quadalor_Menu.buttonGetUpload.Enabled = debugMode;
        }

        /// <summary>
        /// Sets Enabled on fourteen controls but never changes their visibility, so buttons hidden
        /// by SetButtonsVisibility stay hidden. Passing true for an online medium requires
        /// Service.LoginedUser to be set. Passing false clears it, resets the login button and
        /// hides the upgrade and switch-industry buttons.
        /// </summary>
        public void SetButtonsLoginState(bool isLogin)
        {
            var controls = new RibbonControl[] {
                this.btnChooseMistakeTypes,
                this.btnClearMark,
                this.btnCorrect,
                this.btnCustomize,
                this.btnPolish,
                this.btnExportExcel,
                this.btnNextMistake,
                this.btnPrevMistake,
                this.btnShowProof,
                this.btnReport,
                this.btnUpgrade,
                this.btnThemeColorSelector,
                this.btnSaveHistory,
                this.btnLoadHistory};
            foreach (var control in controls)
                control.Enabled = isLogin;
            if (isLogin)
            {
                if (App.Setting.Systemd.MediumLine.GetValues<MediumLines>() != MediumLines.Dvd && App.Setting.Systemd.MediumLine.GetValues<MediumLines>() != MediumLines.OfflineLine)
                {
                    var loginType = App.Setting.UserInfo.LoginType.GetValues<ClientLoginTypes>();
                    // The label shows the display name, or the username when the name is empty.
                    // The ScreenTip offers logout.
                    this.btnLogin.Label = (string.IsNullOrEmpty(Service.LoginedUser.Name) ? Service.LoginedUser.Username : Service.LoginedUser.Name) + "\r\n";
                    this.btnLogin.ScreenTip = "登出\r\n";
                    this.btnLogin.SuperTip = "";
                    this.btnLogin.Enabled = true;
                    if (App.Setting.Systemd.MediumLine.GetValues<MediumLines>() == MediumLines.Web)
                    {
                        switch (Service.LoginedUser.Version)
                        {
                            case UserTypeEnum.Official:
                                // Only Official users get an upgrade button, and not when logged
                                // in with the Mianfei type. Other versions keep the hidden state
                                // set at load or at logout.
                                this.btnUpgrade.Visible = loginType != ClientLoginTypes.Mianfei;
                                break;
                            case UserTypeEnum.SwitchIndustry:
                                this.btnSwitchIndustry.Visible = true;
                                break;
                        }
                        // v2.0.5视客户端的升级信道设置决定是否保留报告按钮
                        if (App.Setting.Systemd.Publishment.UpdateBranch.Values == UpgradeBranches.Master.ToString())
                        {
                            this.btnReport.Visible = true;
                        }
                        else
                        {
                            this.btnReport.Visible = false;
                        }
                        //检查更新
                        Task.Run(() => App.CheckUpdate());
                    }
                }

            }
            else
            {
                Service.LoginedUser = null;
                this.btnLogin.Label = "登录\r\n";
                this.btnLogin.ScreenTip = "";
                this.btnLogin.SuperTip = "";
                this.btnLogin.Enabled = true;
                this.btnUpgrade.Visible = false;
                this.btnSwitchIndustry.Visible = false;
            }
        }

        /// <summary>
        /// Handles every designer button except the three debug ones. The eight listed buttons
        /// first need a valid token; when it has expired the user is told, the tab is logged out
        /// and nothing is invoked. The other buttons skip the check.
        /// </summary>
        private void ButtonClickDisptcher(object sender, RibbonControlEventArgs e)
        {
            var button = sender as RibbonButton;
            try
            {
                if (button != null)
                {
                    var btnName = button.Name;
                    Log.Information("{0} clicked ", btnName);
                    switch (btnName)
                    {
                        case "btnCorrect":
                        case "btnPolish":
                        case "btnChooseMistakeTypes":
                        case "btnCustomize":
                        case "btnReport":
                        case "btnSaveHistory":
                        case "btnLoadHistory":
                        case "btnExportExcel":
                            bool tokenIsValid = UserLoginViewModel.CheckToken();
                            if (!tokenIsValid)
                            {
                                MessageBox.Show("token 已过期，请重新登录！");
                                this.SetButtonsLoginState(false);
                                return;
                            }
                            break;
                    }

                    // The button name selects the action by convention: the first three characters
                    // ("btn") are stripped and "ViewModel" is appended. For example, "btnCorrect"
                    // becomes "CorrectViewModel" in TortaZa.ViewModels.Forms.Menus. That class
                    // must have a parameterless constructor and implement IInvocable.
                    string viewModelStr = btnName.Remove(0, 3) + "ViewModel";
                    // A namespace-qualified name without an assembly is looked up only in the
                    // executing assembly and the core library. An unknown name gives null, so the
                    // next line throws, and the general catch logs it.
                    Type modelType = Type.GetType("TortaZa.ViewModels.Forms.Menus." + viewModelStr);
                    var modelObject = modelType.Assembly.CreateInstance(modelType.FullName);
                    // A class that does not implement IInvocable makes this cast throw
                    // InvalidCastException, which the general catch logs.
                    var vm = (IInvocable)modelObject;
                    vm.Invoke();
                }
            }
            catch (NotImplementedException ex)
            {
                // A view model whose Invoke is not implemented is logged with the clicked button's
                // name, so it can be told apart from other failures.
                Log.Error(ex, "Not implemented at {0}.", this.GetType().FullName + "." + button.Name + " clicked.");
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        //设置 显示结果框 的label
        public void SetShowProofButtonLebel(bool isShow)
        {
            // True makes the label offer closing the result box; false makes it offer opening it.
            this.btnShowProof.Label = (isShow ? "关闭结果框\r\n" : "打开结果框\r\n");
        }

        private void buttonGetLog_Click(object sender, RibbonControlEventArgs e)
        {
            // The output template is read by reflection from the logger's runtime type.
            // GetProperty returns null if that type has no such property, and the GetValue call
            // then throws.
            string outFormat = (Serilog.Log.Logger).GetType()
                                      .GetProperty("OutputTemplate")
                                      .GetValue(Serilog.Log.Logger) as string;
            DateTime today = DateTime.Now;
            // The "{Date}" token is replaced with today's local date as eight yyyyMMdd digits, and
            // the file under AppPath/logs is opened in Notepad.
            string logFileName = outFormat.Replace("{Date}", today.ToString("yyyyMMdd"));
            string logFileDir = Path.Combine(App.AppPath, "logs");
            string logFilePath = Path.Combine(logFileDir, logFileName);
            Process.Start("notepad.exe", logFilePath);
        }

        private void buttonGetUpload_Click(object sender, RibbonControlEventArgs e)
        {
            var documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            var document = documentAssembly.CurrentDocument;
            // The stored correction record is looked up by the active document's full path for
            // Word. When there is no record, or its dictionary is not a
            // CorrectionDictionaryAbstract, the window shows empty text.
            var information = App.CorrectionMistakeTemporary.FindName(document.FullName, HostProducts.Word);
            var dic = information?.CorrectionDictionary as CorrectionDictionaryAbstract;
            string text = string.Empty;
            if (dic != null)
            {
                text = dic.Text;
            }

            MainWindowV00 window = new MainWindowV00();
            StackPanel panel = new StackPanel() { Margin = new Thickness(10) };
            ScrollViewer scrollViewer = new ScrollViewer();
            scrollViewer.Content = panel;
            // The text sits in a read-only, wrapping TextBox inside a ScrollViewer so long
            // documents can be scrolled without being edited.
            panel.Children.Add(new TextBox() { Text = text, IsReadOnly = true, TextWrapping = TextWrapping.Wrap });
            window.ViewModel.AddContent(scrollViewer, "", false);
            // ShowDialog is modal and returns only when the window is closed.
            window.ShowDialog();
        }

        private void buttonGetFormula_Click(object sender, RibbonControlEventArgs e)
        {
        }
    }

}
