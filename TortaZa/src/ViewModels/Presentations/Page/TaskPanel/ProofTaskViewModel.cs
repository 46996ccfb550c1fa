/*
 * Manages the proofreading task panel. It owns five sub-option view models, keyed by class name in
 * ViewModelSource, and exposes the subset the panel shows through ViewModelHoster, while
 * MainContent holds the control of the sub view currently on screen. Initialize or one of the Load
 * methods rebuilds that shown subset from the upgrade branch and the feature switches. Initialize
 * then hands any passed results to the shown sub views, grouped by the runtime class of each
 * mistake. Navigation, mistake stepping and selection are forwarded to whichever shown sub view
 * has IsChecked set, and collection and content changes are marshalled through Control.Invoke.
 */
using Microsoft.Office.Interop.Word;
using Npoi.Mapper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Util;
using IxtaTor.Models.Mistakes;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Forms.TaskPanels;
using TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask;
using TortaZa.Views.Presentations.Page.TaskPanel;
using MahApps.Metro.Controls;
namespace TortaZa.ViewModels.Presentations.Page.TaskPanel {
    /// <summary>
    /// 校对任务视图层数据模型
    /// </summary>
    public class ProofTaskViewModel : NotifyBase {
        /// <summary>
        /// 校对任务面板
        /// </summary>
        private ProofTaskPanelView host = null;

        ///</inheritdoc/>
        public ProofTaskPanelView Host {
            get { return host; }
            // Setting Host raises no change notification, so bindings to it are not refreshed when
            // it changes.
            set { host = value; }
        }

        /// <summary>
        /// 校对任务视图
        /// </summary>
        private ProofTaskView control = null;

        ///</inheritdoc/>
        public ProofTaskView Control {
            // Every Invoke in this class goes through this view, so it has to be set before
            // Initialize, the Load methods or Actived run.
            get { return control; }
            set { control = value; }
        }

        /// <summary>
        /// 主面板内容视图层
        /// </summary>
        private FrameworkElement mainContent = null;

        ///</inheritdoc/>
        public FrameworkElement MainContent {
            get { return mainContent; }
            set {
                mainContent = value;
                // Raising the notification swaps the panel's displayed sub view;
                // DoNavigationSwitch and each rebuild write here.
                NotifyPropertyChanged("MainContent");
            }
        }

        /// <summary>
        /// 下载的OEM名称
        /// </summary>
        private string oemName = "";

        ///</inheritdoc/>
        public string OemName {
            get { return oemName; }
            set {
                // Initialize fills this with the license result title only when the add-in runs
                // under the MsOffice host, and sets it empty for any other host.
                oemName = value;
                NotifyPropertyChanged("OemName");
            }
        }

        /// <summary>
        /// 展示导航标志
        /// </summary>
        private bool showNavigation = false;

        ///</inheritdoc/>
        public bool ShowNavigation {
            get { return showNavigation; }
            // This setter raises no notification, so changes made after binding are not pushed to
            // the view.
            set { showNavigation = value; }
        }

        /// <summary>
        /// 校对结果
        /// </summary>
        private List<CorrectionMistake> mistakeList = new List<CorrectionMistake>();

        ///</inheritdoc/>
        public List<CorrectionMistake> MistakeList {
            // Initialize appends every passed mistake here without clearing first, so results from
            // repeated calls accumulate until ClearMistakes unmarks and empties them.
            get { return mistakeList; }
            set { mistakeList = value; }
        }

        /// <summary>
        /// 校对选项视图托管容器
        /// </summary>
        private ObservableCollection<ProofTaskSubOption> viewModelHoster = new ObservableCollection<ProofTaskSubOption>();

        ///</inheritdoc/>
        public ObservableCollection<ProofTaskSubOption> ViewModelHoster {
            get { return viewModelHoster; }
            // The shown set holds instances taken from ViewModelSource; its order sets the
            // navigation order, and index 0 becomes the default content after each rebuild.
            set {
                viewModelHoster = value;
                NotifyPropertyChanged("ViewModelHoster");
            }
        }

