using Quadalor_Common.Interfaces.Menus;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Account;

namespace TortaZa.ViewModels.Forms.Menus
{
    /// <summary>
    /// Opens the edition comparison with the trial and demonstration applications. The ribbon
    /// shows the button only to accounts that can upgrade.
    /// </summary>
    public class UpgradeViewModel : IInvocable
    {
        public void Invoke()
        {
            var win = new MainWindowV00();
            win.ViewModel.AddContent(new UpgradeLevelView(win), "");
            win.Width = 1100;
            win.Height = 650;
            win.ViewModel.Initialize();
            win.ShowDialog();
        }
    }
}
