/*
 * Page code-behind that creates a CustomWordViewModel holding this view and the hosting window,
 * then makes it the DataContext for the XAML bindings.
 */
using System.Windows.Controls;
using IxtaTor.ViewModels.Presentations.Pages.Customize;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.Views.Presentations.Pages.Customize
{
    /// <summary>
    /// CustomWordView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomWordView : UserControl
    {
        public CustomWordViewModel ViewModel { get; set; }
        public CustomWordView(BaseWindow window)
        {
            InitializeComponent();
            ViewModel = new CustomWordViewModel() { Control = this, Host = window };
            DataContext = ViewModel;
        }

     

        

    }

}
