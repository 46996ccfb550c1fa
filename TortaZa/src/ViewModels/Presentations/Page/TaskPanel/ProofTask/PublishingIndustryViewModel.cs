/*
 * Hosts five sub-view models in ViewModelHoster and shows one sub-view at a time through
 * MainContent. The constructor creates its own view by reflection, checks the first sub-model and
 * shows its control; NavigationSwitchCommand then puts the chosen sub-model's Control into
 * MainContent. Initialize forwards to the base, and ClearMistakes also clears every hosted
 * sub-model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Corrections;
using TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask.PublishingIndustry;

namespace TortaZa.ViewModels.Presentations.Page.TaskPanel.ProofTask
{
    public class PublishingIndustryViewModel : ProofTaskSubOption
    {
        System.Windows.FrameworkElement mainContent;
        /// <summary>
        /// Setting it notifies bindings, so the displayed sub-view changes.
        /// </summary>
        public FrameworkElement MainContent { get => mainContent; set { mainContent = value; NotifyPropertyChanged("MainContent"); } }

        public override System.Collections.ObjectModel.ObservableCollection<ProofTaskSubOption> ViewModelHoster { get => base.ViewModelHoster; set => base.ViewModelHoster = value; }

        protected void SetControl()
        {
            System.Type type = System.Type.GetType(Name);
            var instance = type.Assembly.CreateInstance(type.FullName);
            System.Windows.FrameworkElement control = instance as System.Windows.FrameworkElement;
            Control = control;
        }

        CommandBase<ProofTaskSubOption> navigationSwitchCommand = new CommandBase<ProofTaskSubOption>();

        public CommandBase<ProofTaskSubOption> NavigationSwitchCommand { get => navigationSwitchCommand; set { navigationSwitchCommand = value; } }

        public PublishingIndustryViewModel()
        {

            Name = GetViewFullName(this.GetType());
            SetControl();
            Title = "格式检测";
            // Control exists only after SetControl, so the DataContext is set after it.
            Control.DataContext = this;
            ViewModelHoster.Add(new ChapterViewModel());
            ViewModelHoster.Add(new ChartViewModel());
            ViewModelHoster.Add(new LiteratureViewModel());
            ViewModelHoster.Add(new NoteViewModel());
            ViewModelHoster.Add(new FormulaViewModel());
            ViewModelHoster[0].IsChecked = true;
            // Assigned to the field directly, so no change notification is raised here.
            mainContent = ViewModelHoster[0].Control;
            NavigationSwitchCommand.CommandAction = new System.Action<ProofTaskSubOption>(this.DoNavigationSwitch);
        }

        private void DoNavigationSwitch(ProofTaskSubOption vm)
        {
            MainContent = vm.Control;
        }

        public override void Initialize(List<CorrectionMistake> mistakes = null, bool isSaved = false, CorrectionTaskPanelSubdivides industry = CorrectionTaskPanelSubdivides.Generic, int depth = 0)
        {
            // Depth is always passed as 1, whatever the caller gives.
            base.Initialize(mistakes, isSaved, industry, 1);
        }

        public override void ClearMistakes()
        {
            base.ClearMistakes();
            ViewModelHoster.ToList().ForEach(x => x.ClearMistakes());
        }

    }
}
