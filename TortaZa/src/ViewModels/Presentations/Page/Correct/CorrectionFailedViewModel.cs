/*
 * Backs the page shown after a failed correction, offering cancel, retry and re-login actions on
 * the host window. Setting ErrorMessage re-targets ReCorrectCommand by the message text, so the
 * one retry command runs re-login, an upgrade page or a fresh correction. Until a message is set,
 * it runs a fresh correction.
 */
using System;
using System.Linq;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using TortaZa.Views.Presentations.Page.Account;
using TortaZa.Views.Forms.Accounts;
using System.Windows.Forms;
using System.Windows;
using TortaZa.Views.Presentations.Page.Correct;
using IxtaTor.Views.Presentations.Windows;

namespace TortaZa.ViewModels.Presentations.Page.Correct
{
    public class CorrectionFailedViewModel : NotifyBase
    {
        private BaseWindow host;
        /// <summary>
        /// 父级宿主框架
        /// </summary>
        public BaseWindow Host
        {
            get { return this.host; }
            set { this.host = value; }
        }

        private CorrectionFailedView control;
        /// <summary>
        /// 当前视图
        /// </summary>
        public CorrectionFailedView Control
        {
            get { return this.control; }
            set { this.control = value; }
        }

        private string errorMessage;
        /// <summary>
        /// 失败的错误信息
        /// </summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
            // The retry action is re-chosen only when the text actually differs from the stored
            // one; the notification is raised before the re-targeting.
            set { if (value != errorMessage)
                {
                    errorMessage = value;
                    NotifyPropertyChanged("ErrorMessage");
                    DispachErrorCommand();
                }
            }
        }

        private string message;
        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                if (value != message)
                {
                    message = value;
                    NotifyPropertyChanged("Message");
                }
            }
        }

        private TaskPanelStatusEum status;
        /// <summary>
        /// 校对状态
        /// </summary>
        public TaskPanelStatusEum Status
        {
            get { return status; }
            set {
                if (value != status)
                {
                    status = value;
                    NotifyPropertyChanged("Status");
                }
            }
        }

        /// <summary>
        /// 取消指令
        /// </summary>
        public CommandBase CancelCommand { get; set; }

        /// <summary>
        /// 重新校对指令
        /// </summary>
        public CommandBase ReCorrectCommand { get; set; }

        private CommandBase reloginCommand;
        /// <summary>
        /// 重新登录命令
        /// </summary>
        public CommandBase ReloginCommand
        {
            get { return reloginCommand; }
            set { reloginCommand = value; }
        }

        public CorrectionFailedViewModel()
        {
            CancelCommand = new CommandBase();
            CancelCommand.CommandAction = DoCancelCorrect;

            ReCorrectCommand = new CommandBase();
            ReCorrectCommand.CommandAction = DoRecorrect;

            ReloginCommand = new CommandBase();
            ReloginCommand.CommandAction = DoRelogin;
        }

        /// <summary>
        /// 派发具体错误指令
        /// </summary>
        private void DispachErrorCommand()
        {
            // Checks run in order and use case-sensitive ordinal Contains. A message holding both
            // markers therefore goes to re-login, and one with only "Token" capitalised falls
            // through to a fresh correction. ErrorMessage must be non-null here.
            if (ErrorMessage.Contains("token"))
            {
                ReCorrectCommand.CommandAction = DoRelogin;
            }
            else if (ErrorMessage.Contains("立即升级"))
            {
                ReCorrectCommand.CommandAction = DoUpgrade;
            }
            else
            {
                ReCorrectCommand.CommandAction = DoRecorrect;
            }
           
        }

        private void DoCancelCorrect()
        {
            Host.Close();
            System.GC.Collect();
        }

        private void DoRecorrect()
        {
            // Starts over by adding a new correcting page, in normal mode, to the same host
            // window.
            Host.ViewModel.AddContent(new CorrectingView(Host, CorrectTypes.NormalCorrect), "", true);
        }

        /// <summary>
        /// 重新登录
        /// </summary>
        private void DoRelogin()
        {
            // Chooses the login UI by the configured business line; for any other value nothing
            // happens and the failed page stays shown.
            switch (App.Setting.Systemd.BizLine.GetValues<BizLines>())
            {
                case BizLines.WordPlus:
                    
                    var window = new IxtaTor.Views.Presentations.Windows.MainWindowV00();
                    var loginView = new UserLoginView(window);

                    window.ViewModel.AddContent(loginView, "", false);

                    // Opens a separate window of 814 by 450 holding the login view and blocks
                    // modally until it closes.
                    window.Width = 814;
                    window.Height = 450;
                    window.ShowDialog();
                    // Uses the field and sets the host's dialog result only after the login window
                    // has closed; the WordVersion branch leaves the host untouched.
                    host.DialogResult = true;
                    break;
                case BizLines.WordVersion:

                    // The using block disposes the form once its modal dialog returns.
                    using (frmLogin form = new frmLogin())
                    {
                        form.StartPosition = FormStartPosition.CenterScreen;
                        form.ShowDialog();
                    }

                    break;
            }
        }

        /// <summary>
        /// 升级
        /// </summary>
        private void DoUpgrade()
        {
            // Reached through ReCorrectCommand when the error text contained the upgrade marker.
            Host.ViewModel.AddContent(new UpgradeLevelView(Host), "", true);
        }
    }
}
