/*
 * Edits two settings on the shared SettingRoot in a fixed dialog: the boxes start from the current
 * values, and Save writes them back, persists them through SettingHelper.Save and closes with OK.
 */
using System;
using System.Windows.Forms;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Util;

namespace TortaZa.Views.Forms.Sys
{
    /// <summary>
    /// 设置（命令行、接口版）：服务地址与自动登录，保存到设置文件
    /// </summary>
    public class frmSetting : Form
    {
        /// <summary>
        /// The same object SettingHelper saves, so edits made here are what Save writes.
        /// </summary>
        private readonly SettingRoot setting = (SettingRoot)SettingHelper.setting;

        private readonly TextBox txtApiEndPoint = new TextBox { Left = 90, Top = 20, Width = 260 };

        private readonly CheckBox chkAutoLogin = new CheckBox { Left = 90, Top = 55, Width = 260, Text = "启动时自动登录" };

        private readonly Button btnSave = new Button { Left = 90, Top = 90, Width = 260, Text = "保存" };

        public frmSetting()
        {
            Text = "设置";
            ClientSize = new System.Drawing.Size(380, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Controls.AddRange(new Control[] { new Label { Left = 20, Top = 23, Width = 70, Text = "服务地址" }, txtApiEndPoint, chkAutoLogin, btnSave });
            AcceptButton = btnSave;
            txtApiEndPoint.Text = setting.Systemd.Network.ApiEndPoint.Values;
            chkAutoLogin.Checked = setting.UserInfo.AutoLogin.GetValue();
            btnSave.Click += BtnSave_Click;
        }

        private void BtnSave_Click(object sender, EventArgs e)
        {
            // The address is trimmed of surrounding spaces before it is stored.
            setting.Systemd.Network.ApiEndPoint.Values = txtApiEndPoint.Text.Trim();
            // The flag is kept as the text "true" or "false".
            setting.UserInfo.AutoLogin.Values = chkAutoLogin.Checked ? "true" : "false";
            SettingHelper.Save();
            // Closing with OK happens only after Save has returned.
            DialogResult = DialogResult.OK;
        }
    }
}
