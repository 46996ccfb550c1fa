/*
 * Only loads the XAML; no view model is created and no DataContext set, so bindings use any
 * inherited DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.Export
{
    /// <summary>
    /// ExportCorrectView.xaml 的交互逻辑
    /// </summary>
    public partial class ExportCorrectView : UserControl
    {
        public ExportCorrectView()
        {
            InitializeComponent();
        }
    }
}
