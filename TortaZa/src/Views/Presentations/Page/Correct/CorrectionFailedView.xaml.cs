/*
 * Code-behind for a correction-failure page: it builds a view model, binds the page to it, then
 * gives it this control, the host window and the caller's error message.
 */
using System.Windows;
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Correct;

namespace TortaZa.Views.Presentations.Page.Correct
{
    /// <summary>
    /// CorrectionFailedView.xaml 的交互逻辑
    /// </summary>
    public partial class CorrectionFailedView : UserControl
    {
        public CorrectionFailedViewModel ViewModel;

        public CorrectionFailedView(BaseWindow window, string errorMsg)
        {
            InitializeComponent();
            ViewModel = new CorrectionFailedViewModel();
            // DataContext is assigned before Control, Host and ErrorMessage are set, so these
            // values reach the bound view model only afterwards.
            this.DataContext = ViewModel;
            ViewModel.Control = this;
            ViewModel.Host = window;
            // The error text is passed on unchanged, null included.
            this.ViewModel.ErrorMessage = errorMsg;
        }
    }
}
