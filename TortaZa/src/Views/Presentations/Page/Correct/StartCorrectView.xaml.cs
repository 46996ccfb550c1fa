/*
 * Code-behind for the page that starts correction: the constructor loads the XAML, creates a view
 * model linked to this control and the host window, and sets it as the binding source.
 */
using System.Windows;
using System.Windows.Controls;
using Quadalor_Common.Definitions;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Correct;

namespace TortaZa.Views.Presentations.Page.Correct
{
    /// <summary>
    /// StartCorrectView.xaml 的交互逻辑
    /// </summary>
    public partial class StartCorrectView : UserControl
    {
        public StartCorrectViewModel ViewModel;

        public StartCorrectView(BaseWindow window)
        {
            InitializeComponent();
            ViewModel = new StartCorrectViewModel
            {
                Control = this,
                Host = window
            };
            // The view model is already fully set up when it becomes the DataContext.
            DataContext = ViewModel;
        }
    }
}
