/*
 * Upgrade demonstration view that creates its view model, links it to this control and the host
 * window, and binds to it.
 */
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Account;

namespace TortaZa.Views.Presentations.Page.Account {
    /// <summary>
    /// 升级成功演示界面
    /// </summary>
    public partial class UpgradeDemonstrationView : UserControl {
        public UpgradeDemonstrationViewModel ViewModel { get; set; }

        public UpgradeDemonstrationView(BaseWindow window) {
            InitializeComponent();
            ViewModel = new UpgradeDemonstrationViewModel {
                Control = this,
                Host = window,
            };

            // Set once the view model already holds both references.
            DataContext = ViewModel;
        }
    }
}
