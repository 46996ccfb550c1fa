/*
 * Code-behind for a WPF user control that creates its view model with an object initializer
 * holding this control and the host window, then binds it as the data context.
 */
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Sys;

namespace TortaZa.Views.Presentations.Page.Sys
{
    public partial class SwitchIndustriesView : UserControl
    {
        public SwitchIndustriesView(BaseWindow window)
        {
            this.InitializeComponent();

            this.ViewModel = new SwitchIndustriesViewModel
            {
                Control = this,
                Host = window
            };

            this.DataContext = this.ViewModel;
        }

        public SwitchIndustriesViewModel ViewModel;
    }
}
