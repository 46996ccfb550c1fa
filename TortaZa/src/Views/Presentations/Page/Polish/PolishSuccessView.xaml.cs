/*
 * Code-behind for a WPF user control whose constructor creates a new view model, sets it as the
 * data context, and hands it this control and the host window.
 */
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Polish;
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.Polish
{
    public partial class PolishSuccessView : UserControl
    {
        public PolishSuccessView(BaseWindow window)
        {
            this.InitializeComponent();
            this.ViewModel = new PolishSuccessViewModel();
            this.DataContext = this.ViewModel;
            this.ViewModel.Control = this;
            this.ViewModel.Host = window;

        }

        public PolishSuccessViewModel ViewModel;
    }
}
