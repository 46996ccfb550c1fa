/*
 * A Word proofreading sub-panel that receives a flat list of detected mistakes in SourceMistakes
 * and groups the non-premium ones under head entries in MistakeList. Grouping uses a key built
 * from type, level, word and first suggestion, and keyValuePairs maps each key to its head's
 * index. The selected level and the checked type ids in selectedMistakeTypes decide which mistakes
 * RenderMistakes marks in the document. Change events from mistakes arrive in ModifiedHandler,
 * which updates the groups, trims overlapping ranges and refreshes the status and per-level
 * counts. Initialize must run in this order: select the level, build the type filter, build the
 * group table, then render. Navigation moves SelectIndex through SourceMistakes at the proofread
 * level and through the group heads otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Base;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Events;
using Quadalor_Common.Util;
using IxtaTor.Models.Mistakes;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Forms.TaskPanels;
using TortaZa.Views.Presentations.Page.Account;
using TortaZa.Views.Presentations.Page.TaskPanel.ProofTask;
using Range = Microsoft.Office.Interop.Word.Range;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask
{
  /// <summary>
  /// Acts as the mistake actor for one task-panel tab. Both its list-box view and its document
  /// markup are driven from the state below.
  /// </summary>
  public class StandardCheckViewModel : ProofTaskSubOption, ICorrectionMistakeActor
  {
    private string oemName = "";
    /// <summary>
    /// Read from the application resources when the object is built, so a missing resource key
    /// makes construction throw.
    /// </summary>
    private string dealAllMistakeButtonText = (string) Application.Current.FindResource("ProofTaskCorrectionMistakeItemsReplaceAllTitle");
    /// <summary>
    /// Re-entrancy guard for type switching. It is also the CanExecute condition of the two
    /// type-switch commands, so their buttons are disabled while a switch is running.
    /// </summary>
    private bool mistakeTypeModifing = false;
    private ProofTaskPanelView host;
    private List<MistakeTypeModel> mistakeTypes = new List<MistakeTypeModel>();
    private ObservableCollection<MistakeTypeModel> premiumMistakTypes = new ObservableCollection<MistakeTypeModel>();
    /// <summary>
    /// Ability ids of the checked sub-types, stored as strings. RenderMistakes passes them on for
    /// marking, and the status and count methods match mistakes by checking their belongId string
    /// against this list.
    /// </summary>
    private List<string> selectedMistakeTypes = new List<string>();
    /// <summary>
    /// Re-entrancy guard for level switching. It also backs the CanExecute of
    /// MistakeLevelSwitchCommand.
    /// </summary>
    private bool mistakeLevelModifing = false;
    private bool useCorrectionType;
    private CorrectionTypeModel correctionType;
    private ObservableCollection<CorrectionCategoryModel> mistakeLevels;
    private CorrectionCategoryModel selectedMistakeLevel;
    private ObservableCollection<CorrectionMistake> sourceMistakes = new ObservableCollection<CorrectionMistake>();
    private bool hasSubMistake = true;
    private int selectedTypeCount;
    private int allTypeCount;
    /// <summary>
    /// Tri-state "select all types" checkbox: true when all types are checked, false when none are,
    /// and null when some are.
    /// </summary>
    private bool? isSelecAllMistakeType = new bool?(true);
    private bool isSelectAllMistakes = false;
    private string selectTypeCount;
    private bool isShowMistakeTypePopup;
    private bool isShowProcessing = false;
    /// <summary>
    /// Maps a same-mistake key to the index of its group head in MistakeList. The indices go stale
    /// whenever MistakeList shifts, so they must then be rebuilt with UpdateSameMistakeTable.
    /// </summary>
    private Dictionary<string, int> keyValuePairs = new Dictionary<string, int>();
    private bool isShowUpdater;
    private bool isExpand;
    /// <summary>
    /// Number of premium sub-types found, not the number of premium mistakes. setValidMistakeType
    /// assigns the premium type list's Count here.
    /// </summary>
    private int totalPremiumMistakesCount;
    private CommandBase<CorrectionCategoryModel> correctAllTextCommand = new CommandBase<CorrectionCategoryModel>();
    private CommandBase popupMistakeTypeSelectorCommand = new CommandBase();
    private CommandBase closeUpdaterCommand = new CommandBase();
    private CommandBase viewExplainCommand = new CommandBase();
    private CommandBase updatePremiumCommand = new CommandBase();
    private CommandBase<MistakeTypeModel> mistakeTypeSwitchCommand = new CommandBase<MistakeTypeModel>();
    private CommandBase<CorrectionTypeModel> correctionTypeSwitchCommand = new CommandBase<CorrectionTypeModel>();
    private CommandBase<CorrectionCategoryModel> mistakeLevelSwitchCommand = new CommandBase<CorrectionCategoryModel>();
    private CommandBase openModifiedRecordCommand = new CommandBase();
    private CommandBase<string> jumpHyperLinkCommand = new CommandBase<string>();

    public ProofTaskPanelView Host
    {
      get => this.host;
      set => this.host = value;
    }

    public override ObservableCollection<ProofTaskSubOption> ViewModelHoster
    {
      get => base.ViewModelHoster;
      set => base.ViewModelHoster = value;
    }

    public override bool IsChecked
    {
      get => base.IsChecked;
      set
      {
        // The equality check stops a repeated assignment from marking or unmarking the document a
        // second time.
        if (base.IsChecked == value)
          return;
        base.IsChecked = value;
        // Uses the default broad filter over SourceMistakes. Unchecking the tab removes the marks
        // for exactly the mistakes that checking it would render.
        List<CorrectionMistake> mistakeList = this.GetMistakeList();
        if (!base.IsChecked)
        {
          foreach (CorrectionMistake mistake in mistakeList)
            mistake.UnmarkMistake();
        }
        else
          this.RenderMistakes(mistakeList);
      }
    }

    public string OemName
    {
      get => this.oemName;
      set
      {
        this.oemName = value;
        this.NotifyPropertyChanged("OemName");
      }
    }

    public string DealAllMistakeButtonText
    {
      get => this.dealAllMistakeButtonText;
      set
      {
        this.dealAllMistakeButtonText = value;
        this.NotifyPropertyChanged("DealAllMistakeButtonText");
      }
    }

    public bool UseCorrectionType
    {
      get => this.useCorrectionType;
      set
      {
        this.useCorrectionType = value;
        this.NotifyPropertyChanged("UseCorrectionType");
      }
    }

    public CorrectionTypeModel CorrectionType
    {
      get => this.correctionType;
      set
      {
        this.correctionType = value;
        this.NotifyPropertyChanged("CorrectionType");
      }
    }

    public List<MistakeTypeModel> MistakeTypes
    {
      get => this.mistakeTypes;
      set
      {
        if (value == this.mistakeTypes)
          return;
        this.mistakeTypes = value;
        this.NotifyPropertyChanged("MistakeTypes");
      }
    }

    public ObservableCollection<MistakeTypeModel> PremiumMistakTypes
    {
      get => this.premiumMistakTypes;
      set
      {
        if (value == this.premiumMistakTypes)
          return;
        this.premiumMistakTypes = value;
        this.NotifyPropertyChanged("PremiumMistakTypes");
      }
    }

    public ObservableCollection<CorrectionCategoryModel> MistakeLevels
    {
      get => this.mistakeLevels;
      set
      {
        if (value == this.mistakeLevels)
          return;
        this.mistakeLevels = value;
        this.NotifyPropertyChanged("MistakeLevels");
      }
    }

    public CorrectionCategoryModel SelectedMistakeLevel
    {
      get => this.selectedMistakeLevel;
      set
      {
        if (value == this.selectedMistakeLevel)
          return;
        this.selectedMistakeLevel = value;
        this.NotifyPropertyChanged("SelectedMistakeLevel");
      }
    }

    public ObservableCollection<CorrectionMistake> SourceMistakes
    {
      get => this.sourceMistakes;
      set
      {
        if (value == this.sourceMistakes)
          return;
        this.sourceMistakes = value;
        this.NotifyPropertyChanged("SourceMistakes");
      }
    }

    public bool HasSubMistake
    {
      get => this.hasSubMistake;
      set
      {
        this.hasSubMistake = value;
        this.NotifyPropertyChanged("HasSubMistake");
      }
    }

    public bool IsSelectAllMistakes
    {
      get => this.isSelectAllMistakes;
      set
      {
        this.isSelectAllMistakes = value;
        this.NotifyPropertyChanged("IsSelectAllMistakes");
      }
    }

    public override int SelectIndex
    {
      get => base.SelectIndex;
      set
      {
        base.SelectIndex = value;
        // Stores the base index first, then selects only when it falls inside the list that the
        // current level shows. At the proofread level that list is SourceMistakes, otherwise the
        // heads. The setter also does nothing while a bulk fix is running, or when MistakeList is
        // empty, even at the proofread level.
        if (!(this.MistakeList?.Count > 0) || base.SelectIndex < 0 || (base.SelectIndex >= (this.SelectedMistakeLevel?.CategoryID == MistakeCategoryTypes.ProveadIt ? this.SourceMistakes : this.MistakeList).Count || this.isModifingAllMistake))
          return;
        CorrectionMistake mistake;
        if (this.SelectedMistakeLevel.CategoryID != MistakeCategoryTypes.ProveadIt)
        {
          mistake = this.MistakeList[base.SelectIndex];
        }
        else
        {
          mistake = this.SourceMistakes[base.SelectIndex];
        }
        mistake.SelectMistake((CorrectionMistake) null, SelectMistakeSource.NavigationMistakes);
      }
    }

    public override ObservableCollection<CorrectionMistake> MistakeList
    {
      get => base.MistakeList;
      set => base.MistakeList = value;
    }

    public int SelectedTypeCount
    {
      get => this.selectedTypeCount;
      set
      {
        this.selectedTypeCount = value;
        // The label becomes a fixed text when every type is selected, otherwise the count followed
        // by a suffix; for example, 3 of 5 gives "3种".
        this.SelectTypeCount = value == this.AllTypeCount ? "全部" : value.ToString() + "种";
      }
    }

    public int AllTypeCount
    {
      get => this.allTypeCount;
      set
      {
        this.allTypeCount = value;
        this.SelectTypeCount = value == this.AllTypeCount ? "全部" : value.ToString() + "种";
      }
    }

    public bool? IsSelecAllMistakeType
    {
      get => this.isSelecAllMistakeType;
      set
      {
        bool? newValue = value;
        bool? oldValue = this.isSelecAllMistakeType;
        // Both the value and HasValue must match before the setter skips. This keeps null (partial
        // selection) distinct from false, which GetValueOrDefault alone would treat as equal.
        if (newValue.GetValueOrDefault() == oldValue.GetValueOrDefault() & newValue.HasValue == oldValue.HasValue)
          return;
        this.isSelecAllMistakeType = value;
        this.NotifyPropertyChanged("IsSelecAllMistakeType");
      }
    }

    public string SelectTypeCount
    {
      get => this.selectTypeCount;
      set
      {
        if (!(value != this.selectTypeCount))
          return;
        this.selectTypeCount = value;
        this.NotifyPropertyChanged("SelectTypeCount");
      }
    }

    public bool IsShowMistakeTypePopup
    {
      get => this.isShowMistakeTypePopup;
      set
      {
        if (value == this.isShowMistakeTypePopup)
          return;
        this.isShowMistakeTypePopup = value;
        this.NotifyPropertyChanged("IsShowMistakeTypePopup");
      }
    }

    public bool IsShowUpdater
    {
      get => this.isShowUpdater;
      set
      {
        if (value == this.isShowUpdater)
          return;
        this.isShowUpdater = value;
        this.NotifyPropertyChanged("IsShowUpdater");
      }
    }

    public bool IsExpand
    {
      get => this.isExpand;
      set
      {
        this.isExpand = value;
        this.NotifyPropertyChanged("IsExpand");
      }
    }

    public int TotalPremiumMistakesCount
    {
      get => this.totalPremiumMistakesCount;
      set
      {
        if (value == this.totalPremiumMistakesCount)
          return;
        this.totalPremiumMistakesCount = value;
        this.NotifyPropertyChanged("TotalPremiumMistakesCount");
      }
    }

    public CommandBase<CorrectionCategoryModel> CorrectAllTextCommand
    {
      get => this.correctAllTextCommand;
      set => this.correctAllTextCommand = value;
    }

    public CommandBase PopupMistakeTypeSelectorCommand
    {
      get => this.popupMistakeTypeSelectorCommand;
      set => this.popupMistakeTypeSelectorCommand = value;
    }

    public CommandBase CloseUpdaterCommand
    {
      get => this.closeUpdaterCommand;
      set => this.closeUpdaterCommand = value;
    }

    public CommandBase ViewExplainCommand
    {
      get => this.viewExplainCommand;
      set => this.viewExplainCommand = value;
    }

    public CommandBase UpdatePremiumCommand
    {
      get => this.updatePremiumCommand;
      set => this.updatePremiumCommand = value;
    }

    public CommandBase<MistakeTypeModel> MistakeTypeSwitchCommand
    {
      get => this.mistakeTypeSwitchCommand;
      set => this.mistakeTypeSwitchCommand = value;
    }

    public CommandBase<CorrectionTypeModel> CorrectionTypeSwitchCommand
    {
      get => this.correctionTypeSwitchCommand;
      set => this.correctionTypeSwitchCommand = value;
    }

    public CommandBase<CorrectionCategoryModel> MistakeLevelSwitchCommand
    {
      get => this.mistakeLevelSwitchCommand;
      set => this.mistakeLevelSwitchCommand = value;
    }

    public CommandBase OpenModifiedRecordCommand
    {
      get => this.openModifiedRecordCommand;
      set => this.openModifiedRecordCommand = value;
    }

    public CommandBase<string> JumpHyperLinkCommand
    {
      get => this.jumpHyperLinkCommand;
      set => this.jumpHyperLinkCommand = value;
    }

    /// <summary>
    /// Each read builds a new command instance. Its action flips the backing field directly instead
    /// of going through the IsShowMistakeTypePopup setter.
    /// </summary>
    public CommandBase SelectMistakeTypeCommand => new CommandBase()
    {
      CommandAction = () => this.isShowMistakeTypePopup = !this.isShowMistakeTypePopup
    };

    /// <summary>
    /// Type.GetType must resolve Name, so Name has to be set before this runs, as the constructor
    /// does. If it cannot be resolved, GetType returns null and the next line throws.
    /// </summary>
    protected void SetControl()
    {
      Type viewType = Type.GetType(this.Name);
      this.Control = (FrameworkElement) viewType.Assembly.CreateInstance(viewType.FullName);
    }

    public StandardCheckViewModel()
    {
      // Name must be assigned before SetControl, because that method builds the view from it.
      // DataContext is then set on the control it creates.
      this.Name = this.GetViewFullName(this.GetType());
      this.SetControl();
      this.Title = "文本检测";
      this.Control.DataContext = this;
      // The order of this list matters. setMistakeCategoriesItemsCount writes the open total into
      // the first entry and the corrected total into the last one. The middle levels take their
      // third argument from the per-level theme settings.
      this.MistakeLevels = new ObservableCollection<CorrectionCategoryModel>()
      {
        new CorrectionCategoryModel(MistakeCategoryTypes.AllMistakes, 0, true, true),
        new CorrectionCategoryModel(MistakeCategoryTypes.High, 0, App.Setting.Custom.Theme.HighMistakeLevelColor.Enabled, false),
        new CorrectionCategoryModel(MistakeCategoryTypes.Normal, 0, App.Setting.Custom.Theme.NormalMistakeLevelColor.Enabled, false),
        new CorrectionCategoryModel(MistakeCategoryTypes.Low, 0, App.Setting.Custom.Theme.LowMistakeLevelColor.Enabled, false),
        new CorrectionCategoryModel(MistakeCategoryTypes.Custom, 0, App.Setting.Custom.Theme.CustomMistakeLevelColor.Enabled, false),
        new CorrectionCategoryModel(MistakeCategoryTypes.Risk, 0, App.Setting.Custom.Theme.RiskMistakeLevelColor.Enabled, false),
        new CorrectionCategoryModel(MistakeCategoryTypes.ProveadIt, 0, true, false)
      };
      this.CorrectAllTextCommand.CommandAction = new Action<CorrectionCategoryModel>(this.DoCorrectAllText);
      this.MistakeTypeSwitchCommand.CommandAction = new Action<MistakeTypeModel>(this.DoMistakeTypeSwitch);
      // Switch commands are disabled while a type switch is running, so a second click cannot
      // interleave with the current re-render.
      this.MistakeTypeSwitchCommand.CanExecuteFunc = () => !this.mistakeTypeModifing;
      this.CorrectionTypeSwitchCommand.CommandAction = new Action<CorrectionTypeModel>(this.DoCorrectionTypeSwitch);
      this.CorrectionTypeSwitchCommand.CanExecuteFunc = () => !this.mistakeTypeModifing;
      this.MistakeLevelSwitchCommand.CommandAction = new Action<CorrectionCategoryModel>(this.DoMistakeLevelSwitchCommand);
      this.MistakeLevelSwitchCommand.CanExecuteFunc = () => !this.mistakeLevelModifing;
      this.JumpHyperLinkCommand.CommandAction = new Action<string>(this.DoJumpHyperLink);
      this.PopupMistakeTypeSelectorCommand.CommandAction = new Action(this.DoPopupMistakeTypeSelector);
      // These three commands are replaced with fresh instances before their actions are attached,
      // rather than reusing the instances from the field initializers.
      this.CloseUpdaterCommand = new CommandBase();
      this.CloseUpdaterCommand.CommandAction = new Action(this.DoCloseUpdater);
      this.UpdatePremiumCommand = new CommandBase();
      this.UpdatePremiumCommand.CommandAction = new Action(this.DoUpdatePremiumCommand);
      this.ViewExplainCommand = new CommandBase();
      this.ViewExplainCommand.CommandAction = new Action(this.DoExpand);
    }

    public override void Initialize(
      List<CorrectionMistake> mistakes = null,
      bool isSaved = false,
      CorrectionTaskPanelSubdivides industry = CorrectionTaskPanelSubdivides.Basic,
      int depth = 0)
    {
      // Resets every filter and guard flag and copies the incoming mistakes. With a non-empty list
      // it then builds the level, type filter and groups before rendering. The status and message
      // are refreshed in every case, including an empty or null list.
      base.Initialize(mistakes, isSaved, industry, depth);
      Serilog.Log.Information("StandardCheckViewModel Initialize Start");
      DocumentAssembly activeDocumentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
      this.IsSelecAllMistakeType = new bool?(true);
      this.SelectTypeCount = "全部";
      this.mistakeTypeModifing = false;
      this.mistakeLevelModifing = false;
      this.MistakeList.Clear();
      this.isShowProcessing = false;
      // Copies the caller's list, so later Remove calls on SourceMistakes leave that list
      // unchanged. A null argument becomes an empty collection.
      this.SourceMistakes = mistakes == null ? new ObservableCollection<CorrectionMistake>() : new ObservableCollection<CorrectionMistake>(mistakes);
      if (mistakes != null && ((ICollection<CorrectionMistake>) mistakes).Count > 0)
      {
        // The init overload selects the all-mistakes level without rendering, because the type
        // filter and the group table do not exist yet.
        this.DoMistakeLevelSwitchCommand(this.MistakeLevels[0], true);
        this.setValidMistakeType();
        Quadalor_Common.Models.Account loginedUser = Service.LoginedUser;
        int isNormalUser;
        // The upgrade banner appears only for a logged-in Normal user who has premium types. In
        // correction-type mode TotalPremiumMistakesCount stays 0, so the banner stays hidden.
        if (loginedUser == null)
          isNormalUser = 0;
        else
          isNormalUser = loginedUser.Version == UserTypeEnum.Normal ? 1 : 0;
        if (isNormalUser != 0 && this.TotalPremiumMistakesCount > 0)
          this.IsShowUpdater = true;
        else
          this.IsShowUpdater = false;
        // The group table must exist before RenderMistakes, which looks up group heads through
        // keyValuePairs to refresh their visibility.
        this.InitSameMistakeTable(isSaved);
        this.RenderMistakes(this.GetMistakeList());
      }
      this.setTaskPanelStatusAndMessage();
      Serilog.Log.Information("StandardCheckViewModel Initialize end");
    }

    /// <summary>
    /// Joins four values with dashes, so two mistakes share a group only when all four match. A
    /// missing first suggestion formats as an empty part, because string.Format writes null as
    /// empty.
    /// </summary>
    public string GetSameMistakeKey(CorrectionMistake mistake) => string.Format("{0}-{1}-{2}-{3}", mistake.Type.belongId, mistake.Confidence, mistake.Word, mistake.Suggestions.FirstOrDefault<CorrectionMistakeSuggestion>());

    /// <summary>
    /// Builds the groups in source order; for example, sources A, B and A2, where A2 has A's key,
    /// give head(A) holding A and A2 at index 0 and head(B) holding B at index 1. Premium mistakes
    /// are left out of every group. When isSaved is false, each range is first initialised against
    /// the active document.
    /// </summary>
    private void InitSameMistakeTable(bool isSaved)
    {
      DocumentAssembly activeDocumentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
      this.keyValuePairs.Clear();
      for (int index = 0; index < this.SourceMistakes.Count; ++index)
      {
        CorrectionMistake sourceMistake = this.SourceMistakes[index];
        if (!sourceMistake.IsPremium)
        {
          if (!isSaved)
          {
            sourceMistake.InitRange(activeDocumentAssembly.Host);
          }
          sourceMistake.IsShow = true;
          string sameMistakeKey = this.GetSameMistakeKey(sourceMistake);
          int groupIndex;
          // When the key already exists, the source joins the existing head. The modified handler
          // is then attached to this source.
          if (this.keyValuePairs.TryGetValue(sameMistakeKey, out groupIndex))
          {
            this.MistakeList[groupIndex].AddMistake(sourceMistake);
            sourceMistake.ModifiedEventPublisher.CorrectionMistakeModified += new CorrectionMistakeModifiedEventPublisher.CorrectionMistakeModifiedDelegate(this.ModifiedHandler);
          }
          else
          {
            // For the first mistake of a key, a clone becomes the group head. The handler is
            // attached to the clone, and the source itself is added to the head's own list.
            WordCorrectionMistake mistake = sourceMistake.Clone<WordCorrectionMistake>();
            this.MistakeList.Add(mistake);
            int headIndex = this.MistakeList.IndexOf(mistake);
            mistake.ModifiedEventPublisher.CorrectionMistakeModified += new CorrectionMistakeModifiedEventPublisher.CorrectionMistakeModifiedDelegate(this.ModifiedHandler);
            this.MistakeList[headIndex].AddMistake(sourceMistake);
            this.keyValuePairs.Add(sameMistakeKey, headIndex);
          }
        }
      }
    }

    /// <summary>
    /// Recomputes key-to-index pairs after MistakeList has shifted. Each key goes to the head whose
    /// PositionStart equals that of the first source with the key. Premium sources are included
    /// here too, and when no head matches, IndexOf(null) yields -1. This is why every lookup
    /// elsewhere checks that the index is not negative.
    /// </summary>
    private void UpdateSameMistakeTable()
    {
      DocumentAssembly activeDocumentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
      this.keyValuePairs.Clear();
      for (int index = 0; index < this.SourceMistakes.Count; ++index)
      {
        CorrectionMistake sourceMistake = this.SourceMistakes[index];
        string sameMistakeKey = this.GetSameMistakeKey(sourceMistake);
        int existingIndex;
        if (!this.keyValuePairs.TryGetValue(sameMistakeKey, out existingIndex))
        {
          CorrectionMistake correctionMistake = this.MistakeList.ToList<CorrectionMistake>().Find((Predicate<CorrectionMistake>) (x => x.PositionStart == sourceMistake.PositionStart));
          int groupIndex = this.MistakeList.IndexOf(correctionMistake);
          this.keyValuePairs.Add(sameMistakeKey, groupIndex);
        }
      }
    }

    public override List<CorrectionMistake> GetMistakeList(
      bool findInSource = true,
      bool selectPart = false)
    {
      // findInSource picks SourceMistakes or the group heads. The result is always a new list, so
      // callers may iterate it while the collections change.
      List<CorrectionMistake> correctionMistakeList = findInSource ? this.SourceMistakes.ToList<CorrectionMistake>() : this.MistakeList.ToList<CorrectionMistake>();
      if (!correctionMistakeList.Any<CorrectionMistake>())
        return new List<CorrectionMistake>();
      string[] strArray = DocumentAssembly.GetAbility(this.MistakeTypes).Split(',');
      // The filter reads SelectedMistakeLevel without a null check, so a level must be selected
      // whenever the chosen list is not empty.
      return correctionMistakeList.Where<CorrectionMistake>(this.GetMistakeFilterLambda(selectPart)).ToList<CorrectionMistake>();
    }

    /// <summary>
    /// With selectPart, the filters are strict: shown and non-premium; at the proofread level also
    /// corrected; otherwise uncorrected and, for a specific level, of matching confidence. Without
    /// selectPart, &amp;&amp; binds tighter than ||, so any mistake with IsShow set passes. For
    /// example, a shown premium mistake passes the broad filter but never the strict one.
    /// </summary>
    private Func<CorrectionMistake, bool> GetMistakeFilterLambda(bool selectPart)
    {
      if (selectPart)
      {
        if (this.SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.ProveadIt)
          return x => x.IsCorrect && x.IsShow && !x.IsPremium;
        if (this.SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.AllMistakes)
          return x => !x.IsCorrect && x.IsShow && !x.IsPremium;
        return x => !x.IsCorrect && x.Confidence == this.SelectedMistakeLevel.CategoryID && x.IsShow && !x.IsPremium;
      }
      if (this.SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.ProveadIt)
        return x => !x.IsPremium && x.IsCorrect || x.IsShow;
      if (this.SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.AllMistakes)
        return x => !x.IsPremium && !x.IsCorrect || x.IsShow;
      return x => x.IsShow || !x.IsCorrect && x.Confidence == this.SelectedMistakeLevel.CategoryID && !x.IsPremium;
    }

    private void DoCorrectAllText(CorrectionCategoryModel model)
    {
      if (model == null)
        return;
      // At the proofread level the strict filter picks corrected source mistakes. FixMistakes is
      // called on each of them, and the button shows the revocation text at that level. At other
      // levels FixMistakes runs on the group heads.
      bool isProofread = model.CategoryID == MistakeCategoryTypes.ProveadIt;
      List<CorrectionMistake> mistakeList = this.GetMistakeList(isProofread, true);
      // The flag makes the SelectIndex setter ignore index changes that the fixes trigger one
      // after another. It is cleared once all heads are done.
      if (!isProofread)
        this.isModifingAllMistake = true;
      foreach (CorrectionMistake correctionMistake in mistakeList)
        correctionMistake.FixMistakes();
      if (isProofread)
        return;
      this.isModifingAllMistake = false;
    }

    private void DoCorrectionTypeSwitch(CorrectionTypeModel selected)
    {
      // Null or read-only nodes are ignored. The active filter is then rebuilt from the whole
      // CorrectionType tree, not from the clicked node alone.
      if (selected == null || selected.IsReadOnly)
        return;
      this.mistakeTypeModifing = selected.IsReadOnly;
      Console.WriteLine(selected);
      this.selectedMistakeTypes.Clear();
      this.CorrectionType.GetAbilities(this.selectedMistakeTypes);
      this.SelectedTypeCount = this.selectedMistakeTypes.Count;
      // Renders with the broad filter: SourceMistakes at the proofread level and the group heads
      // otherwise.
      this.RenderMistakes(this.GetMistakeList(this.SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.ProveadIt, false));
      selected.IsReadOnly = false;
    }

    private void DoMistakeTypeSwitch(MistakeTypeModel model)
    {
      if (this.mistakeTypeModifing)
        return;
      this.mistakeTypeModifing = true;
      if (model != null)
      {
        // A click on a parent type copies its check state to all of its sub-types. A sub-type with
        // an empty list cascades nothing.
        if (model.list != null && model.list.Count > 0)
          model.list.ToList<MistakeTypeModel>().ForEach(x => x.IsChecked = model.IsChecked);
      }
      else if (model == null)
      {
        // A null model comes from the header "select all" checkbox. Its tri-state value is copied
        // to every parent and child, so each type's list must be non-null here.
        bool? selecAllMistakeType = this.IsSelecAllMistakeType;
        using (List<MistakeTypeModel>.Enumerator typeEnumerator = this.MistakeTypes.GetEnumerator())
        {
          while (typeEnumerator.MoveNext())
          {
            MistakeTypeModel current = typeEnumerator.Current;
            current.IsChecked = selecAllMistakeType;
            using (List<MistakeTypeModel>.Enumerator subTypeEnumerator = current.list.GetEnumerator())
            {
              while (subTypeEnumerator.MoveNext())
                subTypeEnumerator.Current.IsChecked = selecAllMistakeType;
            }
          }
        }
      }
      // Parent states, the id list and the counters are recomputed from the children before
      // rendering, so the render sees the new filter.
      this.setMistakeTypeStatus();
      this.RenderMistakes(this.GetMistakeList());
      this.mistakeTypeModifing = false;
    }

    private void DoMistakeLevelSwitchCommand(CorrectionCategoryModel model)
    {
      // The popup is hidden even when the guard below returns early.
      this.HidePopupMistakeTypeFrame();
      if (this.mistakeLevelModifing || model == null)
        return;
      this.mistakeLevelModifing = true;
      this.SelectedMistakeLevel = model;
      StandardCheckView control = this.Control as StandardCheckView;
      // The proofread level shows the raw SourceMistakes in the list box, while the other levels
      // show the group heads. The cast requires Control to be a StandardCheckView.
      if (model.CategoryID == MistakeCategoryTypes.ProveadIt)
      {
        this.DealAllMistakeButtonText = (string) Application.Current.FindResource("ProofTaskCorrectionMistakeItemsRevocationAllTitle");
        control.lsBxMistakes.ItemsSource = (IEnumerable) this.SourceMistakes;
      }
      else
      {
        this.DealAllMistakeButtonText = (string) Application.Current.FindResource("ProofTaskCorrectionMistakeItemsReplaceAllTitle");
        control.lsBxMistakes.ItemsSource = (IEnumerable) this.MistakeList;
      }
      this.RenderMistakes(this.GetMistakeList());
      this.mistakeLevelModifing = false;
    }

    /// <summary>
    /// Method-group conversion to Action&lt;CorrectionCategoryModel&gt; binds the command to the
    /// one-argument overload, so this overload is reached only by Initialize's explicit call. Both
    /// branches bind the list box to the group heads.
    /// </summary>
    private void DoMistakeLevelSwitchCommand(CorrectionCategoryModel model, bool isInit = false)
    {
      this.HidePopupMistakeTypeFrame();
      if (this.mistakeLevelModifing || model == null)
        return;
      this.mistakeLevelModifing = true;
      this.SelectedMistakeLevel = model;
      StandardCheckView control = this.Control as StandardCheckView;
      if (model.CategoryID == MistakeCategoryTypes.ProveadIt)
      {
        this.DealAllMistakeButtonText = (string) Application.Current.FindResource("ProofTaskCorrectionMistakeItemsRevocationAllTitle");
        control.lsBxMistakes.ItemsSource = (IEnumerable) this.MistakeList;
      }
      else
      {
        this.DealAllMistakeButtonText = (string) Application.Current.FindResource("ProofTaskCorrectionMistakeItemsReplaceAllTitle");
        control.lsBxMistakes.ItemsSource = (IEnumerable) this.MistakeList;
      }
      // During initialisation the render is left to Initialize, after the groups exist.
      if (!isInit)
        this.RenderMistakes(this.GetMistakeList());
      this.mistakeLevelModifing = false;
    }

    private void DoExpand() => this.IsExpand = true;

    private void DoJumpHyperLink(string url)
    {
      // A null or empty url does nothing, and the popup stays as it was.
      if (string.IsNullOrEmpty(url))
        return;
      this.HidePopupMistakeTypeFrame();
      Web.OpenInBrowser(url);
    }

    private void DoUpdatePremiumCommand()
    {
      MainWindowV00 mainWindowV00 = new MainWindowV00();
      int isUpgradedUser;
      // Users who are not logged in count as not upgraded and get the upgrade view.
      if (Service.LoginedUser != null)
      {
        UserTypeEnum version = Service.LoginedUser.Version;
        isUpgradedUser = version != UserTypeEnum.Normal ? 1 : 0;
      }
      else
        isUpgradedUser = 0;
      if (isUpgradedUser == 0)
      {
        UpgradeLevelView upgradeLevelView = new UpgradeLevelView((BaseWindow) mainWindowV00);
        ((FrameworkElement) mainWindowV00).Width = 1100.0;
        ((FrameworkElement) mainWindowV00).Height = 650.0;
        ((BaseWindow) mainWindowV00).ViewModel.AddContent((FrameworkElement) upgradeLevelView, useOutSource: false);
        ((BaseWindow) mainWindowV00).ViewModel.Initialize();
        bool? dialogResult = ((Window) mainWindowV00).ShowDialog();
        // The window is closed afterwards only when the upgrade dialog returned true.
        if (!dialogResult.GetValueOrDefault())
          return;
        ((Window) mainWindowV00).Close();
      }
      else
      {
        UpgradedView upgradedView = new UpgradedView((BaseWindow) mainWindowV00);
        ((FrameworkElement) mainWindowV00).Width = 460.0;
        ((FrameworkElement) mainWindowV00).Height = 360.0;
        ((BaseWindow) mainWindowV00).ViewModel.AddContent((FrameworkElement) upgradedView, useOutSource: false);
        ((BaseWindow) mainWindowV00).ViewModel.Initialize();
        bool? dialogResult = ((Window) mainWindowV00).ShowDialog();
        // For upgraded users the window is closed whenever the dialog returned any result, true or
        // false.
        if (!dialogResult.HasValue)
          return;
        ((Window) mainWindowV00).Close();
      }
    }

    public void HidePopupMistakeTypeFrame() => this.IsShowMistakeTypePopup = false;

    private void DoPopupMistakeTypeSelector() => this.IsShowMistakeTypePopup = !this.IsShowMistakeTypePopup;

    private void DoCloseUpdater()
    {
      this.IsShowUpdater = false;
      this.HidePopupMistakeTypeFrame();
    }

    public void ClearProofMistakes()
    {
      DocumentAssembly activeDocumentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
      Serilog.Log.Information("清除所有错误，共计{0}", this.SourceMistakes.Count);
      // Each mistake is unmarked in its own try block, so one failure is logged and the remaining
      // mistakes are still cleared.
      foreach (CorrectionMistake sourceMistake in this.SourceMistakes)
      {
        try
        {
          sourceMistake.UnmarkMistake(activeDocumentAssembly.Host);
          this.AcceptRevision(sourceMistake.GetFirstRange(), activeDocumentAssembly);
        }
        catch (Exception ex)
        {
          Serilog.Log.Error(ex, ex.Message);
        }
      }
      // The heads are cleared together with the sources. The level counts are then recomputed from
      // the now empty SourceMistakes, giving zero everywhere.
      this.MistakeList.Clear();
      this.SourceMistakes.Clear();
      this.Status = TaskPanelStatusEum.Completed;
      this.Message = "已清除全部标记";
      this.setMistakeCategoriesItemsCount();
    }

    public override void ClearMistakes()
    {
      // The base class clears first, and then the same unmark, accept-revision and reset steps run
      // as in ClearProofMistakes.
      base.ClearMistakes();
      DocumentAssembly activeDocumentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
      Serilog.Log.Information("清除所有错误，共计{0}", this.SourceMistakes.Count);
      foreach (CorrectionMistake sourceMistake in this.SourceMistakes)
      {
        try
        {
          sourceMistake.UnmarkMistake(activeDocumentAssembly.Host);
          this.AcceptRevision(sourceMistake.GetFirstRange(), activeDocumentAssembly);
        }
        catch (Exception ex)
        {
          Serilog.Log.Error(ex, ex.Message);
        }
      }
      this.MistakeList.Clear();
      this.SourceMistakes.Clear();
      this.Status = TaskPanelStatusEum.Completed;
      this.Message = "已清除全部标记";
      this.setMistakeCategoriesItemsCount();
    }

    /// <summary>
    /// Rebuilds the checked-id list from the sub-types and derives tri-state values bottom-up. For
    /// example, a parent with 3 sub-types of which 2 are checked becomes null and adds 2 to the
    /// count. A parent with an empty list becomes true, because 0 equals its Count.
    /// </summary>
    private void setMistakeTypeStatus()
    {
      this.selectedMistakeTypes.Clear();
      int selectedCount = 0;
      foreach (MistakeTypeModel mistakeType in this.MistakeTypes)
      {
        int checkedChildCount = 0;
        foreach (MistakeTypeModel mistakeTypeModel in mistakeType.list)
        {
          bool? isChecked = mistakeTypeModel.IsChecked;
          if (isChecked.GetValueOrDefault())
          {
            ++selectedCount;
            ++checkedChildCount;
            // Only the first ability id of a sub-type is used, and "0" is added when it has none.
            this.selectedMistakeTypes.Add(mistakeTypeModel.ability_ids.FirstOrDefault<int>().ToString());
          }
        }
        if (checkedChildCount == mistakeType.list.Count)
          mistakeType.IsChecked = new bool?(true);
        else if (checkedChildCount == 0)
          mistakeType.IsChecked = new bool?(false);
        else
          mistakeType.IsChecked = new bool?();
      }
      this.SelectedTypeCount = selectedCount;
      // Sets the header checkbox by the same rule, comparing against AllTypeCount. In flat mode
      // premium sub-types are counted in AllTypeCount but are absent from MistakeTypes.
      if (this.SelectedTypeCount == this.AllTypeCount)
        this.IsSelecAllMistakeType = new bool?(true);
      else if (this.SelectedTypeCount == 0)
        this.IsSelecAllMistakeType = new bool?(false);
      else
        this.IsSelecAllMistakeType = new bool?();
    }

    private void setValidMistakeType()
    {
      this.MistakeTypes.Clear();
      this.PremiumMistakTypes.Clear();
      this.selectedMistakeTypes.Clear();
      this.TotalPremiumMistakesCount = 0;
      this.AllTypeCount = 0;
      // A null SourceMistakes is not equal to 0, so it passes this check and continues.
      if (this.SourceMistakes?.Count == 0)
        return;
      this.UseCorrectionType = App.UseCorrectionType;
      if (App.UseCorrectionType)
      {
        // Tree mode: one group per belongId. The global tree is cloned and emptied by ClearThis,
        // then each needed branch is copied back in.
        IEnumerable<IGrouping<int, CorrectionMistake>> source = this.SourceMistakes.GroupBy<CorrectionMistake, int>(x => x.Type.belongId);
        if (!source.Any<IGrouping<int, CorrectionMistake>>())
          return;
        this.CorrectionType = App.CorrectionType.Clone() as CorrectionTypeModel;
        this.CorrectionType.ClearThis();
        foreach (IGrouping<int, CorrectionMistake> grouping in source)
        {
          if (this.CorrectionType.FindByAbility(grouping.Key) == null)
          {
            // This clones the node for the ability and marks it selected. Each type present in the
            // mistakes then appears checked at first.
            CorrectionTypeModel child = App.CorrectionType.FindByAbility(grouping.Key).Clone() as CorrectionTypeModel;
            child.Selected = new bool?(true);
            CorrectionTypeModel clone = this.CorrectionType.FindById(child.ParentId) ?? App.CorrectionType.FindById(child.ParentId).Clone() as CorrectionTypeModel;
            if (clone != null)
            {
              // Walks up the parent chain, adding the current child under its parent clone and
              // moving one level up each pass. It stops after attaching to a parent that the local
              // tree already holds, or when ParentId is below zero.
              for (; clone != null; clone = clone.ParentId >= 0 ? this.CorrectionType.FindById(child.ParentId) ?? App.CorrectionType.FindById(child.ParentId)?.Clone() as CorrectionTypeModel : (CorrectionTypeModel) null)
              {
                if (this.CorrectionType.FindById(child.ParentId) != null && clone.FindByAbility(child.SelfId) == null)
                {
                  clone.Add(child);
                  break;
                }
                if (child != null)
                  clone.Add(child);
                child = clone;
              }
            }
          }
        }
        // The top-level children are sorted by ascending SelfId before the tree's selection state
        // is propagated and its abilities are collected.
        List<CorrectionTypeModel> list = this.CorrectionType.Children.ToList<CorrectionTypeModel>();
        list.Sort((Comparison<CorrectionTypeModel>) ((x, y) =>
        {
          if (x.SelfId > y.SelfId)
            return 1;
          return x.SelfId == y.SelfId ? 0 : -1;
        }));
        this.CorrectionType.Children = new ObservableCollection<CorrectionTypeModel>(list);
        this.CorrectionType.SetTreeSelected();
        this.selectedMistakeTypes.Clear();
        this.CorrectionType.GetAbilities(this.selectedMistakeTypes);
        // In tree mode every collected ability starts selected, so the total equals the selected
        // count.
        this.AllTypeCount = this.selectedMistakeTypes.Count;
        this.NotifyPropertyChanged("CorrectionType");
      }
      else
      {
        foreach (MistakeTypeModel mistakeType in App.SelectedMistakeTypes)
        {
          foreach (MistakeTypeModel sub in mistakeType.list)
          {
            // Flat mode: a sub-type is kept only when some source mistake's belongId equals its
            // first ability id.
            List<CorrectionMistake> typeMistakes = this.SourceMistakes.Where<CorrectionMistake>(x => sub.ability_ids != null && sub.ability_ids.First<int>() == x.Type.belongId).ToList<CorrectionMistake>();
            if (typeMistakes != null && typeMistakes.Count > 0)
            {
              MistakeTypeModel subTypeClone = sub.Clone();
              ++this.AllTypeCount;
              subTypeClone.MistakesCount = typeMistakes.Count;
              subTypeClone.IsChecked = new bool?(true);
              // The premium test looks only at the first matching mistake. Premium sub-types go to
              // their own list and are not added to MistakeTypes or to the selected ids.
              if (typeMistakes[0].IsPremium)
              {
                this.PremiumMistakTypes.Add(subTypeClone);
                this.TotalPremiumMistakesCount = this.PremiumMistakTypes.Count;
              }
              else
              {
                int index = 0;
                // The parent is cloned and added once per main_id, and later sub-types attach to
                // the same clone.
                MistakeTypeModel parentType = this.MistakeTypes.Find((Predicate<MistakeTypeModel>) (a => a.main_id == mistakeType.main_id));
                if (parentType == null)
                {
                  MistakeTypeModel parentClone = mistakeType.Clone();
                  parentClone.IsChecked = new bool?(true);
                  this.MistakeTypes.Add(parentClone);
                  parentType = parentClone;
                }
                index = this.MistakeTypes.FindIndex((Predicate<MistakeTypeModel>) (a => a.main_id == mistakeType.main_id));
                // The children are copied into a new list, changed, and assigned back, so the
                // parent's list property is set again.
                List<MistakeTypeModel> list = this.MistakeTypes[index].list == null ? new List<MistakeTypeModel>() : this.MistakeTypes[index].list.ToList<MistakeTypeModel>();
                MistakeTypeModel listedSubType = list.Find((Predicate<MistakeTypeModel>) (a => a.main_id == sub.main_id));
                if (listedSubType == null)
                {
                  list.Add(subTypeClone);
                  listedSubType = subTypeClone;
                  // Only newly added sub-types record their id, which keeps selectedMistakeTypes
                  // free of duplicates.
                  this.selectedMistakeTypes.Add(subTypeClone.ability_ids.FirstOrDefault<int>().ToString());
                  this.MistakeTypes[index].list = list;
                }
                List<CorrectionMistake> correctionMistakeList = new List<CorrectionMistake>();
                // The matching mistakes are stored on the listed sub-type, which is the existing
                // one if an earlier pass had already added it.
                typeMistakes.ForEach(x => correctionMistakeList.Add(x));
                listedSubType.Mistakes = correctionMistakeList;
              }
            }
          }
        }
        this.setMistakeTypeStatus();
      }
    }

    public override void RenderMistakes(List<CorrectionMistake> mistakes)
    {
      DocumentAssembly activeDocumentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
      bool isProofread = false;
      MistakeCategoryTypes? categoryId = this.SelectedMistakeLevel?.CategoryID;
      // The proofread flag is true only when a level is selected and it is the proofread level.
      // The null-safe access lets this run before any level exists.
      if (categoryId.GetValueOrDefault() == MistakeCategoryTypes.ProveadIt & categoryId.HasValue)
        isProofread = true;
      foreach (CorrectionMistake mistake in mistakes)
      {
        if (!mistake.IsPremium)
        {
          // Premium mistakes are never marked. Each marked mistake gets the level, or all-mistakes
          // when no level is selected, plus the checked ids and the proofread flag.
          mistake.DispatchMarkMistake(this.SelectedMistakeLevel?.CategoryID ?? MistakeCategoryTypes.AllMistakes, this.selectedMistakeTypes.ToArray(), new bool?(isProofread), activeDocumentAssembly.Host);
          this.AcceptRevision(mistake.GetFirstRange(), activeDocumentAssembly);
          string sameMistakeKey = this.GetSameMistakeKey(mistake);
          int groupIndex;
          // The index is bounds-checked against MistakeList, because the table can hold -1 or
          // indices left over from before a shift.
          if (this.keyValuePairs.TryGetValue(sameMistakeKey, out groupIndex) && groupIndex >= 0 && groupIndex < this.MistakeList.Count)
            this.MistakeList[groupIndex].SetIsShow();
        }
      }
      this.setTaskPanelStatusAndMessage();
    }

    protected override void ModifiedHandler(
      CorrectionMistake mistake,
      CorrectionMistakeModifiedEvents _event)
    {
      DocumentAssembly activeDocumentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
      string sameMistakeKey = this.GetSameMistakeKey(mistake);
      Range firstRange = (Range) mistake.GetFirstRange();
      // The end of the mistake's range is read before the switch changes the document. It is used
      // below to trim the next mistake and to place the caret.
      int end = firstRange.End;
      int index = this.SourceMistakes.IndexOf(mistake);
      int groupIndex;
      try
      {
        switch (_event)
        {
          case CorrectionMistakeModifiedEvents.Accept:
            // Accept and Fix hide the head and mark it corrected only after its last member has
            // left the group.
            if (this.keyValuePairs.TryGetValue(sameMistakeKey, out groupIndex) && groupIndex >= 0 && this.MistakeList[groupIndex].MistakeList.Count == 0)
            {
              this.MistakeList[groupIndex].IsShow = false;
              this.MistakeList[groupIndex].IsCorrect = true;
            }
            break;
          case CorrectionMistakeModifiedEvents.Revocation:
            if (this.keyValuePairs.TryGetValue(sameMistakeKey, out groupIndex) && groupIndex >= 0)
            {
              // Revocation returns the mistake to its group and hides the single entry. The head
              // then recomputes its own corrected and shown state from its members.
              this.MistakeList[groupIndex].AddMistake(mistake);
              mistake.IsShow = false;
              this.MistakeList[groupIndex].SetIsCorrect();
              this.MistakeList[groupIndex].SetIsShow();
            }
            // Trims the next source mistake when it starts at or before the recorded end; for
            // example, with end 20, a next range of 18–25 becomes 20–25 after its mark is removed.
            // The check assumes neighbours in SourceMistakes are adjacent in the text.
            if (index + 1 < this.SourceMistakes.Count)
            {
              CorrectionMistake sourceMistake = this.SourceMistakes[index + 1];
              Range nextRange = (Range) sourceMistake.GetFirstRange();
              if (nextRange.Start <= end)
              {
                sourceMistake.UnmarkMistake();
                nextRange.SetRange(end, nextRange.End);
                sourceMistake.SetRanges(new Type[1]
                {
                  typeof (Range)
                }, new object[1]{ nextRange });
              }
            }
            break;
          case CorrectionMistakeModifiedEvents.Fix:
            if (this.keyValuePairs.TryGetValue(sameMistakeKey, out groupIndex) && groupIndex >= 0 && this.MistakeList[groupIndex].MistakeList.Count == 0)
            {
              this.MistakeList[groupIndex].IsShow = false;
              this.MistakeList[groupIndex].IsCorrect = true;
            }
            break;
          // Unmark returns here, so it skips the revision accept, the status refresh and the caret
          // move below.
          case CorrectionMistakeModifiedEvents.Unmark:
            return;
          // The group row is removed only when no source mistake with the same key (belongId,
          // level, word and first suggestion) remains. RemoveAt shifts later indices, so the key
          // table is then rebuilt.
          case CorrectionMistakeModifiedEvents.Erase:
            if (this.keyValuePairs.TryGetValue(sameMistakeKey, out groupIndex) && groupIndex >= 0)
            {
              this.MistakeList[groupIndex].MistakeList.Remove(mistake);
              this.SourceMistakes.Remove(mistake);
              if (this.SourceMistakes.ToList<CorrectionMistake>().Where<CorrectionMistake>(x => this.GetSameMistakeKey(x) == sameMistakeKey).Count<CorrectionMistake>() == 0)
              {
                this.MistakeList.RemoveAt(groupIndex);
                this.UpdateSameMistakeTable();
              }
            }
            break;
        }
        // Runs after every handled event except Unmark. It moves the caret to a collapsed range at
        // the end of the mistake's first range.
        this.AcceptRevision(mistake.GetFirstRange(), activeDocumentAssembly);
        this.setTaskPanelStatusAndMessage();
        activeDocumentAssembly.CurrentDocument.Range(firstRange.End, firstRange.End).Select();
      }
      catch (Exception ex)
      {
        // Any failure in the handler is logged and ends the handling, so the status refresh and
        // caret move are skipped.
        Serilog.Log.Error(ex, ex.Message);
      }
    }

    protected override void setTaskPanelStatusAndMessage()
    {
      // Running while at least one source mistake is shown; Completed otherwise. The message
      // explains why nothing is shown.
      if (this.SourceMistakes.Count > 0)
      {
        if (this.SourceMistakes.ToList<CorrectionMistake>().Where<CorrectionMistake>(x => x.IsShow).ToList<CorrectionMistake>().Count == 0)
        {
          // The checks go in order: no types at all, then no source of a selected type. The last
          // check filters on IsShow, which is false for every source in this branch, so it sets
          // the level message whenever the first two do not apply.
          if (this.allTypeCount == 0)
            this.Message = "所选错误类型下暂无错误";
          else if (this.allTypeCount > 0 && this.SourceMistakes.ToList<CorrectionMistake>().Where<CorrectionMistake>(x => this.selectedMistakeTypes.Contains(x.Type.belongId.ToString())).ToList<CorrectionMistake>().Count == 0)
            this.Message = "未选择错误类型";
          else if (this.SourceMistakes.ToList<CorrectionMistake>().Where<CorrectionMistake>(x => x.Confidence == this.SelectedMistakeLevel.CategoryID && x.IsShow).ToList<CorrectionMistake>().Count == 0)
            this.Message = "所选错误级别暂无错误";
          this.Status = TaskPanelStatusEum.Completed;
        }
        else
          this.Status = TaskPanelStatusEum.Running;
      }
      else
      {
        this.Message = "暂无错误";
        this.Status = TaskPanelStatusEum.Completed;
      }
      this.setMistakeCategoriesItemsCount();
    }

    protected override void setMistakeCategoriesItemsCount()
    {
      // Every level count is reset first, so levels with no matching mistakes show zero.
      this.MistakeLevels.ToList<CorrectionCategoryModel>().ForEach(x => x.ItemCount = 0);
      int openCount = 0;
      int correctedCount = 0;
      foreach (CorrectionMistake sourceMistake in (Collection<CorrectionMistake>) this.SourceMistakes)
      {
        // Open mistakes are counted only for selected types and only under the first enabled level
        // whose CategoryID equals their confidence. When there is none, the mistake is skipped
        // entirely.
        if (!sourceMistake.IsCorrect && this.selectedMistakeTypes.ToList<string>().Contains(sourceMistake.Type.belongId.ToString()))
        {
          CorrectionCategoryModel correctionCategoryModel = this.MistakeLevels.ToList<CorrectionCategoryModel>().Where<CorrectionCategoryModel>(x => x.CategoryID == sourceMistake.Confidence && x.IsEnabled).FirstOrDefault<CorrectionCategoryModel>();
          if (correctionCategoryModel == null)
            continue;
          ++correctionCategoryModel.ItemCount;
          ++openCount;
        }
        // Corrected mistakes are counted whatever their type or level.
        if (sourceMistake.IsCorrect)
          ++correctedCount;
      }
      // The first and last entries are overwritten with the totals. For example, 2 open High
      // mistakes and 1 corrected one give High 2, all 2, proofread 1.
      this.MistakeLevels[0].ItemCount = openCount;
      this.MistakeLevels[this.MistakeLevels.Count - 1].ItemCount = correctedCount;
    }

    protected override void CheckSelectIndex(
      out List<CorrectionMistake> totalMistake,
      out List<CorrectionMistake> shownMistakes,
      out CorrectionMistake checkedMistake)
    {
      base.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
      // The base results are kept when the level or either collection is missing.
      if (this.SelectedMistakeLevel == null || this.SourceMistakes == null || this.MistakeList == null)
        return;
      // Shown uses the strict filter, and the total is SourceMistakes at the proofread level or
      // the heads otherwise. Indices are always taken from the total list.
      shownMistakes = this.GetMistakeList(this.SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.ProveadIt, true);
      totalMistake = this.SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.ProveadIt ? this.SourceMistakes.ToList<CorrectionMistake>() : this.MistakeList.ToList<CorrectionMistake>();
      checkedMistake = shownMistakes.Find((Predicate<CorrectionMistake>) (x => x.IsChecked));
      if (shownMistakes.Count == 0)
        return;
      // A negative index is clamped to the first shown mistake and one past the end to the last.
      // Because the SelectIndex setter selects, clamping also moves the selection.
      if (this.SelectIndex < 0)
        this.SelectIndex = totalMistake.IndexOf(shownMistakes.First<CorrectionMistake>());
      if (this.SelectIndex < totalMistake.Count)
        return;
      this.SelectIndex = totalMistake.IndexOf(shownMistakes.Last<CorrectionMistake>());
    }

    public override void NextMistake(
      SelectMistakeSource source = SelectMistakeSource.NavigationMistakes)
    {
      List<CorrectionMistake> totalMistake;
      List<CorrectionMistake> shownMistakes;
      CorrectionMistake checkedMistake;
      this.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
      // Inside a group with several members, stepping moves through that group first.
      if (checkedMistake != null && checkedMistake.MistakeList.Count > 1 && checkedMistake.SelectIndex + 1 < checkedMistake.MistakeList.Count)
      {
        checkedMistake.NextMistake();
      }
      else
      {
        List<int> first = new List<int>();
        List<int> second = new List<int>();
        foreach (CorrectionMistake correctionMistake in shownMistakes)
        {
          int index = totalMistake.IndexOf(correctionMistake);
          // Picks the nearest shown index after the current one. If there is none, navigation that
          // did not come from a click moves to the nearest one before it; for example, shown 2, 5,
          // 9 with current 9 gives 5.
          if (index > this.SelectIndex)
            first.Add(index);
          if (source != SelectMistakeSource.ClickLocation && index < this.SelectIndex)
            second.Add(index);
        }
        if (first.Count > 0)
          this.SelectIndex = first.Min();
        else if (second.Count > 0)
          this.SelectIndex = second.Max();
      }
    }

    public override void PrevMistake(
      SelectMistakeSource source = SelectMistakeSource.NavigationMistakes)
    {
      List<CorrectionMistake> totalMistake;
      List<CorrectionMistake> shownMistakes;
      CorrectionMistake checkedMistake;
      this.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
      if (checkedMistake != null && checkedMistake.MistakeList.Count > 1 && checkedMistake.SelectIndex > 0)
      {
        checkedMistake.PrevMistake();
      }
      else
      {
        // Steps to the shown item before the checked one. With no checked item, IndexOf gives -1,
        // so the index is -2 and nothing happens, as it does at the first item.
        int index = shownMistakes.IndexOf(checkedMistake) - 1;
        if (index < 0)
          return;
        this.SelectIndex = totalMistake.IndexOf(shownMistakes[index]);
      }
    }

    public override bool SelectMistake(
      CorrectionMistake mistake,
      SelectMistakeSource source = SelectMistakeSource.NavigationMistakes)
    {
      bool selectionChanged = false;
      // Only clicks in the document with a mistake change the selection here. The result is true
      // only when SelectIndex actually changed.
      if (source == SelectMistakeSource.ClickLocation && mistake != null)
      {
        List<CorrectionMistake> totalMistake;
        List<CorrectionMistake> shownMistakes;
        CorrectionMistake checkedMistake;
        this.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
        Range firstRange = mistake.GetFirstRange() as Range;
        // The first shown mistake whose InRange matches the clicked mistake's first range is
        // chosen, so the clicked range must be a Word Range.
        CorrectionMistake correctionMistake = shownMistakes.Where<CorrectionMistake>(x => x.InRange(firstRange.Start, firstRange.End) != null).FirstOrDefault<CorrectionMistake>();
        if (correctionMistake != null)
        {
          int index = totalMistake.IndexOf(correctionMistake);
          // A mistake that is already current, or already checked, is not selected again.
          if (this.SelectIndex != index && !correctionMistake.IsChecked)
          {
            this.SelectIndex = totalMistake.IndexOf(correctionMistake);
            selectionChanged = true;
          }
        }
      }
      return selectionChanged;
    }
  }
}
