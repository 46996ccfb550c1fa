/*
 * Upgrade-confirmation view that builds a view model holding this control, the host window and the
 * supplied title, then uses it as the DataContext.
 */
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Account;

namespace TortaZa.Views.Presentations.Page.Account {
    /// <summary>
    /// 升级确认函界面
    /// </summary>
    public partial class UpgradeConfirmView : UserControl {
        public UpgradeConfirmViewModel ViewModel { get; set; }
        /// <summary>
        /// 构造界面
        /// </summary>
        /// <param name="window">宿主窗口</param>
        public UpgradeConfirmView(BaseWindow window, string title) {
            InitializeComponent();
            ViewModel = new UpgradeConfirmViewModel {
                Control = this,
                Host = window,
                Title = title
            };

            // Assigned after the initializer has filled Control, Host and Title, so bindings see a
            // complete view model.
            DataContext = ViewModel;
        }
    }
}
