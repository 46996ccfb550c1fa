/*
 * Task-panel sub-option for note (annotation) mistakes. GetMistakes filters the inherited
 * MistakeList by SelectedFilter, and can narrow the result to checked items. RenderMistakes
 * updates the counts and the panel status. PrevMistake and NextMistake first clamp SelectIndex
 * through CheckSelectIndex, then move it to the nearest shown mistake. Setting SelectIndex selects
 * that mistake in the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quadalor_Common.Common;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Definitions;
using Quadalor_Common.Definitions.Corrections;
using IxtaTor.Views.Presentations.Windows;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask.PublishingIndustry
{
    public class NoteViewModel : ProofTaskSubOption
    {
        /// <summary>
        /// Number of distinct shown mistakes; RenderMistakes sets it from the list it is given.
        /// </summary>
        private int totalCount = 0;
        /// <summary>
        /// Number of distinct shown mistakes that also have a non-blank Type.desc.
        /// </summary>
        private int wrongCount = 0;

        public int TotalCount {
            get { return this.totalCount; }
            set { this.totalCount = value; this.NotifyPropertyChanged(); }
        }

        public int WrongCount {
            get { return this.wrongCount; }
            set { this.wrongCount = value; this.NotifyPropertyChanged(); }
        }

        public override int SelectIndex {
            get => base.SelectIndex;
            set
            {
                base.SelectIndex = value;
                // A mistake is selected only when the list is non-empty, the index is in range and
                // no bulk change is in progress. For example, index -1, or an index equal to
                // Count, stores the value but leaves the document selection alone.
                if (MistakeList?.Count > 0 && (base.SelectIndex >= 0 && base.SelectIndex < MistakeList.Count) && !this.isModifingAllMistake)
                {
                    var mistake = MistakeList[base.SelectIndex];
                    mistake.SelectMistake(null, SelectMistakeSource.Word);
                }
            }
        }

        private MistakeFiltersChart selectedFilter = MistakeFiltersChart.Show;
        public MistakeFiltersChart SelectedFilter
        {
            get
            {
                return this.selectedFilter;
            }
            set
            {
                if (value != this.selectedFilter)
                {
                    this.selectedFilter = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        private CommandBase mistakeFiltCommand=new CommandBase();
        public CommandBase MistakeFiltCommand
        {
            get
            {
                return mistakeFiltCommand;
            }
            set
            {
                mistakeFiltCommand = value;
            }
        }


        private CommandBase batchOperateCommand = new CommandBase();
        public CommandBase BatchOperateCommand
        {
            get
            {
                return this.batchOperateCommand;
            }
            set
            {
                this.batchOperateCommand = value;
            }
        }

        /// <summary>
        /// The default text matches the default Show filter; DoMistakeFilt changes it when the
        /// filter changes.
        /// </summary>
        private string ignorButtonText = "批量忽略";
        public string IgnoreButtonText
        {
            get
            {
                return this.ignorButtonText;
            }
            set
            {
                this.ignorButtonText = value;
                this.NotifyPropertyChanged();
            }
        }


        protected void SetControl()
        {
            // Name must be a type name that Type.GetType can resolve. If it returns null, the next
            // line throws.
            Type type = System.Type.GetType(Name);
            // The view type needs a public parameterless constructor and must be a
            // FrameworkElement, or the cast fails.
            object instance = type.Assembly.CreateInstance(type.FullName);
            var control = (System.Windows.FrameworkElement)instance;
            this.Control = control;
        }

        public NoteViewModel()
        {
            
            // The order matters: Name is needed by SetControl, and Control must exist before
            // DataContext is set on it.
            this.Name = GetViewFullName(this.GetType());
            SetControl();
            this.Title = "注释";
            this.Control.DataContext = this;
            MistakeFiltCommand.CommandAction = new Action(DoMistakeFilt);
            BatchOperateCommand.CommandAction = new Action(DoBatchOperate);
        }

        /// <summary>
        /// The outputs are rebuilt from a fresh copy of MistakeList, and checkedMistake is the item
        /// at SelectIndex or null. If no mistake is shown, the index is left unchanged. Example
        /// with 5 items shown at 1 and 3: index -1 becomes 1, and index 5 becomes 3. An in-range
        /// index that points at a hidden item is kept.
        /// </summary>
        protected override void CheckSelectIndex(out List<CorrectionMistake> totalMistake, out List<CorrectionMistake> shownMistakes, out CorrectionMistake checkedMistake)
        {
            base.CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);
            if (this.MistakeList != null)
            {
              
                shownMistakes = this.MistakeList.ToList().Where(x=>x.IsShow).ToList();
                totalMistake = this.MistakeList.ToList();
                checkedMistake = this.SelectIndex >= 0 && this.SelectIndex < totalMistake.Count ? totalMistake[this.SelectIndex] : null;

                if (shownMistakes.Count == 0)
                {
                    return;
                }
                if (this.SelectIndex < 0)
                {
                    this.SelectIndex = totalMistake.IndexOf(shownMistakes.First()); //设置成显示队列的第一个
                }
                else if (this.SelectIndex >= totalMistake.Count)
                {
                    this.SelectIndex = totalMistake.IndexOf(shownMistakes.Last()); //设置成显示队列的最后一个
                }
            }
        }


        public override void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides industry = CorrectionTaskPanelSubdivides.None, int depth = 0)
        {
            base.Initialize(mistakes, isSaved, industry, depth);
            // Counts and status are computed only after the base has set up MistakeList.
            this.RenderMistakes(GetMistakes());
        }

        /// <summary>
        /// Recounts for the new filter and sets the batch-button text. Show and ShowProof use batch
        /// ignore, Ignored uses batch undo, and any other filter keeps the current text.
        /// </summary>
        private void DoMistakeFilt()
        {
            this.RenderMistakes(GetMistakes());
            switch (this.SelectedFilter)
            {
                case MistakeFiltersChart.Show:
                case MistakeFiltersChart.ShowProof:
                    this.IgnoreButtonText = "批量忽略";
                    break;
                case MistakeFiltersChart.Ignored:
                    this.IgnoreButtonText = "批量撤销";
                    break;
                default:
                    break;
            }
            this.MistakeList.ToList().ForEach(x => x.IsChecked = false); //切换筛选方式时取消所有错误选中状态
        }

        private void DoBatchOperate()
        {
            // GetMistakes returns a new list, so ignoring or restoring items inside the loop does
            // not change the sequence being looped over.
            List<CorrectionMistake> mistakeList = this.GetMistakes(true);
            foreach (var mi in mistakeList)
            {
                switch (this.SelectedFilter)
                {
                    case MistakeFiltersChart.Show:
                    case MistakeFiltersChart.ShowProof:
                        mi.IgnoreMistakes();
                        break;
                    case MistakeFiltersChart.Ignored:
                        mi.FixMistakes();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The starting filter keeps shown items and is used for any other filter value. Without
        /// isChecked each filter uses OR; for example, under Show a hidden mistake that is not
        /// correct is still kept. With isChecked the conditions are joined by AND and the item must
        /// also be checked. ShowProof also requires a non-empty Type.desc.
        /// </summary>
        private List<CorrectionMistake> GetMistakes(bool isChecked = false)
        { //全部错误
            List<CorrectionMistake> corrections = this.MistakeList.ToList();
            Func<CorrectionMistake, bool> Where = x => x.IsShow;
            if (this.SelectedFilter == MistakeFiltersChart.Show)
            {
                Where = x => (!x.IsCorrect || x.IsShow);
                if (isChecked)
                {
                    Where = x => (!x.IsCorrect && x.IsShow && x.IsChecked);
                }
            } if (this.SelectedFilter == MistakeFiltersChart.Ignored)
            { //忽略队列
                Where = x => (x.IsCorrect || x.IsShow);
                if (isChecked)
                {
                    Where = x => (x.IsCorrect && x.IsShow && x.IsChecked);
                }
            }
            else if (this.SelectedFilter == MistakeFiltersChart.ShowProof)
            { //已校对队列
                Where = x =>
                    (!x.IsCorrect && !String.IsNullOrEmpty(x.Type.desc)) || x.IsShow;
                if (isChecked)
                {
                    Where = x => !x.IsCorrect && !String.IsNullOrEmpty(x.Type.desc) && x.IsShow && x.IsChecked;
                }
            }
            List<CorrectionMistake> list = corrections.Where(Where).ToList();
            // Distinct uses CorrectionMistake's own equality, so equal entries appear only once.
            return list.Distinct().ToList();
        }

        /// <summary>
        /// The base runs first, then the index is clamped. The code moves to the highest shown
        /// index below the current one. From TaskPanel no earlier indices are collected, so it only
        /// steps back by one. Example with shown items at 1, 3 and 6 and index 5: from Word it
        /// moves to 3, and from TaskPanel it moves to 4.
        /// </summary>
        public override void PrevMistake(SelectMistakeSource source = SelectMistakeSource.Word)
        {
            base.PrevMistake(source);
            this.CheckSelectIndex(out List<CorrectionMistake> total, out List<CorrectionMistake> filtered, out CorrectionMistake current);
            List<int> listAfter = new List<int>();
            List<int> listBefore = new List<int>();
            foreach (var v in filtered)
            {
                // IndexOf finds the first equal entry, so positions are taken from the full list,
                // not the filtered one.
                int index = total.IndexOf(v);
                if (index > this.SelectIndex)
                {
                    listAfter.Add(index);
                }
                if (source != SelectMistakeSource.TaskPanel)
                {
                    if (index < this.SelectIndex)
                    {
                        listBefore.Add(index);
                    }
                }
            }
            if (listBefore.Count > 0)
            {
                this.SelectIndex = listBefore.Max();
            }
            else
            {
                this.SelectIndex--;
            }
        }

        /// <summary>
        /// Moves to the lowest shown index above the current one, whatever the source. If there is
        /// none it adds one. Example with shown items at 1, 3 and 6: index 3 moves to 6, and index
        /// 6 moves to 7, which is out of range, so the SelectIndex setter selects nothing.
        /// </summary>
        public override void NextMistake(SelectMistakeSource source = SelectMistakeSource.Word)
        {
            base.NextMistake(source);
            this.CheckSelectIndex(out List<CorrectionMistake> total, out List<CorrectionMistake> filtered, out CorrectionMistake current);//先检查this.MistakeList 过滤后的索引;
            List<int> listAfter = new List<int>();
            List<int> listBefore = new List<int>();
            foreach (var v in filtered)
            {
                int index = total.IndexOf(v);
                if (index > this.SelectIndex)
                {
                    listAfter.Add(index);
                }

                if (source != SelectMistakeSource.TaskPanel)
                {
                    if (index < this.SelectIndex)
                    {
                        listBefore.Add(index);
                    }
                }
            }
            if (listAfter.Count > 0)
            {
                this.SelectIndex = listAfter.Min();
            }
            else
            {
                this.SelectIndex++;
            }
        }

        public override void RenderMistakes(List<CorrectionMistake> mistakes)
        {
            // Counts come from the list passed in, while the status below is read from MistakeList
            // itself.
            this.TotalCount = mistakes.Distinct().Where(i => i.IsShow).Count();
            this.WrongCount = mistakes.Distinct().Where(i => i.IsShow && !String.IsNullOrWhiteSpace(i.Type.desc)).Count();
            this.setTaskPanelStatusAndMessage();
        }

        /// <summary>
        /// There are three outcomes. If items exist but none is shown, the panel is Unusable with a
        /// message that the chosen level has no mistakes. If any item is shown, the status is
        /// Success with an empty message. If the list is empty, the message depends on whether note
        /// checking was requested for the active document.
        /// </summary>
        protected override void setTaskPanelStatusAndMessage()
        {
            base.setTaskPanelStatusAndMessage();
            if (this.MistakeList.Any())
            {
                if (this.MistakeList.Count(x => x.IsShow) == 0)
                {
                    this.Status = TaskPanelStatusEum.Unusable;
                    this.Message = "所选错误级别暂无错误";
                }
                else
                {
                    this.Status = TaskPanelStatusEum.Success;
                    this.Message = string.Empty;
                }
            }
            else
            {
                TortaZa.Model.HostApplications.DocumentAssembly doc = Globals.ThisAddIn.GetActiveDocumentAssembly();

                // Ability is read as a comma-separated list of check-type codes. If there is no
                // active document, the comparison with true is false, so the not-selected message
                // is shown.
                if (doc?.Ability.Split(',').Contains(((int)JobMistakeCheckType.Note).ToString())==true)
                {
                    this.Status = TaskPanelStatusEum.Unusable;
                    this.Message = "暂无错误";
                }
                else
                {
                    this.Status = TaskPanelStatusEum.Unusable;
                    this.Message = "暂未勾选当前错误类型";
                }
            }
        }
    }
}
