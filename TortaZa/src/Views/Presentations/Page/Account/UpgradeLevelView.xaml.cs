/*
 * Upgrade role-selection view that builds a view model knowing this control and its host window
 * and makes it the DataContext.
 */
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Account;

namespace TortaZa.Views.Presentations.Page.Account {
    /// <summary>
    /// 升级专家角色选择界面
    /// </summary>
    public partial class UpgradeLevelView : UserControl {
        /// <summary>
        /// 升级界面视图模型
        /// </summary>
        public UpgradeLevelViewModel ViewModel { get; set; }

        /// <summary>
        ///构造升级视界面
        /// </summary>
        /// <param name="window">宿主窗口</param>
        public UpgradeLevelView(BaseWindow window) {
            InitializeComponent();
            ViewModel = new UpgradeLevelViewModel {
                Control = this,
                Host = window
            };

            // Bound only after Control and Host are assigned in the initializer, so the view model
            // has both from the start.
            DataContext = ViewModel;
        }
    }
}
