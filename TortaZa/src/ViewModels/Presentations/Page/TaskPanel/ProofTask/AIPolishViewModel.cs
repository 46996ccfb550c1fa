/*
 * Drives a Word task-panel list of AI polish suggestions. It filters the shared MistakeList by the
 * selected level, where ALL shows items not marked correct and UNMARK shows those marked correct.
 * It marks the filtered items in the active document and keeps the panel's status, message and
 * per-level counts in step. Initialize prepares each suggestion's texts and Word range, then
 * switches to the first level, which renders it. SelectIndex, CheckSelectIndex, NextMistake,
 * PrevMistake and SelectMistake move the selection among shown items, and ModifiedHandler trims an
 * overlapping neighbour and refreshes the panel after a suggestion changes. mistakeLevelModifing
 * and isModifingAllMistake stop re-entrant level switches and per-item highlighting during bulk
 * fixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Base;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Events;
using TortaZa.Model.HostApplications;
using IxtaTor.Models.Mistakes;
using System.Net.Http;
using Newtonsoft.Json;
using Serilog;
using Microsoft.Office.Interop.Word;
using System.Collections.ObjectModel;
using Application = System.Windows.Application;
using System.Windows;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask
{
    //AI润色
    public class AIPolishViewModel : ProofTaskSubOption
    {
        /// <summary>
        /// Backing field for MistakeLevels; the constructor fills it with exactly two entries, and
        /// setMistakeCategoriesItemsCount writes to the first and the last, which are ALL and
        /// UNMARK.
        /// </summary>
        private ObservableCollection<CorrectionCategoryModel> mistakeLevels;

        /// <summary>
        /// 一键处理按钮文本
        /// </summary>
        public string DealAllMistakeButtonText
        {
            get => dealAllMistakeButtonText;
            set { dealAllMistakeButtonText = value; NotifyPropertyChanged("DealAllMistakeButtonText"); }
        }

        /// <summary>
        /// 错误等级切片
        /// </summary>
        public ObservableCollection<CorrectionCategoryModel> MistakeLevels
        {
            get => mistakeLevels;
            // Notifies only when a different collection instance is assigned.
            set { if (value != mistakeLevels) { mistakeLevels = value; NotifyPropertyChanged("MistakeLevels"); } }
        }

        private CorrectionCategoryModel selectedMistakeLevel;

        /// <summary>
        /// 当前的错误等级切片
        /// </summary>
        public CorrectionCategoryModel SelectedMistakeLevel
        {
            get => selectedMistakeLevel;
            set { if (value != selectedMistakeLevel) { selectedMistakeLevel = value; NotifyPropertyChanged("SelectedMistakeLevel"); } }
        }


        /// <summary>
        /// 错误索引
        /// </summary>
        public override int SelectIndex
        {
            get => base.SelectIndex;
            set
            {
                // The base value is stored first. The matching mistake is highlighted in the
                // document only when the index falls inside MistakeList and no bulk fix from
                // DoCorrectAllText is running, so a value such as -1 is kept without selecting
                // anything.
                base.SelectIndex = value; 
                if (MistakeList?.Count > 0 && base.SelectIndex >= 0 && base.SelectIndex < MistakeList.Count && !isModifingAllMistake)
                {
                    CorrectionMistake mistake = MistakeList[SelectIndex];
                    mistake.SelectMistake();
                }
            }
        }

        private int offset = 0;
        /// <summary>
        /// Re-entrancy guard for level switching; it also feeds the switch command's
        /// CanExecuteFunc, so the command reports itself not executable while a switch is
        /// rendering.
        /// </summary>
        private bool mistakeLevelModifing = false;

        /// <summary>
        /// 切换错误级别命令
        /// </summary>
        public CommandBase<CorrectionCategoryModel> MistakeLevelSwitchCommand { get => mistakeLevelSwitchCommand; set => mistakeLevelSwitchCommand = value; }
        /// <summary>
        /// 全文一键修改命令
        /// </summary>
        public CommandBase<CorrectionCategoryModel> CorrectAllTextCommand { get => correctAllTextCommand; set => correctAllTextCommand = value; }

        /// <summary>
        /// Starts as the replace-all resource text; DoMistakeLevelSwitchCommand swaps it for the
        /// revocation text on the UNMARK level.
        /// </summary>
        string dealAllMistakeButtonText = Application.Current.FindResource("ProofTaskCorrectionMistakeItemsReplaceAllTitle") as string;
        CommandBase<CorrectionCategoryModel> mistakeLevelSwitchCommand = new CommandBase<CorrectionCategoryModel>();
        CommandBase<CorrectionCategoryModel> correctAllTextCommand = new CommandBase<CorrectionCategoryModel>();

        protected void SetControl()
        {
            // Name must already hold the view's full type name, which is why the constructor sets
            // it before calling this; the view is created through its assembly and stored as
            // Control.
            Type type = Type.GetType(Name);
            var instance = type.Assembly.CreateInstance(type.FullName);
            System.Windows.FrameworkElement control = instance as System.Windows.FrameworkElement;
            Control = control;
        }

        /// <summary>
        /// 构建函数
        /// </summary>
        public AIPolishViewModel()
        {
            Name = GetViewFullName(GetType());
            SetControl();
            Title = "格式检测";
            // Control only exists after SetControl, so the DataContext can be set only at this
            // point.
            Control.DataContext = this;
            // Only two levels exist, both starting with count 0: ALL first, UNMARK last, an order
            // the counting code relies on.
            MistakeLevels = new ObservableCollection<CorrectionCategoryModel>()
            {
                new CorrectionCategoryModel(MistakeCategoryTypes.ALL, 0, true, true),
                new CorrectionCategoryModel(MistakeCategoryTypes.UNMARK, 0, true, false)
            };
            CorrectAllTextCommand.CommandAction = new Action<CorrectionCategoryModel>(this.DoCorrectAllText);
            MistakeLevelSwitchCommand.CommandAction = new Action<CorrectionCategoryModel>(this.DoMistakeLevelSwitchCommand);
            MistakeLevelSwitchCommand.CanExecuteFunc = () => { return !this.mistakeLevelModifing; };
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="mistakes"></param>
        public override void Initialize(List<CorrectionMistake> mistakes, bool isSaved = false, CorrectionTaskPanelSubdivides industry = CorrectionTaskPanelSubdivides.Generic, int depth = 0)
        {
            // MistakeList is read only after the base call, which receives the incoming mistakes.
            base.Initialize(mistakes, isSaved, industry, depth);
            Log.Information("AIPolishViewModel Initialize Start");
            DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            mistakeLevelModifing = false;
            IsShowProcessing = false;
            if (MistakeList != null && MistakeList.Count > 0)
            {
                MistakeList.ToList().ForEach(x =>
                {
                    // Every item is treated as a WordAIPolishCorrectionMistake: its score,
                    // suggestion, modify and ignore texts are set and its range is bound to the
                    // active document's host before any rendering.
                    WordAIPolishCorrectionMistake polishMistake = x as WordAIPolishCorrectionMistake;
                    polishMistake.SetScoreText();
                    polishMistake.SetSuggestionText();
                    polishMistake.InitRange(assembly.Host);
                    polishMistake.SetModifyText();
                    polishMistake.SetIgnoreText();
                });
                // Switching to ALL sets SelectedMistakeLevel, which GetLevelMistakes needs, and
                // renders that level; the next line renders the same broad ALL set once more.
                DoMistakeLevelSwitchCommand(MistakeLevels[0], true);
                RenderMistakes(GetLevelMistakes(true));
            }
            Log.Information("AIPolishViewModel Initialize end");
        }

        /// <summary>
        /// Returns the part of MistakeList passing the filter for the current SelectedMistakeLevel,
        /// which must be set; selectPart picks the stricter filter.
        /// </summary>
        List<CorrectionMistake> GetLevelMistakes(bool findInSource = true, bool selectPart = false)
        {
            List<CorrectionMistake> totalMistakes = MistakeList.ToList();
            var filterLambda = GetMistakeFilterLambda(selectPart);
            return totalMistakes.Where(filterLambda).ToList();
        }

        private Func<CorrectionMistake, bool> GetMistakeFilterLambda(bool selectPart)
        {
            Func<CorrectionMistake, bool> filterLambda = null;
            if (!selectPart)
            {
                // Broad filter: ALL keeps non-premium items not marked correct, UNMARK keeps
                // non-premium items marked correct, any other level keeps non-premium incorrect
                // items whose Confidence equals the level id. Each case also keeps every item
                // already IsShow, so a shown premium item passes all three.
                if (SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.ALL)
                    filterLambda = new Func<CorrectionMistake, bool>(x => !(x.IsPremium || (x).IsCorrect) || (x).IsShow);
                else if (SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.UNMARK)
                    filterLambda = new Func<CorrectionMistake, bool>(x => !(x.IsPremium || !(x).IsCorrect) || (x).IsShow);
                else
                    filterLambda = new Func<CorrectionMistake, bool>(x => (x.IsShow) || (!x.IsCorrect && x.Confidence == SelectedMistakeLevel.CategoryID && !x.IsPremium));
            }
            else
            {
                // Strict filter: the same splits, but an item must also be IsShow and not premium.
                // Example: a non-premium, incorrect, shown item passes for ALL but not for UNMARK.
                if (SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.ALL)
                    filterLambda = new Func<CorrectionMistake, bool>(x => !(x).IsCorrect && (x).IsShow && !x.IsPremium);
                else if (SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.UNMARK)
                    filterLambda = new Func<CorrectionMistake, bool>(x => (x).IsCorrect && (x).IsShow && !x.IsPremium);
                else
                    filterLambda = new Func<CorrectionMistake, bool>(x => !(x).IsCorrect && (x).Confidence == SelectedMistakeLevel.CategoryID && (x).IsShow && !x.IsPremium);
            }
            return filterLambda;
        }

        /// <summary>
        /// 选择错误
        /// </summary>

        public override bool SelectMistake(CorrectionMistake mistake, SelectMistakeSource source = SelectMistakeSource.Default)
        {
            bool selectionChanged = false;

            // Only clicks on a document marker can change the selection; every other source
            // returns false.
            if (source == SelectMistakeSource.DocMarkerSelected)
            {
                if (mistake != null)
                {
                    List<CorrectionMistake> totalMistake, mistakes;
                    CorrectionMistake checkedMistake;
                    // Supplies the strictly filtered shown list and may clamp SelectIndex first.
                    CheckSelectIndex(out totalMistake, out mistakes, out checkedMistake);
                    var range = mistake.GetFirstRange() as Range;
                    // The clicked range is matched to the first shown mistake whose
                    // PositionStart–PositionEnd span contains it: a click range 40–45 matches a
                    // mistake spanning 38–50.
                    var clickedMistake = mistakes.Where(x => range.End <= x.PositionEnd && range.Start >= x.PositionStart).FirstOrDefault();
                    if (clickedMistake != null)
                    {
                        var index = MistakeList.IndexOf(clickedMistake);
                        // Selection moves only to a different, unchecked item; setting SelectIndex
                        // highlights it through the setter.
                        if (SelectIndex != index && !clickedMistake.IsChecked)
                        {
                            SelectIndex = MistakeList.IndexOf(clickedMistake);
                            selectionChanged = true;
                        }
                    }
                }
            }
            return selectionChanged;
        }

        /// <summary>
        /// The model only decides between UNMARK and the rest; the items come from the strict
        /// filter of SelectedMistakeLevel, not of model. The bulk flag is raised only outside
        /// UNMARK, so during a replace-all the SelectIndex setter does not highlight each item
        /// while FixMistakes runs.
        /// </summary>
        private void DoCorrectAllText(CorrectionCategoryModel model)
        {
            if (model != null)
            {
                bool isAll = true;
                if (model.CategoryID == MistakeCategoryTypes.UNMARK)
                    isAll = false;
                List<CorrectionMistake> mistakes = this.GetLevelMistakes(!isAll, true);
                if (isAll)
                    isModifingAllMistake = true;
                foreach (CorrectionMistake m in mistakes)
                {
                    m.FixMistakes();
                }
                if (isAll)
                    isModifingAllMistake = false;
            }
        }

        /// <summary>
        /// 切换错误等级
        /// </summary>
        /// <param name="model"></param>

        void DoMistakeLevelSwitchCommand(CorrectionCategoryModel model)
        {
            // Command entry point; routes to the overload as a non-initial switch.
            DoMistakeLevelSwitchCommand(model, false);
        }

        void DoMistakeLevelSwitchCommand(CorrectionCategoryModel model, bool isInit = false)
        {
            // Ignored while another switch is in progress or when no level is given.
            if (!mistakeLevelModifing && model != null)
            {
                mistakeLevelModifing = true;
                SelectedMistakeLevel = model;
                if (model.CategoryID == MistakeCategoryTypes.UNMARK)
                {
                    // UNMARK lists items marked correct, so the bulk button offers the revocation
                    // text there and replace-all on other levels.
                    DealAllMistakeButtonText = Application.Current.FindResource("ProofTaskCorrectionMistakeItemsRevocationAllTitle") as string;
                }
                else
                {
                    DealAllMistakeButtonText = Application.Current.FindResource("ProofTaskCorrectionMistakeItemsReplaceAllTitle") as string;
                }
                // The flag is cleared even when RenderMistakes throws, so switching stays enabled.
                try
                {
                    RenderMistakes(GetLevelMistakes(true, false));
                }
                finally
                {
                    mistakeLevelModifing = false;
                }
            }
        }

        /// <summary>
        /// 检查错误索引
        /// </summary>
        protected override void CheckSelectIndex(out List<CorrectionMistake> totalMistake, out List<CorrectionMistake> shownMistakes, out CorrectionMistake checkedMistake)
        {
            // The base results are returned as they are unless both a level and a list exist.
            base.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
            if (SelectedMistakeLevel != null && MistakeList != null)
            {
                // Only strictly filtered items (IsShow, non-premium) count as shown;
                // checkedMistake is the first of them with IsChecked.
                shownMistakes = GetLevelMistakes(SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.UNMARK, true);
                totalMistake = MistakeList.ToList();
                checkedMistake = shownMistakes.Find(x => x.IsChecked);
                // With nothing shown the index is left unchanged.
                if (shownMistakes.Count == 0)
                {
                    return;
                }
                // An out-of-range index is moved to the nearest end of the shown list: with 5
                // mistakes shown at positions 1 and 3, -1 becomes 1 and 7 becomes 3. Each
                // assignment also highlights that item through the setter.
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
        /// 下一个错误
        /// </summary>

        public override void NextMistake(SelectMistakeSource source = SelectMistakeSource.Default)
        {
            List<CorrectionMistake> totalMistake, shownMistakes;
            CorrectionMistake checkedMistake;
            CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);

            // A checked mistake with several sub-mistakes steps through them first; selection
            // moves to another item only once its last sub-mistake is reached.
            if (checkedMistake != null && checkedMistake.MistakeList.Count > 1 && checkedMistake.SelectIndex + 1 < checkedMistake.MistakeList.Count)
            {
                checkedMistake.NextMistake();
            }
            else
            {
                // Positions are taken in the full list. The nearest shown item after SelectIndex
                // wins, else the nearest before it: shown at 1, 3, 6 with SelectIndex 3 gives 6,
                // and at 6 gives 3. For DocMarkerSelected no backward step is collected, so at 6
                // the index stays.
                List<int> okGreaterThanSelectIndex = new List<int>();
                List<int> okLessThanSelectIndex = new List<int>();
                foreach (var item in shownMistakes)
                {
                    var index = totalMistake.IndexOf(item);
                    if (index > SelectIndex)
                    {
                        okGreaterThanSelectIndex.Add(index);
                    }
                    if (source != SelectMistakeSource.DocMarkerSelected)
                    {
                        if (index < SelectIndex)
                        {
                            okLessThanSelectIndex.Add(index);
                        }
                    }
                }
                if (okGreaterThanSelectIndex.Count > 0)
                {
                    SelectIndex = okGreaterThanSelectIndex.Min();
                }
                else if (okLessThanSelectIndex.Count > 0)
                {
                    SelectIndex = okLessThanSelectIndex.Max();
                }
            }
        }

        /// <summary>
        /// 上一个错误
        /// </summary>
        public override void PrevMistake(SelectMistakeSource source = SelectMistakeSource.Default)
        {
            List<CorrectionMistake> totalMistake, shownMistakes;
            CorrectionMistake checkedMistake;
            CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
            // Mirrors the sub-mistake step of NextMistake, going back while the checked mistake's
            // inner index is above 0.
            if (checkedMistake != null && checkedMistake.MistakeList.Count > 1 && checkedMistake.SelectIndex > 0)
            {
                checkedMistake.PrevMistake();
            }
            else
            {
                // Steps to the shown item before the checked one without wrapping: if the checked
                // one is first, or none is checked so IndexOf gives -1, the result is negative and
                // nothing changes.
                var index = shownMistakes.IndexOf(checkedMistake) - 1;
                if (index >= 0)
                {
                    SelectIndex = MistakeList.IndexOf(shownMistakes[index]);
                }
            }
        }

        /// <summary>
        /// 渲染错误标记
        /// </summary>
        /// <param name="mistakes"></param>

        public override void RenderMistakes(List<CorrectionMistake> mistakes)
        {
            DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            bool findInSource = false;
            // Only the UNMARK level renders with findInSource true, and every passed item takes
            // its IsShow state from that flag through SetIsShow.
            if (SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.UNMARK)
            {
                findInSource = true;
            }
            var onlyShow = new string[] { "28" };

            foreach (var item in mistakes)
            {
                // Premium items are neither marked nor have revisions accepted, yet still get
                // SetIsShow below.
                if (!item.IsPremium)
                {
                    item.DispatchMarkMistake(SelectedMistakeLevel?.CategoryID ?? 0, onlyShow, findInSource, assembly.Host);
                    AcceptRevision(item.GetFirstRange(), assembly);
                }
                item.SetIsShow(findInSource);
            }
            // Status, message and counts are refreshed once, after all items are handled.
            setTaskPanelStatusAndMessage();
        }

        /// <summary>
        /// 设置错误卡片标题描述
        /// </summary>
        protected override void setTaskPanelStatusAndMessage()
        {
            // Only IsShow items count here. None left gives Success with a level-specific empty
            // message; any left gives Warning and leaves Message as it was.
            var totalMistake = MistakeList.ToList()
                .Where(x => x.IsShow).ToList();
            if (totalMistake.Count() == 0)
            {
                Message = SelectedMistakeLevel.CategoryID == MistakeCategoryTypes.UNMARK ? "暂无修改记录" : "暂无错误";
                Status = TaskPanelStatusEum.Success;
                offset = 0;
            }
            else
            {
                Status = TaskPanelStatusEum.Warning;
            }
            setMistakeCategoriesItemsCount();
        }
        protected override void setMistakeCategoriesItemsCount()
        {
            // Counts the whole MistakeList, shown or not and premium included: 7 items with 2
            // marked correct give 5 to the first level (ALL) and 2 to the last (UNMARK).
            int incorrectItems = 0;
            int numCorrect = 0;
            foreach (var m in MistakeList)
            {
                if (!m.IsCorrect)
                {
                    incorrectItems++;
                }
                else
                {
                    numCorrect++;
                }
            }
            MistakeLevels[0].ItemCount = incorrectItems;
            MistakeLevels[MistakeLevels.Count - 1].ItemCount = numCorrect;
        }

        /// <summary>
        /// 处理文本修改
        /// </summary>
        /// <param name="mistake"></param>

        protected override void ModifiedHandler(CorrectionMistake mistake, CorrectionMistakeModifiedEvents _event)
        {
            var assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            Range range = mistake.GetFirstRange() as Range;
            // The range end and list index are read before anything below changes; rangeEnd
            // becomes the boundary for trimming the next mistake.
            var rangeEnd = range.End;
            var index = MistakeList.IndexOf(mistake);
            var isCheck = mistake.IsChecked;
            try
            {
                switch (_event)
                {
                    case CorrectionMistakeModifiedEvents.Fixed:
                    case CorrectionMistakeModifiedEvents.ConformityApplied:
                        // After a fix, the next mistake in list order is checked for overlap. If
                        // it starts at or before rangeEnd it is unmarked and its start moved to
                        // rangeEnd, end kept: a current end of 120 and a next span 118–130 give
                        // 120–130, while a next start of 121 is left alone.
                        if ((index + 1) < MistakeList.Count)
                        {
                            var nextMistake = MistakeList[index + 1];
                            var nextRange = nextMistake.GetFirstRange() as Range;
                            if (!(nextRange.Start > rangeEnd))
                            {
                                nextMistake.UnmarkMistake(Quadalor_Common.Definitions.AddinHost.None);
                                nextRange.SetRange(rangeEnd, nextRange.End);
                                nextMistake.SetRanges(new Type[] { typeof(Range) }, new object[] { nextRange });
                            }
                        }
                        break;

                    default:
                        break;
                }
                // Whatever the event, the handled mistake is hidden, revisions in its range are
                // accepted and the panel is refreshed.
                mistake.IsShow = false;
                AcceptRevision(mistake.GetFirstRange(), assembly);
                setTaskPanelStatusAndMessage();
                var document = assembly.CurrentDocument;
                // The caret is collapsed to the end of the handled range.
                Range startRange = document.Range(range.End, range.End);
                startRange.Select();
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so one failing update does not end the
                // handler's caller.
                Log.Error(e, e.Message);
            }
        }
    }
}
