/*
 * Code-behind for a WPF user control whose constructor only loads the XAML, and which has a Loaded
 * handler with an empty body.
 */
using Quadalor_Common;
using System.Windows;
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.TaskPanel.ProofTask.PublishingIndustry
{
    /// <summary>
    /// ChartView.xaml 的交互逻辑
    /// </summary>
    public partial class ChartView : UserControl
    {
        public ChartView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
