/*
 * Code-behind for a WPF user control that creates its view model, gives it the host window and
 * this control, then binds it as the data context.
 */
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Sys;
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.Sys
{
    public partial class UpdateAssemblyView : UserControl
    {
        /// <summary>
        /// Backing field for the ViewModel property, which only reads and writes this field.
        /// </summary>
        private UpdateAssemblyViewModel viewModel;

        public UpdateAssemblyView(BaseWindow host)
        {
            this.InitializeComponent();

            this.ViewModel = new UpdateAssemblyViewModel();
            this.ViewModel.Host = host;
            this.ViewModel.Control = this;

            this.DataContext = this.ViewModel;
        }

        public UpdateAssemblyViewModel ViewModel { get => viewModel; set => viewModel = value; }
    }
}
