/*
 * Builds the summary page shown after a successful correction. The constructor keeps only mistakes
 * whose runtime type name is WordCorrectionMistake, and Initialize rebuilds the active document
 * assembly's category list with counts, then exposes that same collection as Categories. Under the
 * Alpha update branch the categories are a fixed set matched by confidence; otherwise they come
 * from the correction type tree, and counts roll up to each mistake's parent type. Mistakes with
 * IsCorrect set are counted only in the Ignore category. The close command shows the task panel
 * according to the mistake count, then closes the host.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Models.Corrections;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Presentations.Page.Correct;
using IxtaTor.Views.Presentations.Windows;

namespace TortaZa.ViewModels.Presentations.Page.Correct
{
    public class CorrectionSuccessViewModel : NotifyBase
    {
        private BaseWindow host;
        /// <summary>
        /// 父级宿主框架
        /// </summary>
        public BaseWindow Host
        {
            get { return this.host; }
            set { this.host = value; }
        }

        private CorrectionSuccessView control;
        /// <summary>
        /// 当前视图
        /// </summary>
        public CorrectionSuccessView Control
        {
            get { return this.control; }
            set { this.control = value; }
        }

        /// <summary>
        /// 是否是开发者模式
        /// </summary>
        private bool devMode = App.Setting.Systemd.DebugMode.GetValue();
        /// <summary>
        /// Backed by a value read from settings once, when this object is created; later changes to
        /// the setting do not reach it.
        /// </summary>
        public bool DevMode
        {
            get { return devMode; }
            set { devMode = value; }
        }

        private int mistakesCount;
        /// <summary>
        /// 错误总数量
        /// </summary>
        public int MistakesCount
        {
            get { return mistakesCount; }
            set {
                mistakesCount = value;
                NotifyPropertyChanged("MistakesCount");
            }
        }

        private string buttonTitle;
        /// <summary>
        /// 确定按钮的文本
        /// </summary>
        public string ButtonTitle
        {
            get { return buttonTitle; }
            set {
                buttonTitle = value;
                NotifyPropertyChanged("ButtonTitle");
            }
        }

        /// <summary>
        /// The timing strings raise no change notification; the correcting page fills them right
        /// after creating the success view.
        /// </summary>
        private string timeSpendTotal = "";
        /// <summary>
        /// 耗时总计时
        /// </summary>
        public string TimeSpendTotal
        {
            get { return timeSpendTotal; }
            set { timeSpendTotal = value; }
        }

        private string timeSpendStage1 = "";
        /// <summary>
        /// 第一阶段耗时
        /// </summary>
        public string TimeSpendStage1
        {
            get { return timeSpendStage1; }
            set { timeSpendStage1 = value; }
        }

        private string timeSpendStage2 = "";
        /// <summary>
        /// 第二阶段耗时
        /// </summary>
        public string TimeSpendStage2
        {
            get { return timeSpendStage2; }
            set { timeSpendStage2 = value; }
        }

        private string timeSpendStage3 = "";
        /// <summary>
        /// 第三阶段耗时
        /// </summary>
        public string TimeSpendStage3
        {
            get { return timeSpendStage3; }
            set { timeSpendStage3 = value; }
        }

        private ObservableCollection<CorrectionCategoryModel> categories = new ObservableCollection<CorrectionCategoryModel>();
        /// <summary>
        /// 分类
        /// </summary>
        public ObservableCollection<CorrectionCategoryModel> Categories
        {
            get { return categories; }
            set {
                categories = value;
                NotifyPropertyChanged("Categories");
            }
        }

        private int highMistakeCount = 0;
        /// <summary>
        /// 高风险错误数量
        /// </summary>
        public int HighMistakeCount
        {
            get { return highMistakeCount; }
            set { highMistakeCount = value; }
        }

        private int normalMistakeCount = 0;
        /// <summary>
        /// 普通级错误数量
        /// </summary>
        public int NormalMistakeCount
        {
            get { return normalMistakeCount; }
            set { normalMistakeCount = value; }
        }

        private int lowMistakeCount = 0;
        /// <summary>
        /// 低风险错误数量
        /// </summary>
        public int LowMistakeCount
        {
            get { return lowMistakeCount; }
            set { lowMistakeCount = value; }
        }

        private int customMistakeCount = 0;
        /// <summary>
        /// 自定义级错误数量
        /// </summary>
        public int CustomMistakeCount
        {
            get { return customMistakeCount; }
            set { customMistakeCount = value; }
        }

        private int riskMistakeCount = 0;
        /// <summary>
        /// 所有风险级错误数量
        /// </summary>
        public int RiskMistakeCount
        {
            get { return riskMistakeCount; }
            set { riskMistakeCount = value; }
        }


        private List<CorrectionMistake> mistakeList;
        /// <summary>
        /// 当前返回的错误列表
        /// </summary>
        public List<CorrectionMistake> MistakeList
        {
            get { return mistakeList; }
            set { mistakeList = value; }
        }

        /// <summary>
        /// 觉得不错！查看XXX处修改
        /// </summary>
        public CommandBase CorrectTextCommand { get; set; }

        public CorrectionSuccessViewModel(List<CorrectionMistake> mistakes)
        {
            if (mistakes != null)
            {
                // Compares the short runtime type name, so any other type, including a subclass
                // with a different name, is dropped. A null list leaves mistakeList null, which
                // Initialize treats like an empty result.
                mistakeList = mistakes.FindAll(x => x.GetType().Name == "WordCorrectionMistake");
            }
            Initialize();
        }

        public void Initialize()
        {
            // Initialize is public and also recreates CorrectTextCommand, so calling it again
            // rebuilds the categories and replaces the command.
            DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            SettingRoot settings = App.Setting;
            // The non-Alpha branch appends to this existing collection, so clearing first keeps
            // categories from an earlier correction from remaining; the Alpha branch assigns a new
            // collection instead.
            assembly.Categories.Clear();
            //初始化分类
            if (mistakeList != null && mistakeList.Count > 0)
            {
                if (settings.Systemd.Publishment.UpdateBranch.GetValues<UpgradeBranches>() == UpgradeBranches.Alpha)
                {
                    //忽略的
                    var list = mistakeList.ToList().Where(x => x.IsCorrect).ToList();
                    // Six categories start at zero except Ignore, which starts at the IsCorrect
                    // count and is always enabled. Each of the others takes its enabled flag from
                    // the matching theme colour setting.
                    assembly.Categories = new ObservableCollection<CorrectionCategoryModel>()
                    {
                        new CorrectionCategoryModel(MistakeCategoryTypes.HighLevel,0,settings.Custom.Theme.HighMistakeLevelColor.Enabled,false),
                        new CorrectionCategoryModel(MistakeCategoryTypes.MidLevel,0,settings.Custom.Theme.NormalMistakeLevelColor.Enabled,false),
                        new CorrectionCategoryModel(MistakeCategoryTypes.LowLevel,0,settings.Custom.Theme.LowMistakeLevelColor.Enabled,false),
                        new CorrectionCategoryModel(MistakeCategoryTypes.Custom,0,settings.Custom.Theme.CustomMistakeLevelColor.Enabled,false),
                        new CorrectionCategoryModel(MistakeCategoryTypes.RiskText,0,settings.Custom.Theme.RiskMistakeLevelColor.Enabled,false),
                        new CorrectionCategoryModel(MistakeCategoryTypes.Ignore,list.Count,true,false),
                    };

                    // Non-ignored mistakes are grouped by Confidence, and each group's size is
                    // added to the category whose CategoryID equals that value. If three such
                    // mistakes share a value matching one category, that category gains 3; a group
                    // with no matching category is counted nowhere.
                    var count = mistakeList.ToList().Where(x => !x.IsCorrect).GroupBy(x => x.Confidence);
                    foreach (var item in count)
                    {
                        var type = item.Key;
                        var itemCount = item.Count();
                        var category = assembly.Categories.FirstOrDefault(x => x.CategoryID == type);
                        if (category != null)
                        {
                            category.ItemCount += itemCount;
                        }
                    }
                }
                else
                {
                    // One category per child with a positive SelfId, using that id as Index;
                    // children with SelfId zero or below get none.
                    App.CorrectionType.Children.ToList().ForEach(x =>
                    {
                        if (x.SelfId > 0)
                        {
                            assembly.Categories.Add(new CorrectionCategoryModel()
                            {
                                Index = x.SelfId,
                                CategoryName = x.Name,
                                ItemCount = 0, //拿到当前类型后做遍历累加
                                IsEnabled = true //先均为激活状态
                            });
                        }
                    });

                    var list = mistakeList.ToList().Where(x => x.IsCorrect).ToList();
                    // Ignore is appended after the type categories, counting the IsCorrect
                    // mistakes.
                    assembly.Categories.Add(new CorrectionCategoryModel(MistakeCategoryTypes.Ignore, list.Count, true, false));

                    // Each group is keyed by belongId, resolved to a type with FindByAbility and
                    // then to its parent with FindById. The group size is added to the category
                    // whose Index is the parent's SelfId. A group whose parent is not found, or
                    // has no category, stays uncounted, so category counts can sum to less than
                    // MistakesCount.
                    var count = mistakeList.ToList().Where(x => !x.IsCorrect).GroupBy(x => x.Type.belongId);

                    foreach (var item in count)
                    {
                        var index = item.Key;
                        var itemCount = item.Count();
                        var eachType = App.CorrectionType.FindByAbility(index); //拿到单个类型
                        var parentType = App.CorrectionType.FindById(eachType.ParentId); //拿到最早的父类型
                        if (parentType != null)
                        {
                            var category = assembly.Categories.FirstOrDefault(x => x.Index == parentType.SelfId);
                            if (category != null)
                            {
                                category.ItemCount += itemCount;
                            }
                        }
                    }
                }

                // Counts every kept mistake, ignored ones included: with 5 mistakes of which 2 are
                // IsCorrect, this is 5 while the Ignore category shows 2.
                MistakesCount = mistakeList.Count;

                ButtonTitle = "开始修改文档";
            }
            else
            {
                // MistakesCount stays 0 on this path, so DoCorrectText later calls ShowTaskPanel
                // with false.
                ButtonTitle = "关闭窗口";
            }

            // The page and the document assembly hold the same collection instance, so items added
            // or removed through either are seen by both.
            this.Categories = assembly.Categories;

            assembly.LatestCorrectTime = DateTime.Now;

            CorrectTextCommand = new CommandBase();
            CorrectTextCommand.CommandAction = DoCorrectText;
        }

        private void DoCorrectText()
        {
            DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();

            // As set by Initialize, MistakesCount is above zero only when the kept mistake list
            // was non-empty.
            if (MistakesCount > 0)
            {
                assembly.ShowTaskPanel(true);
            }else
            {
                assembly.ShowTaskPanel(false);
            }
            host.DialogResult = true;
            host.Close();
        }

    }
}
