/*
 * Code-behind for a WPF user control that creates its own view model in the constructor, makes it
 * the data context, and gives it references to this control and its host window.
 */
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Polish;

namespace TortaZa.Views.Presentations.Page.Polish
{
    public partial class PolishEmptyView : UserControl
    {
        public PolishEmptyView(BaseWindow window)
        {
            this.InitializeComponent();

            this.ViewModel = new PolishEmptyViewModel();
            this.DataContext = this.ViewModel;
            this.ViewModel.Control = this;
            this.ViewModel.Host = window;
        }

        public PolishEmptyViewModel ViewModel;
    }
}