        /// <summary>
        /// 校对选项视图数据源
        /// </summary>
        private Dictionary<string, ProofTaskSubOption> viewModelSource = new Dictionary<string, ProofTaskSubOption>();

        ///</inheritdoc/>
        public Dictionary<string, ProofTaskSubOption> ViewModelSource {
            get { return viewModelSource; }
            // Keys are the sub view model class names, which addViewModel and GetMistakeList rely
            // on when they look entries up by type name.
            set {
                viewModelSource = value;
                NotifyPropertyChanged("ViewModelSource");
            }
        }

        /// <summary>
        /// 计数
        /// </summary>
        private int count = 0;

        ///</inheritdoc/>
        public int Count {
            get { return count; }
            set {
                // Each rebuild sets this to ViewModelHoster.Count after filling the set, so edits
                // made to the collection elsewhere are not reflected here.
                count = value;
                NotifyPropertyChanged("Count");
            }
        }

        /// <summary>
        /// 导航栏切换命令
        /// </summary>
        private CommandBase<ProofTaskSubOption> navigationSwitchCommand = new CommandBase<ProofTaskSubOption>();
        ///</inheritdoc/>
        public CommandBase<ProofTaskSubOption> NavigationSwitchCommand {
            get { return navigationSwitchCommand; }
            set { navigationSwitchCommand = value; }
        }

        /// <summary>
        /// 校对任务视图层数据模型
        /// </summary>
        public ProofTaskViewModel():base() {
            // The navigation command passes the clicked sub view model, and DoNavigationSwitch
            // shows its control.
            NavigationSwitchCommand.CommandAction = DoNavigationSwitch;
            // Keys use nameof of each class, which equals GetType().Name, so lookups by runtime
            // type resolve to these same instances.
            ViewModelSource.Add(nameof(StandardCheckViewModel), new StandardCheckViewModel());
            ViewModelSource.Add(nameof(PublishmentViewModel), new PublishmentViewModel());
            ViewModelSource.Add(nameof(PublishingIndustryViewModel), new PublishingIndustryViewModel());
            ViewModelSource.Add(nameof(AIPolishViewModel), new AIPolishViewModel());
            ViewModelSource.Add(nameof(SpeechesViewModel), new SpeechesViewModel());            
        }

