/*
 * Code-behind for a report export page: the constructor builds a view model holding this control,
 * the host window and the target file path, then makes it the binding source.
 */
using System.Windows;
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Export;

namespace TortaZa.Views.Presentations.Page.Export
{
    /// <summary>
    /// ExportReportView.xaml 的交互逻辑
    /// </summary>
    public partial class ExportReportView : UserControl
    {
        public ExportReportViewModel ViewModel;
        /// <summary>
        /// The filePath argument is stored unchanged in the view model's FullPath.
        /// </summary>
        public ExportReportView(BaseWindow window, string filePath)
        {
            InitializeComponent();
            ViewModel = new ExportReportViewModel()
            {
                Control = this,
                Host = window,
                FullPath = filePath
            };
            DataContext = ViewModel;
        }
    }
}
