/*
 * Code-behind for a correction-success page: it hands the list of correction mistakes to a new
 * view model, binds the page to it, then links the view model to this control and the host window.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Quadalor_Common.Models.Corrections;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Correct;

namespace TortaZa.Views.Presentations.Page.Correct
{
    /// <summary>
    /// CorrectionSuccessView.xaml 的交互逻辑
    /// </summary>
    public partial class CorrectionSuccessView : UserControl
    {
        public CorrectionSuccessViewModel ViewModel;

        public CorrectionSuccessView(BaseWindow window, List<CorrectionMistake> mistakes)
        {
            InitializeComponent();
            // The mistakes list is given to the view model's constructor instead of being set as a
            // property afterwards.
            ViewModel = new CorrectionSuccessViewModel(mistakes);
            this.DataContext = ViewModel;
            ViewModel.Control = this;
            // Host is set after DataContext, as the last step.
            ViewModel.Host = window;
        }

    }
}
