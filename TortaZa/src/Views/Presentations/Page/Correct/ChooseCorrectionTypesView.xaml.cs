/*
 * Code-behind for a page that chooses correction types: the constructor loads the XAML, builds a
 * fresh view model that knows this control and its host window, then makes it the binding source.
 */
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Correct;

namespace TortaZa.Views.Presentations.Page.Correct
{
    /// <summary>
    /// ChooseCorrectionTypesView.xaml 的交互逻辑
    /// </summary>
    public partial class ChooseCorrectionTypesView : UserControl
    {
        private ChooseCorrectionTypesViewModel ViewModel { get; set; }

        public ChooseCorrectionTypesView(BaseWindow window)
        {
            InitializeComponent();
            ViewModel = new ChooseCorrectionTypesViewModel
            {
                Control = this,
                Host = window
            };
            // Set last, so bindings see a view model whose Control and Host are already filled in.
            DataContext = ViewModel;
        }
    }
}
