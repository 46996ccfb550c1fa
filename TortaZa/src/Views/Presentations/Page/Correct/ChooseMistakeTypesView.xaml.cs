/*
 * Code-behind for a page that chooses mistake types: the constructor loads the XAML, creates a
 * view model that holds this control and its host window, and binds the page to it.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Quadalor_Common.Definitions;
using IxtaTor.Resources.Styles.Components;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Correct;

namespace TortaZa.Views.Presentations.Page.Correct
{
    /// <summary>
    /// ChooseMistakeTypesView.xaml 的交互逻辑
    /// </summary>
    public partial class ChooseMistakeTypesView : UserControl
    {
        /// <summary>
        /// Private, so other code cannot reach the view model through this property; the XAML
        /// reaches it only through DataContext.
        /// </summary>
        private ChooseMistakeTypesViewModel ViewModel { get; set; }

        #region Constructor
        public ChooseMistakeTypesView(BaseWindow window)
        {
            InitializeComponent();
            // The object initializer assigns Control and Host after the view model's own
            // constructor has run.
            ViewModel = new ChooseMistakeTypesViewModel
            {
                Control = this,
                Host = window
            };
            DataContext = ViewModel;
        }
        #endregion

        #region Events
        private void ContainerScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
        }

        #endregion
    }
}