        /// <summary>
        /// 初始化校对任务
        /// 
        /// 根据各类校对参数初始化界面
        /// </summary>
        /// <param name="mistakes">校对结果</param>
        /// <param name="isSaved">是否来自于保存的任务记录</param>
        /// <param name="subdivide">任务细分项</param>
        public void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides subdivide = CorrectionTaskPanelSubdivides.template) {
            try {
                Log.Information("ProofTaskPanelViewModel Initialize Start");
                // The active document's host decides below whether an OEM title is shown.
                DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
                String licenseMessage = App.GetResultTitle();
                OemName = assembly.Host == AddinHost.MsOffice ? licenseMessage : "";
                // All sub views are unchecked first, so only the view checked at the end of the
                // Invoke block counts as current for GetMistakeList and the navigation methods.
                ViewModelSource.ForEach(m => m.Value.IsChecked = false);
                Control.Invoke(() => {
                    // When results are passed in, the shown set is kept and only extended, since
                    // addViewModel skips views already present; without results it is rebuilt from
                    // scratch.
                    if (mistakes == null) {
                        ViewModelHoster.Clear();
                    }
                    // AIPolish shows only the polish view; template and option choose views by
                    // upgrade branch, and any other subdivide adds nothing here.
                    if (subdivide == CorrectionTaskPanelSubdivides.AIPolish) {
                        addViewModel(ViewModelSource[nameof(AIPolishViewModel)]);
                    } else if (subdivide == CorrectionTaskPanelSubdivides.template || subdivide == CorrectionTaskPanelSubdivides.option) {
                        // The standard branch shows the standard check view; the publishment
                        // branch shows the publishment view, plus the industry view when the
                        // publishing specialization correction type exists and its Selected is not
                        // false; any other branch adds neither.
                        UpgradeBranches branch = App.Setting.Systemd.Publishment.UpdateBranch.GetValues<UpgradeBranches>();
                        if (branch == UpgradeBranches.StandardBranch) {
                            addViewModel(ViewModelSource[nameof(StandardCheckViewModel)]);
                        } else if (branch == UpgradeBranches.PublishmentBranch) {
                            addViewModel(ViewModelSource[nameof(PublishmentViewModel)]);
                            CorrectionTypeModel model = App.CorrectionType.FindById(Converter.EnumToInt(MistakeTypeAbilities.PublishingSpecializationValidation));
                            if (model != null && model.Selected != false) {
                                addViewModel(ViewModelSource[nameof(PublishingIndustryViewModel)]);
                            }
                        }
                        // The speech view is added whenever the important-note switch is anything
                        // but Closed, and it is initialised at once with no mistakes.
                        if (App.Setting.Systemd.Feature.ImportantNoteSwitcher.GetValues<QuadalorStandardSwitcher>() != QuadalorStandardSwitcher.Closed) {
                            addViewModel(ViewModelSource[nameof(SpeechesViewModel)]);
                            InitSubViewModel(null, isSaved, CorrectionTaskPanelSubdivides.speech);
                        }
                    }
                    // Count and the notification follow the rebuild so that bound lists pick up
                    // the new set.
                    Count = ViewModelHoster.Count;
                    Log.Information("VM Count is: {0}", ViewModelHoster.Count);
                    NotifyPropertyChanged("ViewModelHoster");
                    // The first shown view becomes both the displayed content and the checked
                    // view; this requires at least one view in the set.
                    MainContent = ViewModelHoster[0].Control;
                    ViewModelHoster.FirstOrDefault().IsChecked = true;
                });
                //当前为最后展示的结果
                if (mistakes != null && mistakes.Any()) {
                    mistakes?.ForEach(x => {
                        MistakeList.Add(x);
                    });
                }
                // This dispatch runs after the shown set is built, because InitSubViewModel only
                // finds views already in ViewModelHoster.
                if (mistakes != null) {
                    Control.Invoke(() => {
                        // Groups are keyed by concrete runtime class name; GroupBy builds them
                        // from the original list on first enumeration, so reassigning mistakes
                        // inside the loop does not change the groups.
                        var group = mistakes.GroupBy(x => x.GetType().Name);
                        foreach (var item in group) {
                            // A group whose class name matches no case keeps the subdivide left by
                            // the previous group, or the method argument if it is the first group.
                            switch (item.Key) {
                                case nameof(WordCorrectionMistake):
                                    // Plain Word mistakes map to template on the standard branch,
                                    // reaching StandardCheckViewModel, and to publishment,
                                    // reaching PublishmentViewModel, on any other branch.
                                    subdivide = App.Setting.Systemd.Publishment.UpdateBranch.GetValues<UpgradeBranches>() == UpgradeBranches.StandardBranch ? CorrectionTaskPanelSubdivides.template : CorrectionTaskPanelSubdivides.publishment;
                                    break;
                                case nameof(WordAIPolishCorrectionMistake):
                                    subdivide = CorrectionTaskPanelSubdivides.AIPolish;
                                    break;
                                case nameof(WordChapterCorrectionMistake):
                                    subdivide = CorrectionTaskPanelSubdivides.chapter;
                                    break;
                                case nameof(WordFormulaCorrectionMistake):
                                    subdivide = CorrectionTaskPanelSubdivides.formula;
                                    break;
                                case nameof(WordChartCorrectionMistake):
                                    subdivide = CorrectionTaskPanelSubdivides.chart;
                                    break;
                                case nameof(WordLiteratureCorrectionMistake):
                                    subdivide = CorrectionTaskPanelSubdivides.literature;
                                    break;
                                case nameof(WordNoteCorrectionMistake):
                                    subdivide = CorrectionTaskPanelSubdivides.note;
                                    break;
                                case nameof(WordSpeechCorrectionMistake):
                                    subdivide = CorrectionTaskPanelSubdivides.speech;
                                    // Speech results are routed only when the switch is exactly
                                    // Switched; any other value, even one that still showed the
                                    // speech view above, marks the group none so it is skipped.
                                    if(App.Setting.Systemd.Feature.ImportantNoteSwitcher.GetValues<QuadalorStandardSwitcher>() != QuadalorStandardSwitcher.Switched) {
                                        subdivide = CorrectionTaskPanelSubdivides.none;
                                    }
                                    break;
                            }
                            // Each group is handed over on its own, so a sub view receives only
                            // mistakes of its own kind.
                            if (subdivide != CorrectionTaskPanelSubdivides.none) {
                                mistakes = item.ToList<CorrectionMistake>();
                                InitSubViewModel(mistakes, isSaved, subdivide);
                            }
                        }
                    });
                }
                Log.Information("ProofTaskPanelViewModel Initialize end");
            } catch(Exception ex) {
                // Exceptions reaching here are logged and not rethrown, so the caller sees a
                // normal return.
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// The shown view (class name less "ViewModel") of each subdivide whose name differs from it;
        /// the industry view hands chapter, formula, chart, literature and note on to its own views.
        /// </summary>
        private static readonly Dictionary<string, string> SubViewModelNames = new Dictionary<string, string> {
            { nameof(CorrectionTaskPanelSubdivides.template), "StandardCheck" },
            { nameof(CorrectionTaskPanelSubdivides.publishment), "Publishment" },
            { nameof(CorrectionTaskPanelSubdivides.speech), "Speeches" },
            { nameof(CorrectionTaskPanelSubdivides.chapter), "PublishingIndustry" },
            { nameof(CorrectionTaskPanelSubdivides.formula), "PublishingIndustry" },
            { nameof(CorrectionTaskPanelSubdivides.chart), "PublishingIndustry" },
            { nameof(CorrectionTaskPanelSubdivides.literature), "PublishingIndustry" },
            { nameof(CorrectionTaskPanelSubdivides.note), "PublishingIndustry" }
        };

        /// <summary>
        /// 初始化子视图模型
        /// </summary>
        /// <param name="mistakes"></param>
        /// <param name="isSaved"></param>
        /// <param name="subdivide"></param>
        public void InitSubViewModel(List<CorrectionMistake> mistakes, bool isSaved = false, CorrectionTaskPanelSubdivides subdivide = CorrectionTaskPanelSubdivides.template) {
            // The view model is found by the enum text before the first underscore, or the class
            // name SubViewModelNames gives for it, plus "ViewModel", e.g. AIPolish becomes
            // AIPolishViewModel and speech becomes SpeechesViewModel; the name comparison is
            // case-sensitive, so a subdivide whose name does not match a shown class name is
            // silently ignored.
            string[] parts = subdivide.ToString().Split('_');
            // Only the text before the first underscore is looked up; for example, formula maps to
            // PublishingIndustry and yields PublishingIndustryViewModel.
            string vmName = SubViewModelNames.TryGetValue(parts[0], out string className) ? className : parts[0];
            // Only shown views are searched, not ViewModelSource, so results meant for a hidden
            // view, such as industry results on the standard branch, are dropped without error.
            ProofTaskSubOption viewModel = ViewModelHoster.ToList().Find(x => x.GetType().Name == vmName + "ViewModel");
            // The subdivide is passed on unchanged so the sub view can tell which kind of mistakes
            // it receives.
            viewModel?.Initialize(mistakes, isSaved, subdivide);
        }

        /// <summary>
        /// 切换视图层
        /// </summary>
        /// <param name="vm">视图模型实体层</param>
        private void DoNavigationSwitch(ProofTaskSubOption vm) {
            // Only the displayed content changes here; IsChecked is left as it is.
            MainContent = vm.Control;
        }

        /// <summary>
        /// 添加视图层
        /// </summary>
        /// <param name="vm">视图模型实体层</param>
        private void addViewModel(ProofTaskSubOption vm) {
            // Contains compares instances, so a view already shown is not added twice when
            // Initialize runs again with results.
            if (ViewModelHoster.Contains(vm)) {
                return;
            } else {
                // The stored instance is the ViewModelSource entry for the argument's class name,
                // which is the same object whenever the argument came from that dictionary.
                ViewModelHoster.Add(ViewModelSource[vm.GetType().Name]);
            }
        }

        /// <summary>
        /// 载入首个非切换的公文排版视图
        /// </summary>
        public void LoadNonSwitchableStandardCheckView() {
            // Shows a single view, the standard check view on the standard branch and the
            // publishment view on any other, and displays it without changing IsChecked.
            Control.Invoke(() => {
                ViewModelHoster.Clear();
                if (App.Setting.Systemd.Publishment.UpdateBranch.GetValues<UpgradeBranches>() == UpgradeBranches.StandardBranch) {
                    ViewModelHoster.Add(ViewModelSource[nameof(StandardCheckViewModel)]);
                } else {
                    ViewModelHoster.Add(ViewModelSource[nameof(PublishmentViewModel)]);
                }
                Count = ViewModelHoster.Count;
                Log.Information("VM Count is: {0}", ViewModelHoster.Count);
                NotifyPropertyChanged("ViewModelHoster");
                MainContent = ViewModelHoster[0].Control;
            });
        }

        /// <summary>
        /// 载入首个非切换的AI润色视图
        /// </summary>
        public void LoadAIPolishView() {
            // Replaces the shown set with the AI polish view alone and displays it.
            Control.Invoke(() => {
                ViewModelHoster.Clear();
                ViewModelHoster.Add(ViewModelSource[nameof(AIPolishViewModel)]);
                Count = ViewModelHoster.Count;
                Log.Information("VM Count is: {0}", ViewModelHoster.Count);
                NotifyPropertyChanged("ViewModelHoster");
                MainContent = ViewModelHoster[0].Control;
            });
        }

        /// <summary>
        /// 载入初始的可切换视图
        /// </summary>
        public void LoadSwitchableView() {
            // Shows the branch's main view first and the industry view second, so Count becomes 2
            // and the main view is displayed.
            Control.Invoke(() => {
                ViewModelHoster.Clear();
                if (App.Setting.Systemd.Publishment.UpdateBranch.GetValues<UpgradeBranches>() == UpgradeBranches.StandardBranch) {
                    ViewModelHoster.Add(ViewModelSource[nameof(StandardCheckViewModel)]);
                } else {
                    ViewModelHoster.Add(ViewModelSource[nameof(PublishmentViewModel)]);
                }
                ViewModelHoster.Add(ViewModelSource[nameof(PublishingIndustryViewModel)]);
                Count = ViewModelHoster.Count;
                Log.Information("VM Count is: {0}", ViewModelHoster.Count);
                NotifyPropertyChanged("ViewModelHoster");
                MainContent = ViewModelHoster[0].Control;
            });
        }

        /// <summary>
        /// 判断任务活动性
        /// </summary>
        /// <returns>返回存在使用的子任务为真，否则为假</returns>
        public bool Actived() {
            // Reports whether any shown sub view says it is active, and adjusts which views stay
            // checked.
            var res = false;
            Control.Invoke(() => {
                var hoster = ViewModelHoster.ToList();
                // Walking in reverse means the view earliest in display order is processed last;
                // each active view unchecks every other shown view but leaves its own flag as it
                // is. Example: with views A and B where only B is active, A is unchecked and B
                // keeps its current flag.
                hoster.Reverse();
                foreach (var viewModel in hoster) {
                    if (viewModel.Actived()) {
                        res = true;
                        hoster.Where(x => x != viewModel).ToList().ForEach(x => x.IsChecked = false);
                    }
                }
                // When no view is active, the first shown view is checked so navigation has a
                // target; this requires a non-empty set.
                if (!res) ViewModelHoster[0].IsChecked = true;
            });
            return res;
        }

        /// <summary>
        /// 上一项问题
        /// </summary>
        /// <param name="source">来源</param>
        public void PrevMistake(SelectMistakeSource source = SelectMistakeSource.mistakeList) {
            // Forwards to the first checked shown view; one must be checked, since the call is
            // made on the result directly.
            var vm = ViewModelHoster.ToList().Where(x => x.IsChecked).FirstOrDefault();
            vm.PrevMistake(source);
        }

        /// <summary>
        /// 下一项问题
        /// </summary>
        /// <param name="source">来源</param>
        public void NextMistake(SelectMistakeSource source = SelectMistakeSource.mistakeList) {
            // Uses the same routing as PrevMistake: the first checked shown view, which must
            // exist.
            var vm = ViewModelHoster.ToList().Where(x => x.IsChecked).FirstOrDefault();
            vm.NextMistake(source);
        }

        /// <summary>
        /// 选中问题
        /// </summary>
        /// <param name="mistake">校对业务层</param>
        /// <param name="source">来源</param>
        public void SelectMistake(CorrectionMistake mistake, SelectMistakeSource source = SelectMistakeSource.mistakeList) {
            // Routes the mistake to the first checked shown view, which must exist.
            var vm = ViewModelHoster.ToList().Where(x => x.IsChecked).FirstOrDefault();
            vm.SelectMistake(mistake, source);
        }

        /// <summary>
        /// 选中问题
        /// </summary>
        /// <param name="range"></param>
        /// <param name="source"></param>
        public void SelectMistake(Range range = null,SelectMistakeSource source = SelectMistakeSource.mistakeList) {
            // Acts only for AI polish selections that carry a Word range and only when views are
            // shown; every other call returns without effect.
            if (source == SelectMistakeSource.AIPolish && range != null && ViewModelHoster.Any()) {
                var vm = ViewModelHoster.Where(x => x.IsChecked).FirstOrDefault();
                // A checked view that holds no results ignores the range.
                if(vm != null && vm.MistakeList.Count > 0) {
                    // The range is wrapped in a new mistake from the host factory so it can travel
                    // the same SelectMistake path as a listed result.
                    var _mistake = App.CorrectionHostFactory.CreateCorrectionMistake();
                    _mistake.SetRanges(new Type[] { typeof(Range) }, new Object[] { range });
                    vm.SelectMistake(_mistake, source);
                }
            }
        }

        /// <summary>
        /// 取得问题集合
        /// </summary>
        /// <returns></returns>
        public List<CorrectionMistake> GetMistakeList() {
            // Reads the check flags in ViewModelSource rather than the shown set; when none is
            // checked, the default pair has a null Value and null is returned.
            var vm = ViewModelSource.Where(x => x.Value.IsChecked).FirstOrDefault();
            if (vm.Value != null) {
                // Only the AI polish, standard check and publishment views return a list,
                // requested with checkImprovement on; the industry and speech views yield null.
                switch (vm.Key) {
                    //公文排版选项
                    case nameof(AIPolishViewModel):
                    case nameof(StandardCheckViewModel):
                    case nameof(PublishmentViewModel): {
                            return vm.Value.GetMistakeList(checkImprovement: true);
                        }
                    default: {
                            return null;
                        }
                }
            }
            return null;
        }

        /// <summary>
        /// 清空校对结果
        /// </summary>
        public void ClearMistakes() {
            // Each kept mistake is unmarked with the MsOffice host before the list is emptied, and
            // then every shown sub view clears its own results.
            MistakeList.ForEach(x => {
                x.UnmarkMistake(AddinHost.MsOffice);
            });
            MistakeList.Clear();
            ViewModelHoster.ForEach(x => x.ClearMistakes());
        }

        /// <summary>
        /// 校对任务结果导出
        /// </summary>
        public void ExportReport() {
        }
    }
}
