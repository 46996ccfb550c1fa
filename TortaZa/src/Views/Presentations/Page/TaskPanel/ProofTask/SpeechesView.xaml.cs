/*
 * Code-behind for a WPF user control whose constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.TaskPanel.ProofTask
{
    /// <summary>
    /// SpeechesView.xaml 的交互逻辑
    /// </summary>
    public partial class SpeechesView : UserControl
    {
        public SpeechesView()
        {
            InitializeComponent();
        }
    }
}
