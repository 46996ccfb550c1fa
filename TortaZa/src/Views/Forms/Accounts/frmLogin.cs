/*
 * Builds a fixed-size login dialog in code, prefilled from the saved settings, and on the button
 * click signs in synchronously through Service.Login. Success saves the login through
 * UserLoginViewModel.UpdateLoginSettings and closes the dialog with OK; any failure shows a
 * message and leaves the form open.
 */
using System;
using System.Windows.Forms;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using TortaZa.ViewModels.Presentations.Page.Account;
using Quadalor_Common.Core.ApiCode.Common;

namespace TortaZa.Views.Forms.Accounts
{
    /// <summary>
    /// 账号密码登录（WPF 登录界面之外的业务线）；登录成功后保存登录信息并关闭
    /// </summary>
    public class frmLogin : Form
    {
        private readonly TextBox txtAccount = new TextBox { Left = 90, Top = 20, Width = 200 };

        private readonly TextBox txtPassword = new TextBox { Left = 90, Top = 55, Width = 200, UseSystemPasswordChar = true };

        private readonly CheckBox chkAutoLogin = new CheckBox { Left = 90, Top = 90, Width = 200, Text = "自动登录" };

        private readonly Button btnLogin = new Button { Left = 90, Top = 125, Width = 200, Text = "登录" };

        private readonly Label lblMessage = new Label { Left = 20, Top = 160, Width = 280 };

        public frmLogin()
        {
            Text = "登录";
            ClientSize = new System.Drawing.Size(320, 190);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Controls.AddRange(new Control[]
            {
                new Label { Left = 20, Top = 23, Width = 70, Text = "账号" }, txtAccount,
                new Label { Left = 20, Top = 58, Width = 70, Text = "密码" }, txtPassword,
                chkAutoLogin, btnLogin, lblMessage,
            });
            // Pressing Enter anywhere in the form clicks the login button.
            AcceptButton = btnLogin;
            // The account box starts with the saved email setting.
            txtAccount.Text = App.Setting.UserInfo.Email.Values;
            chkAutoLogin.Checked = App.Setting.UserInfo.AutoLogin.GetValue();
            btnLogin.Click += BtnLogin_Click;
        }

        private void BtnLogin_Click(object sender, EventArgs e)
        {
            // .Result blocks the UI thread until the request ends, so the form does not respond
            // meanwhile.
            UserAuthResult result = Service.Login(txtAccount.Text, txtPassword.Text).Result;
            if (result is null)
            {
                lblMessage.Text = "登录失败，网络错误或服务器忙！";
            }
            else if (result.code != ReturnCode.AllSuccessed || string.IsNullOrEmpty(result.account?.Token))
            {
                // A reply with a failure code, or a success without a token, shows the server's
                // message.
                lblMessage.Text = result.GetMessage();
            }
            else
            {
                UserLoginViewModel.UpdateLoginSettings(txtAccount.Text, txtPassword.Text, result.account.Name, false, chkAutoLogin.Checked, ClientLoginTypes.account);
                // Setting DialogResult to OK closes the form when it was shown with ShowDialog.
                DialogResult = DialogResult.OK;
            }
        }
    }
}
