/*
 * Code-behind that only loads this control's XAML; it holds no state or logic.
 */
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.Account {
    /// <summary>
    /// UserLoginBindingView.xaml 的交互逻辑
    /// </summary>
    public partial class UserLoginBindingView : UserControl {
        public UserLoginBindingView() {
            InitializeComponent();
        }
    }
}
