/*
 * Code-behind for a DVD activation page: one constructor creates a view model, binds to it and
 * links it to the host window and this control; the parameterless one only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Offlines;

namespace TortaZa.Views.Presentations.Page.Offlines
{
    /// <summary>
    /// DvdActivationView.xaml 的交互逻辑
    /// </summary>
    public partial class DvdActivationView : UserControl
    {
        private DvdActivationViewModel viewModel;

        public DvdActivationViewModel ViewModel
        {
            get { return viewModel; }
            set { viewModel = value; }
        }

        public DvdActivationView(BaseWindow window)
        {
            InitializeComponent();
            // The view model is built with false as its constructor argument.
            ViewModel = new DvdActivationViewModel(false);
            this.DataContext = ViewModel;
            // This view model receives the window through Window rather than Host.
            ViewModel.Window = window;
            this.ViewModel.Control = this;
        }

        /// <summary>
        /// With this constructor ViewModel stays null and no DataContext is set here.
        /// </summary>
        public DvdActivationView()
        {
            InitializeComponent();
        }
    }
}
