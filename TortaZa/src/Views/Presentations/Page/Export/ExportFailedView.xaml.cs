/*
 * Only loads the XAML; with no view model or DataContext set here, bindings depend on any
 * inherited DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.Export
{
    /// <summary>
    /// ExportFailedView.xaml 的交互逻辑
    /// </summary>
    public partial class ExportFailedView : UserControl
    {
        #region Constructor
        public ExportFailedView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
