/*
 * Runs the literature page of the proof task panel. The constructor builds its view by reflection
 * and binds the view model to it. Initialize lets the base fill MistakeList, sets the status and
 * message from the list or the document's abilities, and then counts the mistakes. PrevMistake and
 * NextMistake look among the mistakes that CheckSelectIndex reports as shown for the nearest
 * position before or after SelectIndex. Setting SelectIndex selects that mistake in the host.
 * RenderMistakes on this page only updates the two counts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Models.Corrections;
using System.Linq;
using System.Windows.Controls;
using Quadalor_Common.Definitions;
using Quadalor_Common.Util;
using IxtaTor.Models.Mistakes;
using TortaZa.Model.Corrections;
using TortaZa.Model.HostApplications;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask.PublishingIndustry
{
    class LiteratureViewModel : ProofTaskSubOption
    {
        public LiteratureViewModel()
        {
            Name = GetViewFullName(GetType());
            SetControl();
            Title = "文献";
            Control.DataContext = this;
        }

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

        public override int SelectIndex
        {
            get
            {
                return base.SelectIndex;
            }
            set
            {
                base.SelectIndex = value;
                // Out-of-range indexes and bulk modification both leave the host selection
                // untouched, and only the base index changes.
                if (MistakeList?.Count > 0 && base.SelectIndex >= 0 && base.SelectIndex < MistakeList.Count)
                {
                    if (isModifingAllMistake)
                    {
                        return;
                    }
                    CorrectionMistake mistake = MistakeList[base.SelectIndex];
                    mistake.SelectMistake();
                }
            }
        }
        /// <summary>
        /// Resolves Name as a type name and instantiates it as the view. Name must already be set,
        /// as the constructor does.
        /// </summary>
        protected void SetControl()
        {
            Type type = Type.GetType(Name);
            object instance = type.Assembly.CreateInstance(type.FullName);
            FrameworkElement control = (FrameworkElement)instance;
            this.Control = control;
        }

        public override void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides industry = CorrectionTaskPanelSubdivides.NONE, int depth = 0)
        {
            base.Initialize(mistakes, isSaved, industry, depth);
            setTaskPanelStatusAndMessage();
            // Counts come from the mistakes argument, not from MistakeList, and RenderMistakes
            // calls Distinct on it, so a non-null list is needed here.
            RenderMistakes(mistakes);
        }

        public override void PrevMistake(Quadalor_Common.Interfaces.Corrections.SelectMistakeSource source = Quadalor_Common.Interfaces.Corrections.SelectMistakeSource.TASKPANEL)
        {
            base.PrevMistake(source);
            CorrectionMistake checkedMistake;
            List<CorrectionMistake> totalMistake;
            List<CorrectionMistake> shownMistakes;
            CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);

            //大于当前的索引
            List<int> indexs = new List<int>();
            //小于当前的索引
            List<int> earlierIndexes = new List<int>();

            // Maps each shown mistake to its position in the full list. Positions below
            // SelectIndex are collected only when source is not TASKPANEL_CHANGE; otherwise none
            // are collected and the selection stays put.
            foreach (var item in shownMistakes)
            {
                int index = totalMistake.IndexOf(item);
                if (index > SelectIndex)
                {
                    indexs.Add(index);
                }
                if (source != Quadalor_Common.Interfaces.Corrections.SelectMistakeSource.TASKPANEL_CHANGE)
                {
                    if (index < SelectIndex)
                    {
                        earlierIndexes.Add(index);
                    }
                }
            }

            // Example: shown mistakes at positions 1, 4 and 6 with SelectIndex 5 give earlier
            // positions {1, 4}, and the selection moves to 4. At the first shown position nothing
            // changes.
            if (earlierIndexes.Count > 0)
            {
                SelectIndex = earlierIndexes.Max();
            }
        }

        public override void NextMistake(Quadalor_Common.Interfaces.Corrections.SelectMistakeSource source = Quadalor_Common.Interfaces.Corrections.SelectMistakeSource.TASKPANEL)
        {
            base.NextMistake(source);
            CorrectionMistake checkedMistake;
            List<CorrectionMistake> totalMistake;
            List<CorrectionMistake> shownMistakes;
            CheckSelectIndex(out totalMistake, out shownMistakes, out checkedMistake);

            //大于当前的索引
            List<int> indexs = new List<int>();
            //小于当前的索引
            List<int> earlierIndexes = new List<int>();

            foreach (var item in shownMistakes)
            {
                int index = totalMistake.IndexOf(item);
                if (index > SelectIndex)
                {
                    indexs.Add(index);
                }
                if (source != Quadalor_Common.Interfaces.Corrections.SelectMistakeSource.TASKPANEL_CHANGE)
                {
                    if (index < SelectIndex)
                    {
                        earlierIndexes.Add(index);
                    }
                }
            }

            // Example: shown mistakes at positions 1, 4 and 6 with SelectIndex 4 give later
            // positions {6}, and the selection moves to 6. At the last shown position nothing
            // changes.
            if (indexs.Count > 0)
            {
                SelectIndex = indexs.Min();
            }
        }

        public override void RenderMistakes(List<CorrectionMistake> mistakes)
        {
            // Duplicates are removed by the mistake type's equality before counting. WrongCount
            // also requires a non-blank Type.desc. Example: 4 distinct shown mistakes, one with a
            // blank desc, give TotalCount 4 and WrongCount 3.
            TotalCount = mistakes.Distinct().Where(i => i.IsShow).Count();
            WrongCount = mistakes.Distinct().Where(i => i.IsShow && !string.IsNullOrWhiteSpace(i.Type.desc)).Count();
        }

        protected override void setTaskPanelStatusAndMessage()
        {
            base.setTaskPanelStatusAndMessage();
            // A non-empty list where nothing is shown reports that the chosen error level has no
            // errors. Otherwise the status is NORMAL and the message is cleared.
            if (MistakeList.Any())
            {
                if (MistakeList.Count(x => x.IsShow) == 0)
                {
                    Status = TaskPanelStatusEum.NO_MESSAGE;
                    Message = "所选错误级别暂无错误";
                }
                else
                {
                    Status = TaskPanelStatusEum.NORMAL;
                    Message = string.Empty;
                }
            }
            else
            {
                DocumentAssembly documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
                // With an empty list, the comma-separated Ability string decides the message. If
                // it contains the REFERENCE value, the message says there are no errors; otherwise
                // it says this error type was not selected.
                if (documentAssembly != null && documentAssembly.Ability.Split(',').Contains(((int)MistakeTypeAbilities.REFERENCE).ToString()))
                {
                    Status = TaskPanelStatusEum.NO_MESSAGE;
                    Message = "暂无错误";
                }
                else
                {
                    Status = TaskPanelStatusEum.NO_MESSAGE;
                    Message = "暂未勾选当前错误类型";
                }
            }
        }
    }
}
