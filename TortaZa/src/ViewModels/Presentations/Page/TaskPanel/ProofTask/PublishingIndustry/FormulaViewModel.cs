/*
 * Runs the formula page of the publishing-industry proof task panel. The constructor builds the
 * page's WPF view by reflection, binds the view model to it and wires a filter command and a batch
 * command. After the base Initialize fills MistakeList, the model sets the status, the message and
 * the total and wrong counts. RenderMistakes marks each non-premium mistake in the host document
 * as a formula industry mistake. SelectedFilter decides which mistakes the batch command ignores
 * or fixes, which ones CheckSelectIndex treats as shown, and the batch button's text.
 * ClearMistakes disposes the formula objects before the base class clears the list.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Models.Corrections;
using System.Linq;
using System.Collections.ObjectModel;
using Quadalor_Common.Definitions;
using Quadalor_Common.Util;
using IxtaTor.Models.Mistakes;
using TortaZa.Model.Corrections;
using TortaZa.Model.HostApplications;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask.PublishingIndustry
{
    public class FormulaViewModel : ProofTaskSubOption
    {
        /// <summary>
        /// Explanation text of a mistake whose formula was recognized normally. Initialize counts
        /// every mistake whose Explanation differs from it as wrong.
        /// </summary>
        private string normalFormula = "公式正常识别";
        private int totalCount;
        public int TotalCount
        {
            get
            {
                return totalCount;
            }
            set
            {
                totalCount = value;
                NotifyPropertyChanged("TotalCount");
            }
        }

        private int wrongCount;
        public int WrongCount
        {
            get
            {
                return wrongCount;
            }
            set
            {
                wrongCount = value;
                NotifyPropertyChanged("WrongCount");
            }
        }

        private ObservableCollection<int> selectIndexes = new ObservableCollection<int>();
        public ObservableCollection<int> SelectIndexes
        {
            get { return selectIndexes; }
            set
            {
                selectIndexes = value;
                NotifyPropertyChanged("SelectIndexes");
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
                // The host selection is skipped while isModifingAllMistake is set, and also when
                // the index falls outside the list, so out-of-range values only update the base
                // index. For example, with 3 mistakes, setting 3 stores 3 and selects nothing.
                if (MistakeList?.Count > 0 && base.SelectIndex >= 0 && base.SelectIndex < MistakeList.Count && !isModifingAllMistake)
                {
                    CorrectionMistake mistake = MistakeList[base.SelectIndex];
                    mistake.SelectMistake();
                }
            }
        }

        /// <summary>
        /// Starts on INCORRECT, which matches the initial ignore text of the batch button.
        /// Assigning the current value again raises no change notification.
        /// </summary>
        private MistakeFiltersFormula selectedFilter = MistakeFiltersFormula.INCORRECT;
        /// <summary>
        /// 标识当前是未修改或者已修改筛选状态
        /// </summary>
        public MistakeFiltersFormula SelectedFilter
        {
            get { return selectedFilter; }
            set
            {
                if (value != selectedFilter)
                {
                    selectedFilter = value;
                    NotifyPropertyChanged("SelectedFilter");
                }
            }
        }


        private string ignorButtonText = "批量忽略";
        /// <summary>
        /// 具体过滤项批量操作描述
        /// </summary>
        public string IgnoreButtonText
        {
            get { return ignorButtonText; }
            set
            {
                ignorButtonText = value;
                NotifyPropertyChanged("IgnoreButtonText");
            }
        }

        private CommandBase<MistakeFiltersFormula> mistakeFiltCommand = new CommandBase<MistakeFiltersFormula>();
        public CommandBase<MistakeFiltersFormula> MistakeFiltCommand
        {
            get { return mistakeFiltCommand; }
            set { mistakeFiltCommand = value; }
        }
        private CommandBase batchOperateCommand = new CommandBase();
        public CommandBase BatchOperateCommand
        {
            get { return batchOperateCommand; }
            set { batchOperateCommand = value; }
        }

        /// <summary>
        /// Resolves Name as a type name and creates that type from its own assembly through its
        /// parameterless constructor, then casts the result to FrameworkElement. Name must hold a
        /// resolvable full type name first, because Type.GetType returns null for an unknown name.
        /// </summary>
        protected void SetControl()
        {
            Type type = Type.GetType(Name);
            object instance = type.Assembly.CreateInstance(type.FullName);
            FrameworkElement control = (FrameworkElement)instance;
            this.Control = control;
        }

        public FormulaViewModel()
        {
            // Name has to be set before SetControl, which reads it, and DataContext can only be
            // assigned once Control exists.
            Name = GetViewFullName(GetType());
            SetControl();
            Title = "公式";
            Control.DataContext = this;

            MistakeFiltCommand.CommandAction = DoMistakeFilt;
            BatchOperateCommand.CommandAction = DoBatchOperate;
        }


        /// <summary>
        /// Re-renders all mistakes under the current SelectedFilter, switches the button text
        /// between batch ignore and batch undo, and unchecks every mistake, so the next batch
        /// starts with nothing checked.
        /// </summary>
        private void DoMistakeFilt(MistakeFiltersFormula filter)
        {
            RenderMistakes(MistakeList.ToList());
            IgnoreButtonText = (SelectedFilter == MistakeFiltersFormula.INCORRECT ? "批量忽略" : "批量撤销");
            MistakeList.ToList().ForEach(x => x.IsChecked = false);
        }

        /// <summary>
        /// Under INCORRECT each picked mistake is ignored, and under CORRECT each is fixed.
        /// GetMistakes runs with noneEqualAll false, so only checked mistakes are picked, and
        /// nothing happens when none are checked.
        /// </summary>
        private void DoBatchOperate()
        {
            var mistakes = GetMistakes();
            foreach (var m in mistakes)
            {
                if (SelectedFilter == MistakeFiltersFormula.INCORRECT)
                {
                    m.IgnoreMistakes();
                }
                else
                {
                    m.FixMistakes();
                }
            }
        }

        #region 过滤
        /// <summary>
        /// The starting IsShow predicate is always replaced. CORRECT picks checked mistakes with
        /// IsCorrect set, and any other filter picks checked ones without it. When noneEqualAll is
        /// true and nothing on that side is checked, every mistake on that side is returned.
        /// Example: 5 mistakes, 2 correct, none checked, filter CORRECT. This returns those 2 when
        /// noneEqualAll is true, and an empty list when it is false.
        /// </summary>
        private List<CorrectionMistake> GetMistakes(bool noneEqualAll = false)
        {
            var mistakes = MistakeList.ToList();
            Func<CorrectionMistake, bool> predicate = x => x.IsShow;
            if (SelectedFilter == MistakeFiltersFormula.CORRECT)
            {
                predicate = x => x.IsCorrect && x.IsChecked;
                if (noneEqualAll && mistakes.Count(predicate) == 0)
                {
                    predicate = x => x.IsCorrect;
                }
            }
            else
            {
                predicate = x => !x.IsCorrect && x.IsChecked;
                if (noneEqualAll && mistakes.Count(predicate) == 0)
                {
                    predicate = x => !x.IsCorrect;
                }
            }
            return mistakes.Where(predicate).ToList();
        }

        public override void RenderMistakes(List<CorrectionMistake> mistakes)
        {
            base.RenderMistakes(mistakes);

            var documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            List<int> indexes = new List<int>();
            // Each mark is sent as selected only under the CORRECT filter; under INCORRECT it is
            // sent as not selected.
            bool? isSelected = false;

            if (SelectedFilter == MistakeFiltersFormula.CORRECT)
            {
                isSelected = true;
            }
            foreach (var mistake in mistakes)
            {
                // Premium mistakes are never marked in the host.
                if (mistake.IsPremium == true) continue;
                mistake.DispatchMarkMistake(MistakeCategoryTypes.INDUSTRY, new string[] { MistakeTypeAbilities.FORMULA.EnumToIntString() }, isSelected, documentAssembly.Host);
            }
            setTaskPanelStatusAndMessage();
        }

        protected override void setTaskPanelStatusAndMessage()
        {
            base.setTaskPanelStatusAndMessage();
        }

        /// <summary>
        /// Replaces the base outputs whenever MistakeList exists. Shown mistakes are those whose
        /// IsCorrect equals whether the filter is CORRECT, the total is the whole list, and the
        /// checked mistake is the first shown one that is checked, or null if none is.
        /// </summary>
        protected override void CheckSelectIndex(out List<CorrectionMistake> totalMistake, out List<CorrectionMistake> shownMistakes, out CorrectionMistake checkedMistake)
        {
            base.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
            if (MistakeList != null)
            {
                shownMistakes = MistakeList.ToList().Where(x => x.IsCorrect == (SelectedFilter == MistakeFiltersFormula.CORRECT)).ToList();
                totalMistake = MistakeList.ToList();
                checkedMistake = shownMistakes.Find(x => x.IsChecked);
                if (shownMistakes.Count == 0) return;
            }
        }
        #endregion

        public override void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides industry = CorrectionTaskPanelSubdivides.NONE, int depth = 0)
        {
            base.Initialize(mistakes, isSaved, industry, depth);
            // The Ability string is split on commas and searched for the FORMULA ability's integer
            // value. If it is found, the message says no valid formula was detected; if not, it
            // says this error type was not selected. Both cases zero the counts.
            if (!MistakeList.Any())
            {
                DocumentAssembly documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
                if (documentAssembly != null && documentAssembly.Ability.Split(',').Contains(((int)MistakeTypeAbilities.FORMULA).ToString()))
                {
                    Message = "暂未检出有效公式";
                }
                else
                {
                    Message = "暂未勾选当前错误类型";
                }
                Status = TaskPanelStatusEum.NO_MESSAGE;
                WrongCount = 0;
                TotalCount = 0;
            }
            else
            {
                TotalCount = MistakeList.Count;
                // Example: 10 mistakes, 7 of them with the normal-recognition explanation, give
                // TotalCount 10 and WrongCount 3.
                WrongCount = MistakeList.Where(x => x.Explanation != normalFormula).Count();
                Status = TaskPanelStatusEum.NORMAL;
            }
        }

        protected override void CheckedHandler(CorrectionMistake mistake, Quadalor_Common.Models.Events.CorrectionMistakeCheckedEvents _event)
        {
            base.CheckedHandler(mistake, _event);
        }

        protected override void ModifiedHandler(CorrectionMistake mistake, Quadalor_Common.Models.Events.CorrectionMistakeModifiedEvents _event)
        {
            base.ModifiedHandler(mistake, _event);
            // The base handler runs first, and an UNCORRECT modification then drops the mistake
            // from this page's list.
            if (_event == Quadalor_Common.Models.Events.CorrectionMistakeModifiedEvents.UNCORRECT)
            {
                MistakeList.Remove(mistake);
            }
        }

        public override void PrevMistake(Quadalor_Common.Interfaces.Corrections.SelectMistakeSource source = Quadalor_Common.Interfaces.Corrections.SelectMistakeSource.TASKPANEL)
        {
            base.PrevMistake(source);
            // Steps through the overriding setter, which selects the new mistake in the host only
            // when the index is in range.
            --SelectIndex;
        }

        public override void NextMistake(Quadalor_Common.Interfaces.Corrections.SelectMistakeSource source = Quadalor_Common.Interfaces.Corrections.SelectMistakeSource.TASKPANEL)
        {
            base.NextMistake(source);
            ++SelectIndex;
        }

        public override void ClearMistakes()
        {
            // Each item is cast to WordFormulaCorrectionMistake, so every item in MistakeList must
            // be of that type. Both formula objects are disposed before the status returns to
            // INITIALIZATION and the base clears the list.
            foreach (WordFormulaCorrectionMistake mistake in MistakeList)
            {
                mistake.OriginalFormula?.Dispose();
                mistake.CorrectedFormula?.Dispose();
            }
            Status = TaskPanelStatusEum.INITIALIZATION;
            base.ClearMistakes();
        }
    }
}
