using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Polish;

namespace TortaZa.Views.Presentations.Page.Polish
{
    public partial class PolishFailedView : UserControl
    {
        public PolishFailedView(BaseWindow window, string errorMsg)
        {
            this.InitializeComponent();

            this.ViewModel = new PolishFailedViewModel();
            this.DataContext = this.ViewModel;
            this.ViewModel.Control = this;
            this.ViewModel.Host = window;
            // The caller's message is kept on the view model, so the XAML can read it through the
            // data context.
            this.ViewModel.ErrorMessage = errorMsg;
        }

        public PolishFailedViewModel ViewModel;
    }
}
