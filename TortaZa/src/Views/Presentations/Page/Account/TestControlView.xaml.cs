/*
 * Code-behind that only loads this control's XAML; it holds no state or logic.
 */
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Page.Account {
    /// <summary>
    /// TestControlView.xaml 的交互逻辑
    /// </summary>
    public partial class TestControlView : UserControl {
        public TestControlView() {
            InitializeComponent();
        }
    }
}
