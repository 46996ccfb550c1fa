using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using IxtaTor.Models.Mistakes;
using MelteDex.Models.Corrections;
using Microsoft.Office.Interop.Word;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;
using Quadalor_Common.Util;
using Serilog;
using TortaZa.Model.Corrections;
using TortaZa.ViewModels.Forms.Menus;

namespace TortaZa
{
    /// <summary>
    /// IxtaTor's App (settings, paths, resources) plus the state of the corrections this add-in runs.
    /// Every member is static: the ribbon's Load creates the one WPF application as IxtaTor.App,
    /// since a XAML-backed class cannot be constructed from another assembly.
    /// </summary>
    public class App : IxtaTor.App
    {
        public static Environments CurrentEnvironment { get; set; } = Environments.Release;

        public static CorrectionHostFactoryAbstract CorrectionHostFactory { get; set; } = new WordCorrectionHostFactory();

        /// <summary>
        /// The corrections kept per document, for each host product.
        /// </summary>
        public static CorrectionInformationCollection CorrectionMistakeTemporary { get; } = new CorrectionInformationCollection();

        public static bool UseCorrectionType { get; set; }

        public static CorrectionTypeModel CorrectionType { get; set; }

        private static List<MistakeTypeModel> selectedMistakeTypes;

        /// <summary>
        /// The mistake types chosen; setting them (a load, or a confirmed choice) rebuilds CorrectionType
        /// from them, so the correction follows the choice.
        /// </summary>
        public static List<MistakeTypeModel> SelectedMistakeTypes
        {
            get { return selectedMistakeTypes; }
            set
            {
                selectedMistakeTypes = value;
                CorrectionType = new CorrectionTypeModel { SelfId = -1, Name = "所有错误", Children = ToCorrectionTypes(value, -1) };
            }
        }

        public static HighAccuracyOrFullItem Expectation { get; set; }

        /// <summary>
        /// Loads the mistake types the user chooses from; reload fetches them again after a login
        /// or an industry switch, otherwise they are fetched only once.
        /// </summary>
        public static void LoadMistakeType(bool reload)
        {
            if (reload || SelectedMistakeTypes is null)
            {
                SelectedMistakeTypes = LoadMistakeType();
            }
        }

        /// <summary>
        /// The same mistake types as the correction type tree: categories by main_id, leaves by their
        /// first ability id, checked as the types are.
        /// </summary>
        private static ObservableCollection<CorrectionTypeModel> ToCorrectionTypes(IEnumerable<MistakeTypeModel> types, int parentId)
        {
            return new ObservableCollection<CorrectionTypeModel>((types ?? new List<MistakeTypeModel>()).Select(x =>
            {
                var leaves = (x.list ?? new List<MistakeTypeModel>()).Concat(x.subclass ?? new List<MistakeTypeModel>()).ToList();
                int id = leaves.Count == 0 && x.ability_ids.Length > 0 ? x.ability_ids[0] : x.main_id;
                return new CorrectionTypeModel { SelfId = id, ParentId = parentId, Name = x.main_cate, Extend = x.duplicate_content_number, Selected = x.IsChecked, Children = ToCorrectionTypes(leaves, id) };
            }));
        }

        /// <summary>
        /// Checks for a newer version as the check-update button does; called after a login and an
        /// industry switch, whose callers do not catch, so failures are only logged.
        /// </summary>
        public static void CheckUpdate()
        {
            try
            {
                new CheckUpdateViewModel().Invoke();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "CheckUpdate failed");
            }
        }

        public static void ResetSettingUserInfo()
        {
            Setting.UserInfo = new Quadalor_Common.Models.Configuration.Entities.UserInfoSetting();
            SettingHelper.Save();
        }

        /// <summary>
        /// The file path for a cached resource of one document; its folder is created.
        /// </summary>
        public static string GetAppSpecialPath(AppdataResourceTypes type, string fileHash, string fileName)
        {
            string folder = Path.Combine(AppPath, type == AppdataResourceTypes.WordImageCache ? "Word\\Formula" : "Word\\Polish", fileHash);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// The stored correction of a document; a new empty one is stored on first use.
        /// </summary>
        public static CorrectionInformationEntity GetCorrectionInformation(string fullName, HostProducts product)
        {
            var info = CorrectionMistakeTemporary.FindName(fullName, product);
            if (info is null)
            {
                info = new CorrectionInformationEntity { FullPath = fullName };
                CorrectionMistakeTemporary.Add(info, product);
            }
            return info;
        }

        public static bool IsRangeInTable(Range range, CorrectionInformationEntity info)
        {
            return (bool)range.get_Information(WdInformation.wdWithInTable);
        }
    }
}
