/*
 * Toggles the login state from the menu. With no logged-in user it shows a login UI chosen by
 * business line; otherwise it asks for confirmation and logs out. Either way, the ribbon buttons
 * are refreshed afterwards from whether Service.LoginedUser is set.
 */
using System.Windows;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Menus;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Forms.Accounts;
using TortaZa.Views.Presentations.Page.Account;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class LoginViewModel : IInvocable
    {
        public void Invoke()
        {
            if (Service.LoginedUser == null)
            {
                var bizLine = App.Setting.Systemd.BizLine.GetValues<BizLines>();
                // The two Quadalor business lines use the WPF login window; every other line uses
                // the Windows Forms login form.
                switch (bizLine)
                {
                    case BizLines.QuadalorMaster:
                    case BizLines.QuadalorElder:
                        showLoginWindow();
                        break;
                    default:
                        using (frmLogin frmLogin = new frmLogin())
                        {
                            frmLogin.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                            frmLogin.ShowDialog();
                        }
                        break;
                }

            }
            else
            {
                var results = MessageBox.Show("请确认是否退出登录", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                if (results == MessageBoxResult.OK)
                {
                    // Result blocks on the logout request. A null response leaves the user logged
                    // in.
                    var result = Service.LogOut().Result;
                    if (result != null)
                    {
                        // TokenIsNotExisted counts as success too, so a token the server no longer
                        // knows still clears the local user and resets the stored user settings.
                        if (result.code == Quadalor_Common.Core.ApiCode.Common.ReturnCode.AllSuccessed || result.code == Quadalor_Common.Core.ApiCode.Common.ReturnCode.TokenIsNotExisted)
                        {
                            Service.LoginedUser = null;
                            App.ResetSettingUserInfo();
                        };
                    }
                }
            }
            // This runs after both branches, so the ribbon reflects a login made inside the
            // dialogs, a logout, or an unchanged state if either was cancelled.
            Globals.Ribbons.Quadalor_Menu.SetButtonsLoginState(Service.LoginedUser != null);
        }

        /// <summary>
        /// Hosts the user login page in an 814 by 450 modal window. Returns true only when the
        /// dialog result is true.
        /// </summary>
        private bool showLoginWindow()
        {
            MainWindowV00 win = new MainWindowV00();
            UserLoginView view = new UserLoginView(win);
            win.ViewModel.AddContent(view, "");
            win.ViewModel.Initialize();
            win.Width = 814;
            win.Height = 450;
            if (win.ShowDialog().GetValueOrDefault())
            {
                return true;
            }
            else
                return false;
        }
    }
}
