/*
 * Code-behind for a custom thesaurus page: it creates a view model, gives it the host window and
 * this control, then binds the page to it.
 */
using System.Windows;
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Customize;

namespace TortaZa.Views.Presentations.Page.Customize
{
    /// <summary>
    /// CustomThesaurusView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomThesaurusView : UserControl
    {

        public CustomThesaurusViewModel ViewModel { get; set; }

        /// <summary>
        /// Takes a MainWindowV00, not a BaseWindow, so only that window type can be passed as host.
        /// </summary>
        public CustomThesaurusView(MainWindowV00 window)
        {
            InitializeComponent();
            ViewModel = new CustomThesaurusViewModel();
            ViewModel.Host = window;
            ViewModel.Control = this;
            DataContext = ViewModel;
        }
    }
}
