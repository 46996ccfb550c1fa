/*
 * Code-behind for a page that shows a machine code: the code string goes to a new view model, the
 * page binds to it, and the view model is then given the host window and this control.
 */
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Offlines;

namespace TortaZa.Views.Presentations.Page.Offlines
{
    /// <summary>
    /// ScanMachineCodeView.xaml 的交互逻辑
    /// </summary>
    public partial class ScanMachineCodeView : UserControl
    {
        private ScanMachineCodeViewModel ViewModel { get; set; }
        public ScanMachineCodeView(BaseWindow window, string machineCode)
        {
            InitializeComponent();
            // The machine code is passed to the view model's constructor unchanged.
            ViewModel = new ScanMachineCodeViewModel(machineCode);
            this.DataContext = ViewModel;
            // Set through Window, not Host, after DataContext is already assigned.
            ViewModel.Window = window;
            this.ViewModel.Control = this;
        }

        

    }
}
