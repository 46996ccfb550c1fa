using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TortaZa.ViewModels.Presentations.Page.TaskPanel;
using TortaZa.Views.Presentations.Page.TaskPanel;

namespace TortaZa.Views.Forms.TaskPanels
{
    /// <summary>
    /// The Windows Forms control that the host's task pane holds; it shows the WPF ProofTaskView.
    /// </summary>
    public class ProofTaskPanelView : UserControl
    {
        public ProofTaskViewModel ViewModel { get; }

        public ProofTaskPanelView()
        {
            ViewModel = new ProofTaskViewModel();
            ProofTaskView view = new ProofTaskView { DataContext = ViewModel };
            ViewModel.Host = this;
            ViewModel.Control = view;
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = view });
        }
    }
}
