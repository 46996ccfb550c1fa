using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.TaskPanel
{
    /// <summary>
    /// ProofTaskView.xaml 的交互逻辑: the task panel; its DataContext is the ProofTaskViewModel.
    /// </summary>
    public partial class ProofTaskView : UserControl
    {
        public ProofTaskView()
        {
            InitializeComponent();
        }
    }
}
