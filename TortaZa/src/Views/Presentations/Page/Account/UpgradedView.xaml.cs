/*
 * Upgrade-success view that binds to itself and exposes one command that closes the host window
 * with a positive result.
 */
using System.Windows.Controls;
using Quadalor_Common.Common;
using IxtaTor.Views.Presentations.Windows;

namespace TortaZa.Views.Presentations.Page.Account {
    /// <summary>
    /// 升级成功界面LP
    /// </summary>
    public partial class UpgradedView : UserControl {
        public BaseWindow Host;
        public UpgradedView(BaseWindow window) {
            InitializeComponent();
            CloseCommand = new CommandBase();
            Host = window;
            // Sets DialogResult to true and then closes; WPF allows DialogResult only on a window
            // opened with ShowDialog.
            CloseCommand.CommandAction = () => {
                Host.DialogResult = true;
                Host.Close();
            };
            // Binding to the control itself lets the XAML reach CloseCommand directly.
            DataContext = this;
        }
        /// <summary>
        /// 关闭当前窗口
        /// </summary>
        public CommandBase CloseCommand { get; set; }
    }
}
