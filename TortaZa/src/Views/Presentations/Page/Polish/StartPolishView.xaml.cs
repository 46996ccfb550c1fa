/*
 * Code-behind for the page that starts polishing: the constructor loads the XAML, creates a view
 * model linked to this control and the host window, and binds the page to it.
 */
using System.Windows;
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Polish;

namespace TortaZa.Views.Presentations.Page.Polish
{
    /// <summary>
    /// StartPolishView.xaml 的交互逻辑
    /// </summary>
    public partial class StartPolishView:UserControl
    {
       public StartPolishViewModel ViewModel;

       public StartPolishView(BaseWindow window)
        {
            InitializeComponent();
            ViewModel = new StartPolishViewModel
            {
                Control = this,
                Host = window
            };
            // Set only after the initializer has filled in Control and Host.
            DataContext = ViewModel;
        }
    }
}
