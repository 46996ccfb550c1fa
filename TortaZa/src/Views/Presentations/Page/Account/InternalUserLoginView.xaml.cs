/*
 * Login view for internal users that creates its own view model, makes it the DataContext and
 * links it back to this control and its host window.
 */
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Account;

namespace TortaZa.Views.Presentations.Page.Account {
    /// <summary>
    /// 内部用户登录界面
    /// </summary>
    public partial class InternalUserLoginView : UserControl {
        //视图模型
        public InternalUserLoginViewModel ViewModel { get; set; }

        /// <summary>
        /// 登录界面构造
        /// </summary>
        /// <param name="window">宿主窗口</param>
        public InternalUserLoginView(BaseWindow window) {
            //初始化组件
            InitializeComponent();

            //设置界面视图模型
            ViewModel = new InternalUserLoginViewModel();
            DataContext = ViewModel;

            //绑定控件
            ViewModel.Control = this;
            // The view model gets the host window so it can act on the window, not just on this
            // control.
            ViewModel.Host = window;
        }

        /// <summary>
        /// Leaves ViewModel null and sets no DataContext, so bindings depend on whatever context is
        /// inherited.
        /// </summary>
        public InternalUserLoginView() {
            InitializeComponent();
        }

    }
}
