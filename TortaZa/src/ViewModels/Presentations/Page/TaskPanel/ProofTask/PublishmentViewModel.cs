/*
 * Drives a Word proofing sub-panel that lists detected text mistakes, lets the user filter them by
 * level and by type, and marks or unmarks the matching ranges in the active document. Initialize
 * takes the mistake list, builds the level entries, derives the type tree or type lists from the
 * mistakes found, numbers each Word mistake and renders the filtered set. Later level, type, sort
 * and number-box commands reuse GetLevelMistakes and RenderMistakes to refresh marks, and
 * setTaskPanelStatusAndMessage to refresh counts and status text. The flags mistakeTypeModifing,
 * mistakeLevelModifing and uniqueKeyModifing are shared state that switch off the matching
 * commands while a change is in progress. SelectIndex is the hub for navigation: setting it
 * selects the mistake in the document and syncs the number box, and next, previous, sort and jump
 * all move through it.
 */
using MahApps.Metro;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Npoi.Mapper;
using NPOI.OpenXmlFormats.Dml;
using Serilog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Base;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Events;
using Quadalor_Common.Util;
using IxtaTor.Models.Mistakes;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Forms.TaskPanels;
using TortaZa.Views.Presentations.Page.Account;
using Word = Microsoft.Office.Interop.Word;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask
{
    /// <summary>
    /// 出版禁用词
    /// </summary>
    public class PublishmentViewModel : ProofTaskSubOption, ICorrectionMistakeActor
    {
        private string oemName = "";

        public string OemName
        {
            get
            {
                return this.oemName;
            }
            set
            {
                this.oemName = value;
                this.NotifyPropertyChanged("OemName");
            }
        }
        private ProofTaskPanelView host;

        public ProofTaskPanelView Host
        {
            get { return host; }
            set { host = value; }
        }

        public override ObservableCollection<ProofTaskSubOption> ViewModelHoster
        {
            get => base.ViewModelHoster;
            set => base.ViewModelHoster = value;
        }
        

        /// <summary>
        /// Read from the application's resources when the view model is built, so
        /// Application.Current must exist and the key must be defined; WPF's FindResource throws
        /// when the key is missing.
        /// </summary>
        private string dealAllMistakeButtonText = (string)Application.Current.FindResource("ProofTaskCorrectionMistakeItemsReplaceAllTitle");

        public string DealAllMistakeButtonText
        {
            get
            {
                return this.dealAllMistakeButtonText;
            }
            set
            {
                this.dealAllMistakeButtonText = value;
                this.NotifyPropertyChanged("DealAllMistakeButtonText");
            }
        }

        /// <summary>
        /// Replaced by the Sort setter with the ascending or descending label each time the order
        /// changes.
        /// </summary>
        private string publishmentSortBottonText = "正序";

        public string PublishmentSortBottonText
        {
            get
            {
                return publishmentSortBottonText;
            }
            set
            {
                publishmentSortBottonText = value;
                this.NotifyPropertyChanged("PublishmentSortBottonText");
            }
        }
        /// <summary>
        /// Copied from App.UseCorrectionType in setValidMistakeType and tells the view which type
        /// selector is in use: the CorrectionType tree or the MistakeTypes lists.
        /// </summary>
        private bool useCorrectionType;

        public bool UseCorrectionType
        {
            get
            {
                return useCorrectionType;
            }
            set
            {
                useCorrectionType = value;
                this.NotifyPropertyChanged("UseCorrectionType");
            }
        }
        /// <summary>
        /// Per-document copy of the app's correction type tree, holding only the branches that have
        /// mistakes. It is null until setValidMistakeType builds it in tree mode; while null,
        /// RenderMistakes unmarks every non-premium mistake and setMistakeCategoriesItemsCount
        /// leaves the per-category counts at zero.
        /// </summary>
        private CorrectionTypeModel correctionType;

        public CorrectionTypeModel CorrectionType
        {
            get
            {
                return correctionType;
            }
            set
            {
                correctionType = value;
                this.NotifyPropertyChanged("CorrectionType");
            }
        }
        /// <summary>
        /// Two-level type list, with main types holding sub types in list, used when tree mode is
        /// off. It is a plain List, so the in-place Clear and Add calls in setValidMistakeType
        /// raise no change notice; only assigning a different list does.
        /// </summary>
        private List<MistakeTypeModel> mistakeTypes = new List<MistakeTypeModel>();

        public List<MistakeTypeModel> MistakeTypes
        {
            get
            {
                return this.mistakeTypes;
            }
            set
            {
                if (value != this.mistakeTypes)
                {
                    this.mistakeTypes = value;
                    this.NotifyPropertyChanged("MistakeTypes");
                }
            }
        }

        /// <summary>
        /// Sub types whose mistakes are premium, kept apart from MistakeTypes; RenderMistakes and
        /// every level filter skip premium mistakes.
        /// </summary>
        private ObservableCollection<MistakeTypeModel> premiumMistakTypes = new ObservableCollection<MistakeTypeModel>();

        public ObservableCollection<MistakeTypeModel> PremiumMistakTypes
        {
            get
            {
                return this.premiumMistakTypes;
            }
            set
            {
                if (value != this.premiumMistakTypes)
                {
                    this.premiumMistakTypes = value;
                    this.NotifyPropertyChanged("PremiumMistakTypes");
                }
            }
        }

        /// <summary>
        /// Set while a type change is being applied; the CanExecuteFunc of both type switch
        /// commands returns false while it is true, and DoMistakeTypeSwitch also checks it to skip
        /// nested calls.
        /// </summary>
        bool mistakeTypeModifing = false;
        /// <summary>
        /// Set while a level switch renders; MistakeLevelSwitchCommand cannot execute and
        /// DoMistakeLevelSwitchCommand returns at once while it is true.
        /// </summary>
        bool mistakeLevelModifing = false;
        /// <summary>
        /// Ability ids, as strings, of the currently selected types. It is rebuilt by
        /// setMistakeTypeStatus, DoCorrectionTypeSwitch and setValidMistakeType, and read by
        /// setTaskPanelStatusAndMessage to tell whether any mistake falls under a selected type.
        /// </summary>
        List<string> selectedMistakeTypes = new List<string>();

        /// <summary>
        /// Level entries built by Initialize in a fixed order: the all-levels entry first, one
        /// entry per top category of App.CorrectionType with SelfId above zero, and the correct
        /// entry last. DoUniqueKeyChanged relies on that order when it takes the first and last
        /// entries.
        /// </summary>
        private ObservableCollection<CorrectionCategoryModel> mistakeLevels;

        public ObservableCollection<CorrectionCategoryModel> MistakeLevels
        {
            get { return mistakeLevels; }
            set
            {
                if (value != mistakeLevels)
                {
                    mistakeLevels = value;
                    NotifyPropertyChanged("MistakeLevels");
                }
            }
        }
        /// <summary>
        /// Current level filter; GetMistakeFilterLambda returns null while it is null, which makes
        /// GetLevelMistakes return an empty list.
        /// </summary>
        private CorrectionCategoryModel selectedMistakeLevel;

        public CorrectionCategoryModel SelectedMistakeLevel
        {
            get { return selectedMistakeLevel; }
            set
            {
                if (value != selectedMistakeLevel)
                {
                    selectedMistakeLevel = value;
                    this.NotifyPropertyChanged("SelectedMistakeLevel");
                }
            }
        }

        private bool hasSubMistake = true;

        public bool HasSubMistake
        {
            get
            {
                return hasSubMistake;
            }

            set
            {
                hasSubMistake = value;
                this.NotifyPropertyChanged("HasSubMistake");
            }
        }

        bool isSelectAllMistakes = false;

        public bool IsSelectAllMistakes
        {
            get
            {
                return isSelectAllMistakes;
            }

            set
            {
                this.isSelectAllMistakes = value;
                this.NotifyPropertyChanged("IsSelectAllMistakes");
            }
        }

        /// <summary>
        /// Besides storing the index, the setter selects the mistake in the document and writes its
        /// number into the number box. This happens only when the index points inside MistakeList
        /// and isModifingAllMistake is off; -1 or an index past the end only stores the value. The
        /// mistake is cast to WordCorrectionMistake to read its UniqueId, so list items are
        /// expected to be of that type.
        /// </summary>
        public override int SelectIndex
        {
            get
            {
                return base.SelectIndex;
            }

            set
            {
                base.SelectIndex = value;
                if (this.MistakeList?.Count > 0 && this.SelectIndex >= 0 && this.SelectIndex < this.MistakeList.Count && !isModifingAllMistake)
                {
                    var mistake = this.MistakeList[this.SelectIndex];
                    mistake.SelectMistake(null, SelectMistakeSource.SOURCE_SELF);
                    OutterModifyUniqueKey(((WordCorrectionMistake)mistake).UniqueId);
                }
            }
        }


        /// <summary>
        /// Starts true so UniqueKeyChangedCommand cannot execute until Initialize has finished.
        /// OutterModifyUniqueKey also raises it around programmatic writes of SelectUniqueKey, so
        /// those writes are not handled as user input.
        /// </summary>
        bool uniqueKeyModifing = true;
        /// <summary>
        /// Text of the number box: either the UniqueId string given by AddUniqueKey or user input
        /// that may not be a valid number.
        /// </summary>
        string selectUniqueKey;

        public string SelectUniqueKey
        {
            get { return selectUniqueKey; }
            set
            {
                selectUniqueKey = value;
                this.NotifyPropertyChanged("SelectUniqueKey");
            }
        }

        private SortType sort;

        public SortType Sort
        {
            get { return sort; }
            set
            {
                this.sort = value;
                this.NotifyPropertyChanged("Sort");
                // The label follows the new value; DoSort flips Sort before reordering, so the
                // label names the order the list is about to take.
                PublishmentSortBottonText = Sort == SortType.ASC ? "升序" : "降序";
            }
        }

        public override ObservableCollection<CorrectionMistake> MistakeList
        {
            get
            {
                return base.MistakeList;
            }

            set
            {
                base.MistakeList = value;
            }
        }

        bool isShowProcessing = false;
        private int selectedTypeCount = 0;
        /// <summary>
        /// Setting the selected count also rebuilds the SelectTypeCount label. A value equal to
        /// AllTypeCount gives the all label, and any other value gives the number with a unit; for
        /// example, 3 of 7 types gives "3种". AllTypeCount must already hold the total for the
        /// comparison to mean anything, as in setValidMistakeType, where the total is counted
        /// before setMistakeTypeStatus runs.
        /// </summary>
        public int SelectedTypeCount
        {
            get
            {
                return selectedTypeCount;
            }

            set
            {
                selectedTypeCount = value;
                SelectTypeCount = value == AllTypeCount ? "全部" : value.ToString() + "种";
            }
        }
        private int allTypeCount = 0;
        public int AllTypeCount
        {
            get
            {
                return allTypeCount;
            }

            set
            {
                allTypeCount = value;
                SelectTypeCount = value == AllTypeCount ? "全部" : value.ToString() + "种";
            }
        }
        /// <summary>
        /// Tri-state of the select-all box: true when every type is selected, false when none is,
        /// null when some are. setMistakeTypeStatus keeps it in step, and DoMistakeTypeSwitch with
        /// a null model pushes it down to every type.
        /// </summary>
        private bool? isSelecAllMistakeType = true;
        public bool? IsSelecAllMistakeType
        {
            get { return this.isSelecAllMistakeType; }
            set
            {
                if (value != this.isSelecAllMistakeType)
                {
                    this.isSelecAllMistakeType = value;
                    this.NotifyPropertyChanged("IsSelecAllMistakeType");
                }
            }
        }

        /// <summary>
        /// Label of the type selector; it is written only at Initialize and through the
        /// SelectedTypeCount and AllTypeCount setters.
        /// </summary>
        private string _selectTypeCount;
        public string SelectTypeCount
        {
            get { return this._selectTypeCount; }
            set
            {
                if (value != this._selectTypeCount)
                {
                    this._selectTypeCount = value;
                    this.NotifyPropertyChanged("SelectTypeCount");
                }
            }
        }

        /// <summary>
        /// Open state of the type popup; toggled by the popup command and closed by
        /// HidePopupMistakeTypeFrame.
        /// </summary>
        bool isShowMistakeTypePopup;

        public bool IsShowMistakeTypePopup
        {
            get
            {
                return isShowMistakeTypePopup;
            }

            set
            {
                if (value != isShowMistakeTypePopup)
                {
                    isShowMistakeTypePopup = value;
                    this.NotifyPropertyChanged("IsShowMistakeTypePopup");
                }
            }
        }

        /// <summary>
        /// Only ever set to false in this class, by DoCloseUpdater.
        /// </summary>
        private bool isShowUpdater;
        public bool IsShowUpdater
        {
            get
            {
                return isShowUpdater;
            }

            set
            {
                if (value != isShowUpdater)
                {
                    isShowUpdater = value;
                    this.NotifyPropertyChanged("IsShowUpdater");
                }
            }
        }

        bool isExpand = false;

        public bool IsExpand
        {
            get
            {
                return isExpand;
            }

            set
            {
                this.isExpand = value;
                this.NotifyPropertyChanged("IsExpand");
            }
        }


        /// <summary>
        /// Holds the number of premium type entries in PremiumMistakTypes, not the number of
        /// premium mistakes.
        /// </summary>
        private int totalPremiumMistakesCount = 0;

        public int TotalPremiumMistakesCount
        {
            get
            {
                return totalPremiumMistakesCount;
            }

            set
            {
                if (value != totalPremiumMistakesCount)
                {
                    totalPremiumMistakesCount = value;
                    NotifyPropertyChanged("TotalPremiumMistakesCount");
                }
            }
        }

        CommandBase<MouseButtonEventArgs> pageMouseDownCommand = new CommandBase<MouseButtonEventArgs>();

        public CommandBase<MouseButtonEventArgs> PageMouseDownCommand
        {
            get
            {
                return this.pageMouseDownCommand;
            }
            set
            {
                this.pageMouseDownCommand = value;
            }
        }

        CommandBase<CorrectionCategoryModel> correctAllTextCommand = new CommandBase<CorrectionCategoryModel>();

        public CommandBase<CorrectionCategoryModel> CorrectAllTextCommand
        {
            get
            {
                return this.correctAllTextCommand;
            }

            set
            {
                this.correctAllTextCommand = value;
            }
        }

        CommandBase<System.Windows.Controls.ListBox> sortCommand = new CommandBase<System.Windows.Controls.ListBox>();
        public CommandBase<System.Windows.Controls.ListBox> SortCommand
        {
            get
            {
                return this.sortCommand;
            }

            set
            {
                this.sortCommand = value;
            }
        }

        CommandBase popupMistakeTypeSelectorCommand = new CommandBase();
        public CommandBase PopupMistakeTypeSelectorCommand
        {
            get
            {
                return this.popupMistakeTypeSelectorCommand;
            }

            set
            {
                this.popupMistakeTypeSelectorCommand = value;
            }
        }

        CommandBase closeUpdaterCommand = new CommandBase();
        public CommandBase CloseUpdaterCommand
        {
            get
            {
                return this.closeUpdaterCommand;
            }

            set
            {
                this.closeUpdaterCommand = value;
            }
        }


        CommandBase viewExplainCommand = new CommandBase();
        public CommandBase ViewExplainCommand
        {
            get
            {
                return this.viewExplainCommand;
            }

            set
            {
                this.viewExplainCommand = value;
            }
        }

        CommandBase updatePremiumCommand = new CommandBase();
        public CommandBase UpdatePremiumCommand
        {
            get { return this.updatePremiumCommand; }
            set { this.updatePremiumCommand = value; }
        }


        CommandBase<MistakeTypeModel> mistakeTypeSwitchCommand = new CommandBase<MistakeTypeModel>();
        public CommandBase<MistakeTypeModel> MistakeTypeSwitchCommand
        {
            get
            {
                return this.mistakeTypeSwitchCommand;
            }

            set
            {
                this.mistakeTypeSwitchCommand = value;
            }
        }

        CommandBase<CorrectionTypeModel> correctionTypeSwitchCommand = new CommandBase<CorrectionTypeModel>();
        /// <summary>
        /// 错误类型切换
        /// </summary>
        public CommandBase<CorrectionTypeModel> CorrectionTypeSwitchCommand
        {
            get
            {
                return this.correctionTypeSwitchCommand;
            }

            set
            {
                this.correctionTypeSwitchCommand = value;
            }
        }

        CommandBase<CorrectionCategoryModel> mistakeLevelSwitchCommand = new CommandBase<CorrectionCategoryModel>();
        /// <summary>
        /// 错误级别切换
        /// </summary>
        public CommandBase<CorrectionCategoryModel> MistakeLevelSwitchCommand
        {
            get
            {
                return this.mistakeLevelSwitchCommand;
            }

            set
            {
                this.mistakeLevelSwitchCommand = value;
            }
        }

        CommandBase<string> jumpHyperLinkCommand = new CommandBase<string>();
        public CommandBase<string> JumpHyperLinkCommand
        {
            get { return jumpHyperLinkCommand; }
            set { jumpHyperLinkCommand = value; }
        }
        CommandBase<string> uniqueKeyChangedCommand = new CommandBase<string>();

        public CommandBase<string> UniqueKeyChangedCommand
        {
            get
            {
                return this.uniqueKeyChangedCommand;
            }

            set
            {
                this.uniqueKeyChangedCommand = value;
            }
        }


        CommandBase<System.Windows.Controls.ListBox> mistakeListSelectionChangedCommand = new CommandBase<System.Windows.Controls.ListBox>();
        public CommandBase<System.Windows.Controls.ListBox> MistakeListSelectionChangedCommand
        {
            get
            {
                return this.mistakeListSelectionChangedCommand;
            }

            set
            {
                this.mistakeListSelectionChangedCommand = value;
            }
        }

        CommandBase<KeyEventArgs> controlKeyDownCommand = new CommandBase<KeyEventArgs>();

        public CommandBase<KeyEventArgs> ControlKeyDownCommand
        {
            get
            {
                return this.controlKeyDownCommand;
            }

            set
            {
                this.controlKeyDownCommand = value;
            }
        }


        /// <summary>
        /// Creates the view that backs this view model by reflection from the full type name held
        /// in Name. The type must be found by Type.GetType, have a public parameterless constructor
        /// and derive from FrameworkElement; otherwise the lookup, the creation or the cast throws.
        /// </summary>
        protected void SetControl()
        {
            Type type = Type.GetType(this.Name);
            object instance = type.Assembly.CreateInstance(type.FullName);

            FrameworkElement control = (FrameworkElement)instance;
            this.Control = control;
        }

        /// <summary>
        /// Name has to be set before SetControl, and SetControl before DataContext is assigned,
        /// since each step reads the one before it. The type and level switch commands are gated by
        /// their modifying flags, and the number-box command by uniqueKeyModifing, which stays true
        /// until Initialize ends.
        /// </summary>
        public PublishmentViewModel()
        {
            this.Name = base.GetViewFullName(this.GetType());
            this.SetControl();
            Title = "文本检测";
            Control.DataContext = this;
            MistakeLevels = new ObservableCollection<CorrectionCategoryModel>();
            this.PageMouseDownCommand.CommandAction = new Action<MouseButtonEventArgs>(this.DoWindowMouseDown);
            this.ControlKeyDownCommand.CommandAction = new Action<KeyEventArgs>(this.DoControlKeyDown);
            this.SortCommand.CommandAction = new Action<System.Windows.Controls.ListBox>(this.DoSort);
            this.MistakeTypeSwitchCommand.CommandAction = new Action<MistakeTypeModel>(this.DoMistakeTypeSwitch);
            this.MistakeTypeSwitchCommand.CanExecuteFunc = new Func<bool>(() => !this.mistakeTypeModifing);
            this.CorrectionTypeSwitchCommand.CommandAction = new Action<CorrectionTypeModel>(this.DoCorrectionTypeSwitch);
            this.CorrectionTypeSwitchCommand.CanExecuteFunc = new Func<bool>(() => !this.mistakeTypeModifing);
            this.MistakeLevelSwitchCommand.CommandAction = new Action<CorrectionCategoryModel>(this.DoMistakeLevelSwitchCommand);
            this.MistakeLevelSwitchCommand.CanExecuteFunc = new Func<bool>(() => !this.mistakeLevelModifing);
            this.UniqueKeyChangedCommand.CommandAction = new Action<string>(this.DoUniqueKeyChanged);
            this.UniqueKeyChangedCommand.CanExecuteFunc = new Func<bool>(() => !uniqueKeyModifing);
            this.MistakeListSelectionChangedCommand.CommandAction = new Action<System.Windows.Controls.ListBox>(this.DoMistakeListSelectionChanged);
            this.JumpHyperLinkCommand.CommandAction = new Action<string>(this.DoJumpHyperLink);
            this.PopupMistakeTypeSelectorCommand.CommandAction = new Action(this.DoPopupMistakeTypeSelector);
            // CloseUpdater, UpdatePremium and ViewExplain get new command objects here, replacing
            // those made by their field initialisers, before their actions are set.
            CloseUpdaterCommand = new CommandBase();
            this.CloseUpdaterCommand.CommandAction = new Action(this.DoCloseUpdater);
            UpdatePremiumCommand = new CommandBase();
            this.UpdatePremiumCommand.CommandAction = new Action(this.DoUpdatePremiumCommand);

            ViewExplainCommand = new CommandBase();
            this.ViewExplainCommand.CommandAction = new Action(this.DoExpand);
        }

        /// <summary>
        /// Resets the panel for a new result set. With null or empty mistakes, the list and the
        /// levels end up empty and only the status and message are refreshed; otherwise levels,
        /// types, numbers and marks are rebuilt in the order below.
        /// </summary>
        public override void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides industry = 0, int depth = 0)
        {
            base.Initialize(mistakes, isSaved, industry, depth);

            Log.Information("StandardCheckViewModel Initialize Start");
            var doc = Globals.ThisAddIn.GetActiveDocumentAssembly();
            // Selection state from an earlier run is reset, so the new run starts with all types
            // selected and no change marked as in progress.
            IsSelecAllMistakeType = true;
            SelectTypeCount = "全部";
            mistakeTypeModifing = false;
            mistakeLevelModifing = false;
            isShowProcessing = false;
            MistakeLevels.Clear();
            // A new collection is made in both cases, so adding to or removing from this list
            // later does not change the caller's list.
            MistakeList = mistakes == null ? new ObservableCollection<CorrectionMistake>() : new ObservableCollection<CorrectionMistake>(mistakes);
            if (mistakes != null && mistakes.Count > 0)
            {
                // The all-levels entry starts with the count of mistakes that are not correct; for
                // example, 8 mistakes with 2 correct give 6. setMistakeCategoriesItemsCount later
                // replaces this count with the per-category sum.
                MistakeLevels.Add(new CorrectionCategoryModel(MistakeCategoryTypes.ALL_LEVELS, MistakeList.ToList().Count(x => !x.IsCorrect), true, true));
                // One entry per top category of the app's type tree, keyed by its SelfId so that
                // GetMistakeFilterLambda and setMistakeCategoriesItemsCount can find it by Index;
                // counts start at zero.
                App.CorrectionType.Children.ForEach(x =>
                {
                    if (x.SelfId > 0)
                    {
                        MistakeLevels.Add(new CorrectionCategoryModel { Index = x.SelfId, CategoryName = x.Name, ItemCount = 0, IsEnabled = true });
                    }
                });
                MistakeLevels.Add(new CorrectionCategoryModel(MistakeCategoryTypes.CORRECT, MistakeList.ToList().Count(x => x.IsCorrect), true, false));
                // Selects the all-levels entry without rendering, because the types are not built
                // yet; the render below runs once they are built and the mistakes are numbered.
                this.DoMistakeLevelSwitchCommand(MistakeLevels[0], true);
                setValidMistakeType();
                // Numbers are assigned before the render and before anything selects a mistake,
                // because the SelectIndex setter copies UniqueId into the number box.
                this.AddUniqueKey();
                this.RenderMistakes(GetLevelMistakes());
            }
            // Runs for empty input too, so an empty result still gets the no-mistakes message and
            // COMMON status.
            setTaskPanelStatusAndMessage();
            Log.Information("StandardCheckViewModel Initialize end");
            // Enables UniqueKeyChangedCommand for the first time since construction.
            uniqueKeyModifing = false;
        }

        /// <summary>
        /// Clicking anywhere that is not a TextBox, while a TextBox inside this control has focus,
        /// clears keyboard focus, so the number box stops editing when the user clicks away. Clicks
        /// on a TextBox keep normal focus handling.
        /// </summary>
        private void DoWindowMouseDown(MouseButtonEventArgs args)
        {
            var focusingElement = System.Windows.Input.FocusManager.GetFocusedElement(this.Control);
            var clickElement = args.OriginalSource;
            if (focusingElement != null && focusingElement is System.Windows.Controls.TextBox && !(clickElement is System.Windows.Controls.TextBox))
            {
                System.Windows.Input.Keyboard.ClearFocus();
            }
        }

        /// <summary>
        /// Enter runs the jump with the current box text. It calls DoUniqueKeyChanged directly, so
        /// the uniqueKeyModifing gate on the command does not apply here.
        /// </summary>
        private void DoControlKeyDown(KeyEventArgs args)
        {
            if (args.Key == Key.Return)
            {
                DoUniqueKeyChanged(this.selectUniqueKey);
            }
        }

        /// <summary>
        /// Keeps the selected row visible after SelectIndex is changed by code, such as after a
        /// sort.
        /// </summary>
        private void DoMistakeListSelectionChanged(System.Windows.Controls.ListBox listBox)
        {
            listBox.ScrollIntoView(listBox.SelectedItem);
        }
        /// <summary>
        /// Toggles the list order by PositionStart: ascending becomes descending and the other way
        /// round, and the Sort setter updates the button label. The list is replaced by a new
        /// collection rather than sorted in place. SelectIndex is then set again, which reselects
        /// the same mistake in the document and refreshes the number box.
        /// </summary>
        private void DoSort(System.Windows.Controls.ListBox listBox)
        {
            // The current mistake is captured first so the same item stays selected after the list
            // is rebuilt in the new order; with none selected, none is selected after.
            var currProofMistake = MistakeList.ElementAtOrDefault(SelectIndex);
            var tempMistakes = MistakeList.ToList();
            switch (Sort)
            {
                case SortType.ASC:
                    Sort = SortType.DESC;
                    tempMistakes.Sort((x, y) => y.PositionStart.CompareTo(x.PositionStart));
                    break;
                case SortType.DESC:
                    Sort = SortType.ASC;
                    tempMistakes.Sort((x, y) => x.PositionStart.CompareTo(y.PositionStart));
                    break;
            }
            // Numbers given by AddUniqueKey stay with their mistakes, so after a sort they no
            // longer follow list order; jumps still find the right mistake because they search by
            // number.
            MistakeList = new ObservableCollection<CorrectionMistake>(tempMistakes);
            SelectIndex = MistakeList.IndexOf(currProofMistake);
            this.DoMistakeListSelectionChanged(listBox);

        }

        /// <summary>
        /// Jumps to the mistake whose number the user typed. Valid input is a whole number from 1
        /// to the list count: for a list of 10, "10" jumps, while "0", "11" or "abc" restore the
        /// box.
        /// </summary>
        private void DoUniqueKeyChanged(string uniqueKey)
        {
            // Read before validation so that invalid input can restore the box to the current
            // mistake's number; with none selected the box is emptied.
            var currMistake = MistakeList.ElementAtOrDefault(SelectIndex) as WordCorrectionMistake;
            if (int.TryParse(uniqueKey, out int key) && 0 < key && key <= this.MistakeList.Count)
            {
                // Every item is cast to WordCorrectionMistake to read UniqueId, so the list is
                // expected to hold only that type here.
                var res = Array.ConvertAll(MistakeList.ToArray(), x => (WordCorrectionMistake)x);
                // The parsed number is compared, so input such as "05" finds mistake 5.
                var selMistake = res.FirstOrDefault(x => x.UniqueId == key.ToString());
                // Before jumping, all types of the type tree (when there is one) are re-enabled and
                // the level is switched to the one holding the target, so the target is not hidden
                // by the current filter.
                if (CorrectionType != null)
                {
                    CorrectionType.SetSelected(true, 0);
                    DoCorrectionTypeSwitch(CorrectionType);
                }
                // Correct mistakes are only shown under the correct entry, which Initialize places
                // last; the others are reached through the all-levels entry at index 0.
                if (selMistake.IsCorrect)
                {
                    DoMistakeLevelSwitchCommand(MistakeLevels[MistakeLevels.Count - 1]);
                }
                else
                {
                    DoMistakeLevelSwitchCommand(MistakeLevels[0]);
                }
                // Setting SelectIndex selects the target in the document and writes its number
                // back into the box.
                SelectIndex = MistakeList.IndexOf(selMistake);
            }
            else
            {
                SelectUniqueKey = currMistake?.UniqueId;
            }
        }

        /// <summary>
        /// Runs after the user toggles nodes of the CorrectionType tree. The parameter is only
        /// written to the console; the selection is read again from the whole tree, and the
        /// selected ability ids feed the count label and the render of the current level.
        /// </summary>
        private void DoCorrectionTypeSwitch(CorrectionTypeModel selected)
        {
            mistakeTypeModifing = true;
            Console.WriteLine(selected);
            selectedMistakeTypes.Clear();
            CorrectionType.GetAbilities(selectedMistakeTypes, false);
            SelectedTypeCount = selectedMistakeTypes.Count;
            RenderMistakes(GetLevelMistakes());
            mistakeTypeModifing = false;
        }

        /// <summary>
        /// Applies a check change from the MistakeTypes lists. A main type with sub types pushes
        /// its own state to each sub type; a null model stands for the select-all box, whose state
        /// is pushed to every type and sub type. setMistakeTypeStatus then rebuilds tri-states,
        /// counts and selected ids, and the full MistakeList, not only the current level, is passed
        /// to RenderMistakes.
        /// </summary>
        private void DoMistakeTypeSwitch(MistakeTypeModel model)
        {
            if (!mistakeTypeModifing)
            {
                mistakeTypeModifing = true;
                if (model != null)
                {
                    if (model.list != null && model.list.Count > 0)
                    {
                        model.list.ToList().ForEach(x =>
                        {
                            x.IsChecked = model.IsChecked;
                        });
                    }
                }
                else if (model == null)
                {
                    var currChecked = this.IsSelecAllMistakeType;
                    foreach (var item in MistakeTypes)
                    {
                        item.IsChecked = currChecked;
                        foreach (var sub in item.list)
                        {
                            sub.IsChecked = currChecked;
                        }
                    }
                }
                setMistakeTypeStatus();
                RenderMistakes(MistakeList.ToList());
                mistakeTypeModifing = false;
            }
        }

        /// <summary>
        /// One-argument overload bound to the command; C# picks it over the optional-parameter
        /// overload for one-argument calls, and it always renders.
        /// </summary>
        private void DoMistakeLevelSwitchCommand(CorrectionCategoryModel model)
        {
            DoMistakeLevelSwitchCommand(model, false);
        }
        /// <summary>
        /// Switches the level filter and, unless called from Initialize, re-renders the marks for
        /// the new level. A null model changes nothing. The flag both blocks nested calls and
        /// disables MistakeLevelSwitchCommand while rendering.
        /// </summary>
        private void DoMistakeLevelSwitchCommand(CorrectionCategoryModel model, bool isInit = false)
        {
            if (!mistakeLevelModifing)
            {
                if (model != null)
                {
                    mistakeLevelModifing = true;
                    SelectedMistakeLevel = model;
                    if (!isInit)
                    {
                        RenderMistakes(GetLevelMistakes());
                    }
                    mistakeLevelModifing = false;
                }
            }
        }

        /// <summary>
        /// Only ever sets IsExpand to true; nothing in this class sets it back.
        /// </summary>
        private void DoExpand()
        {
            IsExpand = true;
        }

        /// <summary>
        /// Closes the type popup before handing the link to the browser.
        /// </summary>
        private void DoJumpHyperLink(string url)
        {
            HidePopupMistakeTypeFrame();
            Web.OpenInBrowser(url);
        }

        /// <summary>
        /// Shows an upgrade dialog that depends on the logged-in user. Users whose version is not
        /// NORMAL_USER get UpgradedView at 460 by 360; normal users, or no logged-in user, get
        /// UpgradeLevelView at 1100 by 650. Content is added before the window's view model is
        /// initialised, and ShowDialog blocks until the dialog ends.
        /// </summary>
        private void DoUpdatePremiumCommand()
        {
            var window = new MainWindowV00();

            if (Quadalor_Common.Core.Service.LoginedUser != null && Quadalor_Common.Core.Service.LoginedUser.Version != UserTypeEnum.NORMAL_USER)
            {
                var content = new UpgradedView(window);
                window.Width = 460;
                window.Height = 360;
                window.ViewModel.AddContent(content);
                window.ViewModel.Initialize();
                var showValue = window.ShowDialog();
                // Any dialog result closes the window here, while the other branch closes it only
                // on a true result.
                if (showValue.HasValue)
                {
                    window.Close();
                }
            }
            else
            {
                var content = new UpgradeLevelView(window);
                window.ViewModel.AddContent(content);
                window.Width = 1100;
                window.Height = 650;
                window.ViewModel.Initialize();
                var showValue = window.ShowDialog();
                if (showValue ?? false)
                {
                    window.Close();
                }
            }
        }

        /// <summary>
        /// Each call flips the popup, so the same button opens and closes it.
        /// </summary>
        private void DoPopupMistakeTypeSelector()
        {
            IsShowMistakeTypePopup = !IsShowMistakeTypePopup;
        }

        private void DoCloseUpdater()
        {
            IsShowUpdater = false;
            HidePopupMistakeTypeFrame();
        }

        /// <summary>
        /// Writes the number-box text while the gate is up, so UniqueKeyChangedCommand does not
        /// treat the change as user input.
        /// </summary>
        private void OutterModifyUniqueKey(string unique)
        {
            this.uniqueKeyModifing = true;
            this.SelectUniqueKey = unique;
            this.uniqueKeyModifing = false;
        }

        /// <summary>
        /// Numbers Word mistakes from 1 in current list order and skips other mistake types without
        /// using a number: for [Word, other, Word] the ids are "1" and "2". DoUniqueKeyChanged
        /// looks these up by text.
        /// </summary>
        private void AddUniqueKey()
        {
            int number = 1;
            foreach (var item in MistakeList)
            {
                if (item is WordCorrectionMistake mistake)
                {
                    mistake.UniqueId = number.ToString();
                    number++;
                }
            }
        }
        /// <summary>
        /// Applies the filter for the current level to a copy of MistakeList; with no level
        /// selected, the result is empty. selectPart is passed on to pick the stricter filter used
        /// by navigation.
        /// </summary>
        private List<CorrectionMistake> GetLevelMistakes(bool findInSource = true, bool selectPart = false)
        {
            string[] ability = DocumentAssembly.GetAbility(MistakeTypes).Split(',');
            var tempMistakeList = MistakeList.ToList();
            var mistakeFilterLambda = this.GetMistakeFilterLambda(selectPart);
            return (mistakeFilterLambda == null) ? new List<CorrectionMistake>() : tempMistakeList.Where(mistakeFilterLambda).ToList();


        }
        /// <summary>
        /// Builds the predicate for the selected level. With selectPart false, a mistake passes if
        /// IsShow is set or it matches the level; with selectPart true, it must be shown and match.
        /// For the correct entry, matching means IsCorrect; for all levels, or a level with no tree
        /// node, it means not correct; for a category, it means not correct with its belongId among
        /// the category's abilities. Premium mistakes never match. Example: abilities {"12","15"}
        /// pass an uncorrected mistake with belongId 15.
        /// </summary>
        Func<CorrectionMistake, bool> GetMistakeFilterLambda(bool selectPart)
        {

            Func<CorrectionMistake, bool> f = null;
            if (this.selectedMistakeLevel == null) return null;
            if (!selectPart)
            {
                if (this.SelectedMistakeLevel.CategoryID != MistakeCategoryTypes.CORRECT)//判断是否为【全部错误级别】
                {
                    if (this.SelectedMistakeLevel.CategoryID != MistakeCategoryTypes.ALL_LEVELS)//判断是否为【全部级别】
                    {
                        var categoryTypeModel = App.CorrectionType.FindById(this.selectedMistakeLevel.Index);

                        if (categoryTypeModel != null)
                        {
                            List<string> abilities = new List<string>();
                            categoryTypeModel.GetAbilities(abilities, false);
                            f = x => x.IsShow || (!x.IsCorrect && !x.IsPremium && abilities.IndexOf(x.Type.belongId.ToString()) >= 0);//只显示指定类型
                        }
                        else
                        {
                            f = x => x.IsShow || (!x.IsCorrect && !x.IsPremium);//全部级别不显示非纠错
                        }
                    }
                    else
                    {
                        f = x => x.IsShow || (!x.IsPremium && !x.IsCorrect);//全部级别不显示非纠错
                    }
                }
                else
                {
                    f = x => x.IsShow || (!x.IsPremium && x.IsCorrect);//显示指定纠错
                }
            }
            else
            {
                if (this.SelectedMistakeLevel.CategoryID != MistakeCategoryTypes.CORRECT)//判断是否为【全部错误级别】
                {
                    if (this.SelectedMistakeLevel.CategoryID != MistakeCategoryTypes.ALL_LEVELS)//判断是否为【全部级别】
                    {
                        // Looked up in the per-document tree, unlike the branch above, which uses
                        // App.CorrectionType, so CorrectionType must be set when navigation builds
                        // this filter.
                        var categoryTypeModel = CorrectionType.FindById(this.selectedMistakeLevel.Index);

                        if (categoryTypeModel != null)
                        {
                            List<string> abilities = new List<string>();
                            categoryTypeModel.GetAbilities(abilities, false);
                            f = x => !x.IsCorrect && x.IsShow && !x.IsPremium && abilities.IndexOf(x.Type.belongId.ToString()) >= 0;//只显示指定类型
                        }
                        else
                        {
                            f = x => !x.IsCorrect && x.IsShow && !x.IsPremium;//全部级别不显示非纠错
                        }
                    }
                    else
                    {
                        f = x => !x.IsCorrect && x.IsShow && !x.IsPremium;//全部级别不显示非纠错
                    }
                }
                else
                {
                    f = x => x.IsCorrect && x.IsShow && !x.IsPremium;//显示指定纠错
                }
            }
            return f;
        }

        /// <summary>
        /// Also called by DoJumpHyperLink and DoCloseUpdater.
        /// </summary>
        public void HidePopupMistakeTypeFrame()
        {
            IsShowMistakeTypePopup = false;
        }

        /// <summary>
        /// Removes every mark and accepts the revisions on each range before emptying the list. A
        /// failure on one mistake is logged, and the loop goes on with the next. After the clear,
        /// setMistakeCategoriesItemsCount drops every level count to zero.
        /// </summary>
        public override void ClearMistakes()
        {
            var doc = Globals.ThisAddIn.GetActiveDocumentAssembly();
            Log.Information("清除所有错误，共计{0}", MistakeList.Count);
            foreach (var item in MistakeList)
            {
                try
                {
                    item.UnmarkMistake(doc.Host);
                    this.AcceptRevision(item.GetFirstRange(), doc);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
            }
            MistakeList.Clear();
            Status = TaskPanelStatusEum.COMMON;
            Message = "已清除全部标记";
            setMistakeCategoriesItemsCount();
        }

        /// <summary>
        /// Recomputes the select state from the sub-type checks. Each main type becomes true when
        /// all its sub types are checked, false when none are, and null otherwise; for example, 2
        /// of 3 checked gives null. The total over all main types goes to SelectedTypeCount and is
        /// compared with AllTypeCount to set the select-all box. The first ability id of each
        /// checked sub type is collected in selectedMistakeTypes.
        /// </summary>
        private void setMistakeTypeStatus()
        {
            selectedMistakeTypes.Clear();
            int total = 0;
            foreach (var first in MistakeTypes)
            {
                int halfChecked = 0;
                foreach (var second in first.list)
                {
                    if (second.IsChecked == true)
                    {
                        total++;
                        halfChecked++;
                        selectedMistakeTypes.Add(second.ability_ids.FirstOrDefault().ToString());
                    }
                }
                // A main type with no sub types meets this test with 0 of 0 and counts as checked.
                if (halfChecked == first.list.Count)
                    first.IsChecked = true;
                else if (halfChecked == 0)
                    first.IsChecked = false;
                else
                    first.IsChecked = null;
            }
            SelectedTypeCount = total;
            if (SelectedTypeCount == AllTypeCount)
            {
                IsSelecAllMistakeType = true;
            }
            else if (SelectedTypeCount == 0)
            {
                IsSelecAllMistakeType = false;
            }
            else
            {
                IsSelecAllMistakeType = null;
            }
        }
        /// <summary>
        /// 设置有效错误类型
        /// </summary>
        private void setValidMistakeType()
        {

            // Rebuilds the type selectors from the mistakes actually found, so only types with at
            // least one mistake are offered; the flag keeps the type switch commands off while the
            // lists change.
            mistakeTypeModifing = true;
            MistakeTypes.Clear();
            PremiumMistakTypes.Clear();
            TotalPremiumMistakesCount = 0;
            AllTypeCount = 0;
            // An empty list leaves every selector cleared and every count at zero.
            if (MistakeList?.Count == 0)
            {
                return;
            }

            UseCorrectionType = App.UseCorrectionType;
            // Tree mode starts from a clone of the app's tree emptied by ClearThis. For each
            // distinct belongId among the mistakes, it adds back the node with that ability and
            // any ancestors that are missing.
            if (App.UseCorrectionType)
            {
                //1.对当前文档的错误进行分组
                var mistakeGroupTypes = MistakeList.GroupBy(x => x.Type.belongId);
                //2.判断当前疑似错误是否存在于错误分类树中
                if (mistakeGroupTypes.Any())
                {
                    CorrectionType = App.CorrectionType.Clone() as CorrectionTypeModel;
                    //清空疑似错误
                    CorrectionType.ClearThis();

                    // Groups are keyed by belongId, so each found type is looked at once; types
                    // already in the result tree are left as they are.
                    foreach (var item in mistakeGroupTypes)
                    {
                        //1.1判断疑似错误类型是否存在可供使用的错误树里面
                        if (CorrectionType.FindByAbility(item.Key) == null)
                        {
                            //1.2答案为否的话将疑似错误类型对应的节点添加进错误树
                            var findCorrectionType = App.CorrectionType.FindByAbility(item.Key);

                            var originCorrctionType = findCorrectionType.Clone() as CorrectionTypeModel;
                            originCorrctionType.Selected = true;
                            //1.2.1整个子树默认开启状态
                            //1.3判断错误子类的父类是否可用
                            var parentCorrectionType = CorrectionType.FindById(originCorrctionType.ParentId) ??
                                App.CorrectionType.FindById(originCorrctionType.ParentId).Clone() as CorrectionTypeModel;
                            if (parentCorrectionType != null)
                            {
                                // Climbs from the found node toward the root, adding the current
                                // node under its parent at each step. Once the parent is a node
                                // already in the result tree, the chain is attached there and the
                                // climb stops. Otherwise the parent is a clone from the app tree
                                // and becomes the next node to attach; a ParentId below zero ends
                                // the climb.
                                while (parentCorrectionType != null)
                                {
                                    if (CorrectionType.FindById(originCorrctionType.ParentId) != null && parentCorrectionType.FindByAbility(originCorrctionType.SelfId) == null)//如果子节点在结果树中已经存在，则不需再向上遍历
                                    {
                                        parentCorrectionType.Add(originCorrctionType);
                                        break;
                                    }
                                    if (originCorrctionType != null)
                                    {
                                        parentCorrectionType.Add(originCorrctionType);
                                    }
                                    originCorrctionType = parentCorrectionType;
                                    parentCorrectionType = originCorrctionType.ParentId < 0 ? null : CorrectionType.FindById(originCorrctionType.ParentId) ?? App.CorrectionType.FindById(originCorrctionType.ParentId)?.Clone() as CorrectionTypeModel;
                                }
                            }
                        }
                    }
                    //对全部节点进行升序
                    var topCategories = CorrectionType.Children.ToList();
                    // Only the top-level children are reordered, by SelfId from small to large;
                    // deeper levels keep the order in which they were added.
                    topCategories.Sort((x, y) =>
                    {
                        if (x.SelfId > y.SelfId)
                            return 1;
                        else
                        {
                            if (x.SelfId == y.SelfId)
                                return 0;
                            else
                                return -1;
                        }
                    });
                    CorrectionType.Children = new ObservableCollection<CorrectionTypeModel>(topCategories);
                    // Selection and the selected ability ids are rebuilt once the tree is
                    // complete. The count of all abilities in the tree becomes AllTypeCount,
                    // against which SelectedTypeCount is later compared.
                    CorrectionType.SetTreeSelected();
                    selectedMistakeTypes.Clear();
                    CorrectionType.GetAbilities(selectedMistakeTypes, false);
                    AllTypeCount = selectedMistakeTypes.Count;
                    // The tree was changed in place after the earlier assignment, so the change
                    // notice is raised again for the bindings.
                    NotifyPropertyChanged("CorrectionType");
                }
            }
            else
            {
                // List mode walks the app's selected types and keeps each sub type whose first
                // ability id equals the belongId of at least one mistake. Each kept sub type is
                // cloned, given its mistake count, checked, and counted toward AllTypeCount.
                List<CorrectionMistake> handledList = new List<CorrectionMistake>();
                foreach (var mistakeType in App.SelectedMistakeTypes)
                {
                    foreach (var sub in mistakeType.list)
                    {
                        var tempList = MistakeList.Where(x => sub.ability_ids != null && sub.ability_ids.First() == x.Type.belongId)
                            .ToList();
                        if (tempList != null && tempList.Count > 0)
                        {

                            var subTypeClone = sub.Clone();
                            AllTypeCount++;
                            subTypeClone.MistakesCount = tempList.Count;
                            subTypeClone.IsChecked = true;
                            // The first mistake of the group decides whether the whole sub type is
                            // filed as premium.
                            if (tempList[0].IsPremium)
                            {
                                PremiumMistakTypes.Add(subTypeClone);
                                TotalPremiumMistakesCount = PremiumMistakTypes.Count;
                            }
                            else
                            {

                                //1.查找参数类型是否在错误类型列表中 
                                int MistakeTypeIndex = 0;
                                // Main types are merged by main_id, so two sub types of one main
                                // type end up under one cloned main type.
                                var findMistakeType = MistakeTypes.Find(a => a.main_id == mistakeType.main_id);
                                if (findMistakeType == null)
                                {
                                    var cloneMistakeType = mistakeType.Clone();
                                    cloneMistakeType.IsChecked = true;
                                    MistakeTypes.Add(cloneMistakeType);
                                    findMistakeType = cloneMistakeType;
                                }
                                MistakeTypeIndex = MistakeTypes.FindIndex(a => a.main_id == mistakeType.main_id);

                                //2.如果存在找到父类的index,判断子元素是否存在
                                //2.1如果存在直接append进子类
                                //2.2反之初始化子类 添加进去
                                var childrenArr = MistakeTypes[MistakeTypeIndex].list == null ? new List<MistakeTypeModel>() : MistakeTypes[MistakeTypeIndex].list.ToList();
                                var sonMistakeType = childrenArr.Find(a => a.main_id == sub.main_id);
                                if (sonMistakeType == null)
                                {
                                    childrenArr.Add(subTypeClone);
                                    sonMistakeType = subTypeClone;
                                    selectedMistakeTypes.Add(subTypeClone.ability_ids.FirstOrDefault().ToString());
                                    //将子节点添加回父节点
                                    MistakeTypes[MistakeTypeIndex].list = childrenArr;
                                }
                                // Each sub type keeps its own list of the mistakes it covers.
                                List<CorrectionMistake> correctionMistakes = new List<CorrectionMistake>();
                                tempList.ForEach(x => { correctionMistakes.Add(x); });
                                sonMistakeType.Mistakes = correctionMistakes;
                                //3.把疑似错误一个个塞进判断的错误类型，同时超高疑似错误总数
                            }
                        }
                    }
                }
                // Derives the tri-states, SelectedTypeCount and the select-all box from the checks
                // just set.
                setMistakeTypeStatus();
            }
            mistakeTypeModifing = false;
        }

        /// <summary>
        /// Marks or unmarks each given mistake in Word by the current level and type selection,
        /// then accepts revisions on its range; premium mistakes are skipped. A mistake is marked
        /// only when its correct flag matches the view (the correct entry versus any other level)
        /// and a CorrectionType tree exists. An uncorrected mistake also needs its belongId among
        /// the abilities of the selected level, or of the whole tree for all levels. Under the
        /// correct entry, a correct mistake is marked and an uncorrected one unmarked.
        /// </summary>
        public override void RenderMistakes(List<CorrectionMistake> mistakes)
        {
            var doc = Globals.ThisAddIn.GetActiveDocumentAssembly();
            var isSystemError = false;
            if (SelectedMistakeLevel != null && SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.CORRECT)
            {
                isSystemError = true;
            }
            foreach (var pm in mistakes)
            {
                if (!pm.IsPremium)
                {
                    if (isSystemError == pm.IsCorrect && CorrectionType != null)
                    {
                        if (!pm.IsCorrect)
                        {
                            List<string> abilities = new List<string>();
                            if (selectedMistakeLevel.CategoryID == MistakeCategoryTypes.ALL_LEVELS)
                            {
                                CorrectionType.GetAbilities(abilities, true);
                                pm.MarkMistake(false, AddinHost.WORD);
                            }
                            else
                            {
                                CorrectionTypeModel categoryTypeModel = CorrectionType.FindById(this.selectedMistakeLevel.Index);
                                if (categoryTypeModel != null)
                                {
                                    categoryTypeModel.GetAbilities(abilities, true);
                                }
                            }
                            if (abilities.Contains(pm.Type.belongId.ToString()))
                            {
                                pm.MarkMistake(false, AddinHost.WORD);
                            }
                            else
                            {
                                pm.UnmarkMistake(AddinHost.WORD);
                            }
                        }
                        else
                        {
                            if (pm.IsCorrect)
                                pm.MarkMistake(true, AddinHost.WORD);
                            else
                                pm.UnmarkMistake(AddinHost.WORD);
                        }

                    }
                    else
                    {
                        pm.UnmarkMistake(AddinHost.WORD);
                    }
                    // Accepted for every non-premium mistake, whether it was marked or unmarked.
                    this.AcceptRevision(pm.GetFirstRange(), doc);
                }
            }
            // Status and counts are refreshed once, after all marks are set.
            setTaskPanelStatusAndMessage();
        }

        /// <summary>
        /// Reacts to a change made on one mistake in the document. Once a corrected or modified
        /// mistake has no sub-mistakes left, it is hidden and flagged correct. An undo with none
        /// left hides it, clears the flag and removes its mark. An insert is ignored. Afterwards,
        /// revisions are accepted, status and counts refresh, and the caret is placed at the end of
        /// the mistake's first range.
        /// </summary>
        protected override void ModifiedHandler(CorrectionMistake mistake, CorrectionMistakeModifiedEvents _event)
        {
            var doc = Globals.ThisAddIn.GetActiveDocumentAssembly();
            var currMistake = mistake;
            Word.Range focusRange = mistake.GetFirstRange() as Word.Range;
            var rangePos = focusRange.End;
            var index = MistakeList.IndexOf(mistake);
            // The mistake is looked up in MistakeList and cast to WordCorrectionMistake, so the
            // handler expects a Word mistake that belongs to this list.
            WordCorrectionMistake focusWordMistake = MistakeList[index] as WordCorrectionMistake;
            try
            {
                switch (_event)
                {
                    case CorrectionMistakeModifiedEvents.CORRECT:
                    case CorrectionMistakeModifiedEvents.MODIFY:
                        if (focusWordMistake.MistakeList.Count == 0)
                        {
                            focusWordMistake.IsShow = false;
                            focusWordMistake.IsCorrect = true;
                        }
                        break;

                    case CorrectionMistakeModifiedEvents.UNDO:
                        if (focusWordMistake.MistakeList.Count == 0)
                        {
                            focusWordMistake.IsShow = false;
                            focusWordMistake.IsCorrect = false;
                            focusWordMistake.UnmarkMistake(AddinHost.WORD);
                        }
                        break;

                    case CorrectionMistakeModifiedEvents.INSERT:
                        return;
                }
                AcceptRevision(mistake.GetFirstRange(), doc);
                setTaskPanelStatusAndMessage();
                var caretRange = doc.CurrentDocument.Range(focusRange.End, focusRange.End);
                caretRange.Select();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Chooses the panel status: REVIEWING while any mistake is shown, and COMMON otherwise,
        /// with a message giving why nothing is shown. The reasons are checked in order: no
        /// mistakes at all, no types derived, no mistake under a selected type, and then no mistake
        /// at the selected level.
        /// </summary>
        protected override void setTaskPanelStatusAndMessage()
        {
            List<CorrectionMistake> showedList = MistakeList.ToList().Where(x => x.IsShow).ToList();
            if (showedList.Count(x => x.IsShow) == 0)
            {
                if (MistakeList.Count > 0)
                {
                    if (allTypeCount == 0)
                    {
                        Message = "所选错误类型下暂无错误";
                    }
                    else if (allTypeCount > 0 && MistakeList.ToList().Where(x => selectedMistakeTypes.Contains(x.Type.belongId.ToString()))
                                                .Count() == 0)
                    {
                        Message = "未选择错误类型";
                    }
                    else
                    {
                        // SelectedMistakeLevel is read here, so a level must be selected when
                        // mistakes exist but none is shown.
                        if (MistakeList.ToList().Count(x => x.Confidence == SelectedMistakeLevel.CategoryID && x.IsShow) == 0)
                        {
                            Message = "所选错误级别暂无错误";
                        }
                    }
                }
                else
                {
                    Message = "暂无错误";
                }
                Status = TaskPanelStatusEum.COMMON;
            }
            else
            {
                Status = TaskPanelStatusEum.REVIEWING;
            }
            // Level counts are refreshed on both paths.
            setMistakeCategoriesItemsCount();
        }

        /// <summary>
        /// Recomputes the count on each level entry. Uncorrected mistakes are grouped by belongId,
        /// and each group's size is added to the level of its type's parent category. The
        /// all-levels entry gets the sum of what was added, and the correct entry gets the rest of
        /// the list. For example, 4 uncorrected mistakes of one type under category 2 and 1 correct
        /// mistake give 4 on category 2, 4 on all levels and 1 on correct.
        /// </summary>
        protected override void setMistakeCategoriesItemsCount()
        {
            // This query is deferred, so each use below enumerates the list again.
            var correctionMistakes = MistakeList.ToList().Where(x => !x.IsCorrect);
            var peermistakes = correctionMistakes.GroupBy(x => x.Type.belongId);
            int levelMistakesCount = 0;
            foreach (var item in mistakeLevels)
            {
                item.ItemCount = 0;
            }
            if (CorrectionType != null)
            {
                foreach (var peermistake in peermistakes)
                {
                    int parentId = peermistake.Key;
                    int showMistakesCount = peermistake.Count(x => !x.IsCorrect);
                    CorrectionTypeModel typeModel = CorrectionType.FindByAbility(parentId);
                    // Counts go to the level entry of the type's parent category, and only while
                    // the type is selected; a type missing from the tree makes typeModel null and
                    // this line throw.
                    CorrectionTypeModel parType = App.CorrectionType.FindById(typeModel.ParentId);
                    if (parType != null && typeModel.Selected ==  true)
                    {
                        var toAdd = MistakeLevels.FirstOrDefault(x => x.Index == parType.SelfId);
                        if (toAdd != null)
                        {
                            toAdd.ItemCount += showMistakesCount;
                            levelMistakesCount += showMistakesCount;
                        }
                    }
                }
            }
            var allmistake = MistakeLevels.FirstOrDefault(x => x.CategoryID == MistakeCategoryTypes.ALL_LEVELS);
            if (allmistake != null)
            {
                allmistake.ItemCount = levelMistakesCount;
            }
            var correct = MistakeLevels.FirstOrDefault(x => x.CategoryID == MistakeCategoryTypes.CORRECT);
            if (correct != null)
            {
                correct.ItemCount = MistakeList.Count - correctionMistakes.Count();
            }
        }

        /// <summary>
        /// Extends the base check with the level filter: shownMistakes holds only the shown
        /// mistakes of the current level, totalMistake the whole list, and checkedMistake the first
        /// shown one with IsChecked. When nothing is shown, it returns early. Otherwise, an index
        /// below zero moves to the first shown mistake, and one past the end moves to the last.
        /// </summary>
        protected override void CheckSelectIndex(out List<CorrectionMistake> totalMistake, out List<CorrectionMistake> shownMistakes, out CorrectionMistake checkedMistake)
        {
            base.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
            if (SelectedMistakeLevel != null && MistakeList != null)
            {
                shownMistakes = GetLevelMistakes(SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.CORRECT ? true : false, true );
                totalMistake = MistakeList.ToList();
                checkedMistake = shownMistakes.Find(x => x.IsChecked);
                if (shownMistakes.Count < 1)
                {
                    return;
                }
                if (SelectIndex < 0)
                {
                    SelectIndex = totalMistake.IndexOf(shownMistakes.First());
                }
                if (SelectIndex >= totalMistake.Count)
                {
                    SelectIndex = totalMistake.IndexOf(shownMistakes.Last());
                }
            }
        }

        /// <summary>
        /// Moves to the next mistake. If the checked mistake has several sub-mistakes and is not at
        /// its last one, it advances within it. Otherwise it takes the smallest list index of a
        /// shown mistake after SelectIndex; failing that, and unless the call came from the list
        /// view, the largest shown index before it. For shown indexes 2, 5 and 8 with SelectIndex
        /// 8, 5 is chosen; from the list view, the selection stays.
        /// </summary>
        public override void NextMistake(SelectMistakeSource source = SelectMistakeSource.SOURCE_SELF)
        {
            List<CorrectionMistake> totalMistake;
            List<CorrectionMistake> shownMistakes;
            CorrectionMistake checkedMistake;
            CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
            if (checkedMistake != null && checkedMistake.MistakeList.Count > 1 && checkedMistake.SelectIndex + 1 < checkedMistake.MistakeList.Count)
            {
                checkedMistake.NextMistake();
            }
            else
            {
                List<int> laterIndexes = new List<int>();
                List<int> earlierIndexes = new List<int>();
                foreach (var item in shownMistakes)
                {
                    int indexFound = totalMistake.IndexOf(item);
                    if (indexFound > SelectIndex)
                    {
                        laterIndexes.Add(indexFound);
                    }
                    if (source != SelectMistakeSource.SOURCE_CORRECTION_MISTAKE_LISTVIEW)
                    {
                        if (indexFound < SelectIndex)
                        {
                            earlierIndexes.Add(indexFound);
                        }
                    }
                }
                if (laterIndexes.Count > 0)
                {
                    SelectIndex = laterIndexes.Min();
                }
                else if (earlierIndexes.Count > 0)
                {//如果前面没找到符合条件的，就跳到列表顶端
                    SelectIndex = earlierIndexes.Max();
                }
            }
        }
        /// <summary>
        /// Moves back within a checked mistake's sub-mistakes while it is past its first one;
        /// otherwise it moves to the shown mistake just before the checked one. With no checked
        /// mistake, IndexOf gives -1 and prevIndex -2, so nothing changes. With the checked mistake
        /// first in the shown list, prevIndex is -1, and nothing changes either.
        /// </summary>
        public override void PrevMistake(SelectMistakeSource source = SelectMistakeSource.SOURCE_SELF)
        {
            List<CorrectionMistake> totalMistake;
            List<CorrectionMistake> shownMistakes;
            CorrectionMistake checkedMistake;
            CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
            if (checkedMistake != null && checkedMistake.MistakeList.Count > 1 && checkedMistake.SelectIndex > 0)
            {
                checkedMistake.PrevMistake();
            }
            else
            {
                int prevIndex = shownMistakes.IndexOf(checkedMistake) - 1;
                if (prevIndex >= 0)
                {
                    SelectIndex = MistakeList.IndexOf(shownMistakes[prevIndex]);
                }
            }
        }
        /// <summary>
        /// Selects the shown mistake that covers the given mistake's Word range, but only for calls
        /// from the list view; other sources return false at once. The first shown mistake for
        /// which InRange returns non-null wins. The index changes only when it differs from the
        /// current one and that mistake is not already checked, which is also the only case that
        /// returns true.
        /// </summary>
        public override bool SelectMistake(CorrectionMistake mistake, SelectMistakeSource source = SelectMistakeSource.SOURCE_SELF)
        {
            var selected = false;
            if (source == SelectMistakeSource.SOURCE_CORRECTION_MISTAKE_LISTVIEW)
            {
                if (mistake != null)
                {
                    List<CorrectionMistake> totalMistake;
                    List<CorrectionMistake> shownMistakes;
                    CorrectionMistake checkedMistake;
                    CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
                    Word.Range range = mistake.GetFirstRange() as Word.Range;
                    var select = shownMistakes.Where(x => x.InRange(range.Start, range.End) != null).FirstOrDefault();
                    if (select != null)
                    {
                        var index = totalMistake.IndexOf(select);
                        if (SelectIndex != index)
                        {
                            if (!select.IsChecked)
                            {
                                SelectIndex = totalMistake.IndexOf(select);
                                selected = true;
                            }
                        }
                    }
                }
            }
            return selected;
        }

        #region IMistakeActor
        public void IgnoreMistakes(bool isSub = true)
        {
        }

        public void UndoMistakes(bool isSub = true)
        {
        }

        public void RemoveMistakes(List<CorrectionMistake> mistakes, bool isSub = true)
        {
        }

        public void AddMistakes(List<CorrectionMistake> mistakes, bool isSub = true)
        {
        }

        public void AddMistake(CorrectionMistake mistake, bool isSub = true)
        {
        }

        public void AddMistakeRange(List<CorrectionMistake> mistakes, bool isSub = true)
        {
        }

        public void RemoveMistake(CorrectionMistake mistake, bool isSub = true)
        {
        }

        public void RemoveMistakeRange(List<CorrectionMistake> mistakes, bool isSub = true)
        {
        }

        public void FixMistakes()
        {
        }

        public void FixMistakes(bool isSub = true)
        {
        }

        public void IgnoreMistakes()
        {
        }

        public void AddRightWord()
        {
        }
        #endregion
    }
}
