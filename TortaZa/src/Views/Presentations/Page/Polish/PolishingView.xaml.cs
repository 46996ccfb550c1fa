/*
 * Code-behind for a WPF user control that builds its view model in the constructor. The view model
 * gets Control and Host before it becomes the data context.
 */
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Polish;

namespace TortaZa.Views.Presentations.Page.Polish
{
    public partial class PolishingView : UserControl
    {
        public PolishingView(BaseWindow window)
        {
            this.InitializeComponent();
            this.ViewModel = new PolishingViewModel();
            this.ViewModel.Control = this;
            this.ViewModel.Host = window;
            this.DataContext = this.ViewModel;
        }

        public PolishingViewModel ViewModel;
    }
}
