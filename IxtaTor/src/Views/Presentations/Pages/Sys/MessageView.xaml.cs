/*
 * Message page code-behind that only loads its XAML; it sets no DataContext, so that is left to
 * the code that shows the page.
 */
using System.Windows;
using System.Windows.Controls;
using IxtaTor.ViewModels.Presentations.Pages.Sys;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.Views.Presentations.Pages.Sys
{
    /// <summary>
    /// MessageView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageView : UserControl
    {
        public MessageView()
        {
            InitializeComponent();
        }
    }

}
