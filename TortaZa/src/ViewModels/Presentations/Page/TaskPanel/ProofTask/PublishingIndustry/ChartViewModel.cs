/*
 * Drives a task-panel view of numbering mistakes, one numbering kind at a time, chosen by the
 * radio buttons, and limited further by SelectedFilter. GetMistakes narrows the base MistakeList
 * to the checked kind and the filter. RenderMistakes hands that result to the base view, marks
 * each non-premium row in the active document, then recounts and resets the panel status. The
 * filter and radio commands both re-run that query and render; the batch command ignores or
 * restores the checked rows. Prev/Next navigation first clamps SelectIndex through
 * CheckSelectIndex, then steps among shown rows.
 */
using System;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Events;
using Quadalor_Common.Interfaces.Corrections;
using System.Linq;
using System.Collections.Generic;
using TortaZa.Model.HostApplications;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask.PublishingIndustry
{
    class ChartViewModel : ProofTaskSubOption
    {
        /// <summary>
        /// One entry per numbering kind; the first entry with IsCheck true decides CurType, and its
        /// Content must match a case in the switches of GetMistakes and RenderMistakes.
        /// </summary>
        public class RadioButton
        {
            public string Content { set; get; }
            public bool IsCheck { set; get; }
        }

        private int[] selectIndexes = null;
        /// <summary>
        /// Rewritten from the radio buttons by every GetMistakes and RenderMistakes call, so it
        /// always reflects the last query, not a separate user choice.
        /// </summary>
        private string curType = null;
        public int[] SelectIndexes
        {
            set
            {
                selectIndexes = value;
                NotifyPropertyChanged("SelectIndexes");
            }
            get
            {
                return selectIndexes;
            }
        }
        public string CurType
        {
            set
            {
                curType = value;
                NotifyPropertyChanged("CurType");
            }
            get
            {
                return curType;
            }
        }
        /// <summary>
        /// Backing values for the counts that RenderMistakes recomputes after each render.
        /// </summary>
        private int totalCount = 0;
        private int wrongCount = 0;
        public int TotalCount
        {
            set
            {
                totalCount = value;
                NotifyPropertyChanged("TotalCount");
            }
            get
            {
                return totalCount;
            }
        }

        public int WrongCount
        {
            set
            {
                wrongCount = value;
                NotifyPropertyChanged("WrongCount");
            }
            get
            {
                return wrongCount;
            }
        }
        public override int SelectIndex
        {
            get
            {
                return base.SelectIndex;
            }

            set
            {
                base.SelectIndex = value;
                // The mistake is only selected when the new index is inside MistakeList and no
                // bulk change is running (isModifingAllMistake), so clamping or batch edits do not
                // fire a selection per row.
                if (MistakeList?.Count > 0 && base.SelectIndex >= 0 && base.SelectIndex < MistakeList.Count && !isModifingAllMistake)
                {
                    var mistake = MistakeList[base.SelectIndex];
                    mistake.SelectMistake();
                }
            }
        }

        /// <summary>
        /// Starts at Wrong, which matches the initial ignore-style button text below.
        /// </summary>
        private MistakeFiltersChart selectedFilter = MistakeFiltersChart.Wrong;
        public MistakeFiltersChart SelectedFilter
        {
            get => selectedFilter;
            set
            {
                // Notifies only on a real change, so re-assigning the same filter raises no
                // PropertyChanged.
                if (value != selectedFilter)
                {
                    selectedFilter = value;
                    NotifyPropertyChanged("SelectedFilter");
                }
            }
        }
        /// <summary>
        /// Swapped by DoMistakeFilt: this text for Wrong and Manual, the second text for Ignored,
        /// matching what DoBatchOperate will do.
        /// </summary>
        private string ignorButtonText = "批量忽略";
        public string IgnoreButtonText
        {
            get => ignorButtonText;
            set
            {
                ignorButtonText = value;
                NotifyPropertyChanged("IgnoreButtonText");
            }
        }

        public List<RadioButton> RadioButtons { set; get; }

        private CommandBase radioCheckCommand = new CommandBase();
        private CommandBase mistakeFiltCommand = new CommandBase();
        private CommandBase batchOperateCommand = new CommandBase();
        public CommandBase RadioCheckCommand
        {
            get { return radioCheckCommand; }
            set
            {
                radioCheckCommand = value;
            }
        }
        public CommandBase MistakeFiltCommand
        {
            get => mistakeFiltCommand;
            set
            {
                mistakeFiltCommand = value;
            }
        }

        public CommandBase BatchOperateCommand
        {
            get => batchOperateCommand;
            set
            {
                batchOperateCommand = value;
            }
        }
        protected void SetControl()
        {
            // Name must resolve through Type.GetType, and the created instance must be a
            // FrameworkElement, or the cast on the next lines throws.
            Type type = Type.GetType(Name);
            Object instance = type.Assembly.CreateInstance(type.FullName);
            FrameworkElement control = (FrameworkElement)instance;
            this.Control = control;
        }
        /// <summary>
        /// Order matters: Name must be set before SetControl loads the view type, and Control must
        /// exist before DataContext is assigned.
        /// </summary>
        public ChartViewModel() : base()
        {
            this.Name = base.GetViewFullName(this.GetType());
            SetControl();
            this.Title = "序号";
            this.Control.DataContext = this;
            MistakeFiltCommand.CommandAction = new Action(DoMistakeFilt);
            BatchOperateCommand.CommandAction = new Action(DoBatchOperate);

            // Switching the numbering kind runs the same refresh as changing the filter, so both
            // re-query and re-render.
            RadioCheckCommand.CommandAction = new Action(DoMistakeFilt);
            RadioButtons = new List<RadioButton>()
            {
                new RadioButton()
                {
                    Content = "图序",
                    IsCheck = true
                },
                new RadioButton()
                {
                    Content = "表序",
                    IsCheck = false
                },
                new RadioButton()
                {
                    Content = "公式序",
                    IsCheck = false
                },
            };
        }

        private void DoMistakeFilt()
        {
            // Uses the unchecked form of the filter, so the render covers every row of the current
            // kind that passes it, not only checked rows.
            List<CorrectionMistake> mistakes = GetMistakes();
            RenderMistakes(mistakes);
            switch (SelectedFilter)
            {
                case MistakeFiltersChart.Wrong:
                case MistakeFiltersChart.Manual:
                    IgnoreButtonText = "批量忽略";
                    break;
                case MistakeFiltersChart.Ignored:
                    IgnoreButtonText = "批量撤销";
                    break;
                default:
                    break;
            }
            // Clears every check after a refresh, so a later batch operation starts from an empty
            // selection.
            MistakeList.ToList().ForEach(x => x.IsChecked = false);
        }

        private void DoBatchOperate()
        {
            // Only checked, shown rows of the current kind are acted on; the render is not
            // repeated here.
            List<CorrectionMistake> mistakes = GetMistakes(true);

            foreach (var mistake in mistakes)
            {
                switch (SelectedFilter)
                {
                    case MistakeFiltersChart.Wrong:
                    case MistakeFiltersChart.Manual:
                        mistake.IgnoreMistakes();
                        break;
                    case MistakeFiltersChart.Ignored:
                        mistake.FixMistakes();
                        break;
                    default:
                        // Filters other than Wrong, Manual and Ignored leave the row untouched.
                        continue;

                }
            }
        }

        /// <summary>
        /// This gives the rows of the current numbering type that pass the filter predicate. With
        /// isChecked true, every predicate also requires IsChecked and IsShow.
        /// </summary>
        private List<CorrectionMistake> GetMistakes(bool isChecked = false)
        {
            List<CorrectionMistake> list = MistakeList.ToList();
            // Fallback for filters other than Wrong, Ignored and Manual; its checked form stays
            // IsShow alone, without IsChecked.
            Func<CorrectionMistake, bool> showByFilter = x => x.IsShow;
            if (SelectedFilter == MistakeFiltersChart.Wrong)
            {
                // The unchecked form keeps any shown row as well: a row with IsCorrect false and
                // IsShow false passes, and so does one with IsCorrect true and IsShow true.
                showByFilter = x => !x.IsCorrect || x.IsShow;
                if (isChecked)
                {
                    showByFilter = x => !x.IsCorrect && x.IsShow && x.IsChecked;
                }
            }
            if (SelectedFilter == MistakeFiltersChart.Ignored)
            {
                showByFilter = x => x.IsCorrect || x.IsShow;
                if (isChecked)
                {
                    showByFilter = x => x.IsCorrect && x.IsShow && x.IsChecked;
                }
            }
            else if (SelectedFilter == MistakeFiltersChart.Manual)
            {
                // && binds tighter than ||, so this reads (not correct and a non-empty Type.desc)
                // or shown.
                showByFilter = x => !x.IsCorrect && !string.IsNullOrEmpty(x.Type.desc) || x.IsShow;
                if (isChecked)
                {
                    showByFilter = x => !x.IsCorrect && !string.IsNullOrEmpty(x.Type.desc) && x.IsShow && x.IsChecked;
                }
            }
            // Takes the first checked radio entry; its Content picks the ability id below.
            this.CurType = this.RadioButtons.Where(i => i.IsCheck).Select(i => i.Content).FirstOrDefault();
            string chartKind = this.CurType.Split('序')[0];
            // Stays 0 when CurType matches none of the three cases, so only rows whose Type.id is
            // 0 would pass the kind test.
            MistakeTypeAbilities correctAbilities = 0;
            switch (CurType)
            {
                case "图序":
                    correctAbilities = MistakeTypeAbilities.ChartMistakeFigure;
                    break;
                case "表序":
                    correctAbilities = MistakeTypeAbilities.ChartMistakeTable;
                    break;
                case "公式序":
                    correctAbilities = MistakeTypeAbilities.ChartMistakeFormula;
                    break;
                default:
                    break;
            }
            List<CorrectionMistake> types = list.Where(i => i.Type.id == correctAbilities).ToList();
            List<CorrectionMistake> otherShow = list.Where(showByFilter).ToList();

            // Intersect keeps the order of types, drops duplicates, and compares rows by their
            // default equality.
            return types.Intersect(otherShow).ToList();
        }
        public override void RenderMistakes(List<CorrectionMistake> mistakes)
        {
            base.RenderMistakes(mistakes);
            var documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            this.CurType = this.RadioButtons.Where(i => i.IsCheck).Select(i => i.Content).FirstOrDefault();
            string chartKind = this.CurType.Split('序')[0];
            MistakeTypeAbilities correctAbilities = 0;
            switch (this.CurType)
            {
                case "图序":
                    correctAbilities = MistakeTypeAbilities.ChartMistakeFigure;
                    break;
                case "表序":
                    correctAbilities = MistakeTypeAbilities.ChartMistakeTable;
                    break;
                case "公式序":
                    correctAbilities = MistakeTypeAbilities.ChartMistakeFormula;
                    break;
                default:
                    break;
            }

            // The enum name of the current kind, passed to every row as its mark type.
            string rawtype = correctAbilities.ToString();
            List<int> SelectIndexes = new List<int>();
            // Maps the filter to the mark state: Ignored gives true, Wrong gives false, Manual and
            // any other filter give null.
            bool? value = false;
            if (this.SelectedFilter == MistakeFiltersChart.Ignored)
            {
                value = true;
            }
            else if (this.SelectedFilter == MistakeFiltersChart.Wrong)
            { value = false; }
            else
            {
                value = null;
            }
            foreach (var mistake in mistakes)
            {
                // Premium rows are still counted below but get no mark in the document.
                if (mistake.IsPremium) continue;

                mistake.DispatchMarkMistake(MistakeCategoryTypes.Chart, new string[] { rawtype }, value, documentAssembly.Host);
            }
            // Distinct stops a row listed twice from being counted twice; only shown rows count.
            TotalCount = mistakes.Distinct().Where(i => i.IsShow == true).Count();
            // WrongCount is the subset of TotalCount whose Type.desc is not blank, e.g. five shown
            // rows with two blank descriptions give 5 and 3.
            WrongCount = mistakes.Distinct().Where(i => i.IsShow == true && !string.IsNullOrWhiteSpace(i.Type.desc)).Count();
            this.setTaskPanelStatusAndMessage();
        }

        protected override void CheckSelectIndex(out List<CorrectionMistake> totalMistake, out List<CorrectionMistake> shownMistakes, out CorrectionMistake checkedMistake)
        {
            // The base results are replaced whenever MistakeList is non-null.
            base.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);

            if (MistakeList != null)
            {
                shownMistakes = MistakeList.ToList().Where(x => x.IsShow).ToList();
                totalMistake = MistakeList.ToList();
                // Taken before any clamping, so an out-of-range index yields null here even though
                // SelectIndex is corrected below.
                checkedMistake = SelectIndex >= 0 && SelectIndex < totalMistake.Count ? totalMistake[SelectIndex] : null;
                // With nothing shown the index is left as it is.
                if (shownMistakes.Count == 0) return;
                if (SelectIndex < 0)
                {
                    // Assigning SelectIndex goes through the overridden setter, so clamping also
                    // selects that row.
                    SelectIndex = totalMistake.IndexOf(shownMistakes.First());
                }
                else if (!(SelectIndex < totalMistake.Count))
                {
                    SelectIndex = totalMistake.IndexOf(shownMistakes.Last());
                }
            }
        }
        public override void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides industry = CorrectionTaskPanelSubdivides.Undefined, int depth = 0)
        {
            base.Initialize(mistakes, isSaved, industry, depth);
            // 将获取到的错误进行覆盖渲染。
            var mList = this.GetMistakes();
            this.RenderMistakes(mList);
        }

        public override void PrevMistake(SelectMistakeSource source = SelectMistakeSource.Undefined)
        {
            base.PrevMistake(source);

            CheckSelectIndex(out List<CorrectionMistake> totalMistake, out List<CorrectionMistake> shownMistakes, out CorrectionMistake checkedMistake);

            List<int> laterIndexes = new List<int>();
            List<int> earlierIndexes = new List<int>();

            foreach (var cm in shownMistakes)
            {
                var index = totalMistake.IndexOf(cm);
                if (index > SelectIndex)
                {
                    laterIndexes.Add(index);
                }

                // With SettingIndexByObject no earlier indexes are gathered, so PrevMistake then
                // leaves the index where CheckSelectIndex put it.
                if (source != SelectMistakeSource.SettingIndexByObject)
                {
                    if (index < SelectIndex)
                    {
                        earlierIndexes.Add(index);
                    }
                }
            }

            // Moves to the nearest shown row before the current one, e.g. shown rows at 1, 4 and 7
            // with SelectIndex 4 go to 1; at the first shown row it stays put.
            if (earlierIndexes.Count > 0)
            {
                SelectIndex = earlierIndexes.Max();
            }
        }

        public override void NextMistake(SelectMistakeSource source = SelectMistakeSource.Undefined)
        {
            base.NextMistake(source);

            CheckSelectIndex(out List<CorrectionMistake> totalMistake, out List<CorrectionMistake> shownMistakes, out CorrectionMistake checkedMistake);

            List<int> laterIndexes = new List<int>();
            List<int> earlierIndexes = new List<int>();

            foreach (var cm in shownMistakes)
            {
                var index = totalMistake.IndexOf(cm);
                if (index > SelectIndex)
                {
                    laterIndexes.Add(index);
                }
                if (source != SelectMistakeSource.SettingIndexByObject)
                {
                    if (index < SelectIndex)
                    {
                        earlierIndexes.Add(index);
                    }
                }
            }

            // Moves to the nearest shown row after the current one regardless of source, e.g. rows
            // 1, 4, 7 at index 4 go to 7; at the last shown row it stays put.
            if (laterIndexes.Count > 0)
            {
                SelectIndex = laterIndexes.Min();
            }
        }
        protected override void setTaskPanelStatusAndMessage()
        {
            base.setTaskPanelStatusAndMessage();
            // A non-empty list is judged only by whether any row is shown: none gives Prepared
            // with the no-errors-at-this-level text, otherwise NormalMistakes with an empty
            // message.
            if (this.MistakeList.Any())
            {
                if (this.MistakeList.Count(x => x.IsShow) == 0)
                {
                    Status = TaskPanelStatusEum.Prepared;
                    Message = "所选错误级别暂无错误";
                }
                else
                {
                    Status = TaskPanelStatusEum.NormalMistakes;
                    Message = string.Empty;
                }
            }
            else
            {
                var assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
                // With an empty list, the message depends on whether the document's
                // comma-separated Ability contains "3902"; a null assembly makes the test false,
                // so the unselected-type text is used.
                if (assembly?.Ability.Split(',').Contains("3902") == true)
                {
                    Status = TaskPanelStatusEum.Prepared;
                    Message = "暂无错误";
                }
                else
                {
                    Status = TaskPanelStatusEum.Prepared;
                    Message = "暂未勾选当前错误类型";
                }
            }
        }
        /// <summary>
        /// Checks and modifications are passed to the base handlers with no extra chart handling.
        /// </summary>
        protected override void CheckedHandler(CorrectionMistake mistake, CorrectionMistakeCheckedEvents _event)
        {
            base.CheckedHandler(mistake, _event);
        }

        protected override void ModifiedHandler(CorrectionMistake mistake, CorrectionMistakeModifiedEvents _event)
        {
            base.ModifiedHandler(mistake, _event);
        }
    }
}
