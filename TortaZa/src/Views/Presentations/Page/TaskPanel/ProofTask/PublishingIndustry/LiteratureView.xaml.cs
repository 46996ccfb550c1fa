/*
 * Code-behind for a WPF user control whose constructor only loads the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.TaskPanel.ProofTask.PublishingIndustry
{
    /// <summary>
    /// LiteratureView.xaml 的交互逻辑
    /// </summary>
    public partial class LiteratureView : UserControl
    {

        public LiteratureView()
        {
            InitializeComponent();
        }
    }
}
