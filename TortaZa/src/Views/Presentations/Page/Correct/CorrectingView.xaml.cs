/*
 * Code-behind for a page shown while correction runs: the constructor creates a view model
 * carrying this control, the host window and the chosen correction type, then binds the page to
 * it.
 */
using System.Windows;
using System.Windows.Controls;
using Quadalor_Common.Definitions;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Correct;

namespace TortaZa.Views.Presentations.Page.Correct
{
    /// <summary>
    /// CorrectingView.xaml 的交互逻辑
    /// </summary>
    public partial class CorrectingView : UserControl
    {
        /// <summary>
        /// A public field, so code holding the view can reach its view model directly.
        /// </summary>
        public CorrectingViewModel ViewModel;
        /// <summary>
        /// When the caller omits correctType, CorrectTypes.Document is used.
        /// </summary>
        public CorrectingView(BaseWindow window, CorrectTypes correctType = CorrectTypes.Document)
        {
            InitializeComponent();
            ViewModel = new CorrectingViewModel
            {
                Control = this,
                Host = window,
                CorrectTypes = correctType
            };
            DataContext = ViewModel;
        }
    }
}
