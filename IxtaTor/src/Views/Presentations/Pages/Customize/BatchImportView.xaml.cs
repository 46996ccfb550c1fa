/*
 * Page code-behind that creates a BatchImportViewModel, gives it the hosting window and this view,
 * and makes it the DataContext for the XAML bindings.
 */
using System.Windows.Controls;
using IxtaTor.ViewModels.Presentations.Pages.Customize;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.Views.Presentations.Pages.Customize
{
    /// <summary>
    /// BatchImportView.xaml 的交互逻辑
    /// </summary>
    public partial class BatchImportView : UserControl
    {
        public BatchImportViewModel ViewModel { get; set; }


        public BatchImportView(BaseWindow window)
        {
            InitializeComponent();
            ViewModel = new BatchImportViewModel();
      
            ViewModel.Host = window;
            ViewModel.Control = this;
            // Host and Control are assigned before this, so bindings evaluated afterward can reach
            // both.
            DataContext = ViewModel;
        }

    
    }
}
