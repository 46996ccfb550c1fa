/*
 * Code-behind for a WPF user control whose constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;


namespace TortaZa.Views.Presentations.Page.TaskPanel.ProofTask
{
    /// <summary>
    /// PublishmentView.xaml 的交互逻辑
    /// </summary>
    public partial class PublishmentView : UserControl
    {
        public PublishmentView()
        {
            InitializeComponent();
        }
    }
}
