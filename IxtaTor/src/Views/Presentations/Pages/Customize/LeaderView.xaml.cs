/*
 * Page code-behind that creates a LeaderViewModel holding this view and the hosting window, then
 * makes it the DataContext for the XAML bindings.
 */
using System.Windows.Controls;
using Quadalor_Common.Models.Commons;
using IxtaTor.ViewModels.Presentations.Pages.Customize;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.Views.Presentations.Pages.Customize
{
    /// <summary>
    /// LeaderView.xaml 的交互逻辑
    /// </summary>
    public partial class LeaderView : UserControl
    {
        public LeaderViewModel ViewModel { get; set; }
        public LeaderView(BaseWindow window)
        {
            InitializeComponent();
            ViewModel = new LeaderViewModel() { Control = this ,Host = window};
            DataContext = ViewModel;
        }

  
    }
}
