using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Base;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Events;

namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// A view of the proofread task panel (text check, format check...) with its mistakes. A view
    /// can hold views of its own in ViewModelHoster; navigation then goes to the checked one.
    /// </summary>
    public abstract class ProofTaskSubOption : NotifyBase
    {
        private ObservableCollection<ProofTaskSubOption> viewModelHoster = new ObservableCollection<ProofTaskSubOption>();
        private ObservableCollection<CorrectionMistake> mistakeList = new ObservableCollection<CorrectionMistake>();
        private bool isChecked;
        private int selectIndex;
        private string title;
        private FrameworkElement control;
        private TaskPanelStatusEum status;
        private string message;
        private bool isShowProcessing;

        /// <summary>
        /// Set while an action runs over all mistakes, so that moving SelectIndex selects nothing.
        /// </summary>
        protected bool isModifingAllMistake;

        /// <summary>
        /// Full name of the view type (see GetViewFullName).
        /// </summary>
        public string Name { get; set; }
        public string Title { get => title; set { title = value; NotifyPropertyChanged(); } }
        public FrameworkElement Control { get => control; set { control = value; NotifyPropertyChanged(); } }
        public TaskPanelStatusEum Status { get => status; set { status = value; NotifyPropertyChanged(); } }
        public string Message { get => message; set { message = value; NotifyPropertyChanged(); } }
        public bool IsShowProcessing { get => isShowProcessing; set { isShowProcessing = value; NotifyPropertyChanged(); } }

        public virtual ObservableCollection<ProofTaskSubOption> ViewModelHoster { get => viewModelHoster; set { viewModelHoster = value; NotifyPropertyChanged(); } }
        public virtual ObservableCollection<CorrectionMistake> MistakeList { get => mistakeList; set { mistakeList = value; NotifyPropertyChanged(); } }
        public virtual bool IsChecked { get => isChecked; set { isChecked = value; NotifyPropertyChanged(); } }
        public virtual int SelectIndex { get => selectIndex; set { selectIndex = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Takes the mistakes and subscribes ModifiedHandler to them. From depth 1 on, the view
        /// hands them on to its view named after the subdivide (chapter or X_Chapter: ChapterViewModel).
        /// </summary>
        public virtual void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides industry = default, int depth = 0)
        {
            if (depth > 0)
            {
                string name = industry.ToString().Split('_').Last() + "ViewModel";
                ViewModelHoster.FirstOrDefault(x => string.Equals(x.GetType().Name, name, StringComparison.OrdinalIgnoreCase))?.Initialize(mistakes, isSaved, industry, depth - 1);
                return;
            }
            MistakeList = new ObservableCollection<CorrectionMistake>(mistakes ?? new List<CorrectionMistake>());
            foreach (CorrectionMistake mistake in MistakeList)
            {
                mistake.ModifiedEventPublisher.CorrectionMistakeModified += ModifiedHandler;
            }
        }

        /// <summary>
        /// Unmarks the mistakes, stops listening to them and empties the list.
        /// </summary>
        public virtual void ClearMistakes()
        {
            foreach (CorrectionMistake mistake in MistakeList.ToList())
            {
                mistake.ModifiedEventPublisher.CorrectionMistakeModified -= ModifiedHandler;
                try
                {
                    mistake.UnmarkMistake();
                }
                catch (Exception e)
                {
                    Serilog.Log.Error(e, e.Message);
                }
            }
            MistakeList.Clear();
        }

        public virtual void RenderMistakes(List<CorrectionMistake> mistakes)
        {
        }

        protected virtual void setTaskPanelStatusAndMessage()
        {
        }

        protected virtual void setMistakeCategoriesItemsCount()
        {
        }

        protected virtual void ModifiedHandler(CorrectionMistake mistake, CorrectionMistakeModifiedEvents _event)
        {
        }

        protected virtual void CheckedHandler(CorrectionMistake mistake, CorrectionMistakeCheckedEvents _event)
        {
        }

        /// <summary>
        /// All mistakes, the shown ones and the checked shown one; views narrow these down.
        /// </summary>
        protected virtual void CheckSelectIndex(out List<CorrectionMistake> totalMistake, out List<CorrectionMistake> shownMistakes, out CorrectionMistake checkedMistake)
        {
            totalMistake = MistakeList?.ToList() ?? new List<CorrectionMistake>();
            shownMistakes = totalMistake.Where(x => x.IsShow).ToList();
            checkedMistake = shownMistakes.Find(x => x.IsChecked);
        }

        /// <summary>
        /// Goes to the checked inner view; a view with its own mistakes moves SelectIndex itself.
        /// </summary>
        public virtual void NextMistake(SelectMistakeSource source = SelectMistakeSource.None)
        {
            ViewModelHoster.FirstOrDefault(x => x.IsChecked)?.NextMistake(source);
        }

        public virtual void PrevMistake(SelectMistakeSource source = SelectMistakeSource.None)
        {
            ViewModelHoster.FirstOrDefault(x => x.IsChecked)?.PrevMistake(source);
        }

        /// <summary>
        /// Selects the mistake, or the one covering its positions; true when the selection moved.
        /// </summary>
        public virtual bool SelectMistake(CorrectionMistake mistake, SelectMistakeSource source = SelectMistakeSource.None)
        {
            ProofTaskSubOption inner = ViewModelHoster.FirstOrDefault(x => x.IsChecked);
            if (inner != null)
            {
                return inner.SelectMistake(mistake, source);
            }
            int index = mistake == null ? -1 : MistakeList.ToList().FindIndex(x => x == mistake || x.InRange(mistake.PositionStart, mistake.PositionEnd) != null);
            if (index < 0 || index == SelectIndex)
            {
                return false;
            }
            SelectIndex = index;
            return true;
        }

        /// <summary>
        /// The mistakes still to be dealt with (checkImprovement), or all; with selectPart only the
        /// shown ones.
        /// </summary>
        public virtual List<CorrectionMistake> GetMistakeList(bool checkImprovement = true, bool selectPart = false)
        {
            return MistakeList.Where(x => (!checkImprovement || !x.IsCorrect) && (!selectPart || x.IsShow)).ToList();
        }

        /// <summary>
        /// Whether the view (or an inner view) has mistakes; an active view becomes the checked one.
        /// </summary>
        public bool Actived()
        {
            bool active = MistakeList?.Count > 0 || ViewModelHoster.ToList().Any(x => x.Actived());
            if (active)
            {
                IsChecked = true;
            }
            return active;
        }

        /// <summary>
        /// The view of a view model: X.ViewModels.Y.ZViewModel gives X.Views.Y.ZView.
        /// </summary>
        public string GetViewFullName(Type type)
        {
            string name = type.FullName.Replace(".ViewModels.", ".Views.");
            return name.EndsWith("ViewModel") ? name.Substring(0, name.Length - "Model".Length) : name;
        }

        /// <summary>
        /// Accepts the tracked changes in a host range (Range.Revisions.AcceptAll()), so that marks
        /// made while the document tracks changes do not stay as revisions. Late bound: the shared
        /// library knows no host types; a host range without revisions is left as it is.
        /// </summary>
        protected void AcceptRevision(object range, HostAssemblyBase assembly)
        {
            if (range == null)
            {
                return;
            }
            try
            {
                object revisions = range.GetType().InvokeMember("Revisions", BindingFlags.GetProperty, null, range, null);
                revisions?.GetType().InvokeMember("AcceptAll", BindingFlags.InvokeMethod, null, revisions, null);
            }
            catch (Exception e)
            {
                Serilog.Log.Debug(e, "Revisions not accepted: {0}", e.Message);
            }
        }
    }
}
