/*
 * User login view that creates its own view model, makes it the DataContext and gives it this
 * control, plus the host window when one is passed in.
 */
using UserLoginViewModel = TortaZa.ViewModels.Presentations.Page.Account.UserLoginViewModel;
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;

namespace TortaZa.Views.Presentations.Page.Account {
    /// <summary>
    ///用户登录界面
    /// </summary>
    public partial class UserLoginView : UserControl {
        public UserLoginViewModel ViewModel { get; set; }

        public UserLoginView() {
            InitializeComponent();
            ViewModel = new UserLoginViewModel();
            DataContext = ViewModel;
            // This constructor sets no Host, so the view model has a control but no window
            // reference.
            ViewModel.Control = this;
        }
        /// <summary>
        /// 登录界面构造
        /// </summary>
        /// <param name="window">宿主窗口</param>
        public UserLoginView(BaseWindow window) {
            //初始化组件
            InitializeComponent();

            //设置界面视图模型
            ViewModel = new UserLoginViewModel();
            DataContext = ViewModel;

            //绑定控件
            ViewModel.Control = this;
            // Only this constructor supplies a window, which the view model can use to act on the
            // hosting window.
            ViewModel.Host = window;
        }
    }
}
