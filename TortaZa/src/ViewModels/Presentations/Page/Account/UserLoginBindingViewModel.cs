/*
 * Drives the dialog that binds a phone number to a WeChat sign-in: the user enters a phone number,
 * requests an SMS code, accepts the privacy terms and types the code. Sending starts a one-second
 * timer counting down from 60, and the send command stays disabled while it runs. The binding
 * command is enabled only when privacy is checked and both the phone number and the code are
 * filled in. Binding calls the service with the phone, the code and a token taken from the command
 * parameter. On success it saves the login settings and closes Host with a true result.
 */
using System;
using System.CodeDom;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.Account;
using TortaZa.Views.Presentations.Page.Account;
using Quadalor_Common.Core.ApiCode.Common;

namespace TortaZa.ViewModels.Presentations.Page.Account
{
    public class UserLoginBindingViewModel : NotifyBase
    {
        public MainWindowV00 Host;
        public UserLoginBindingView Control;

        private string sendSmsCodeText = "发送验证码";
        private CommandBase sendSmsCodeCommand;
        private string phoneNumberSMS = null;
        private bool showPrivacyNotice = false;
        private bool phoneSmsCorrect = false;
        private string sMSCode = null;
        private bool privacyChecked;
        private int countDown;
        private string wechatToken;
        /// <summary>
        /// Raises Elapsed on a thread-pool thread rather than the UI thread, so OnCountDownEvent
        /// marshals the command requery through the dispatcher.
        /// </summary>
        public System.Timers.Timer CountDownTimer { get; set; } = new System.Timers.Timer();

        /// <summary>
        /// Leaves the timer unhooked and SendSmsCodeCommand null; sending and the countdown are set
        /// up only by the token constructor.
        /// </summary>
        public UserLoginBindingViewModel(){}
        public UserLoginBindingViewModel(string wechatToken)
        {
            // AutoReset with a 1000 ms interval makes the timer tick every second until
            // OnCountDownEvent disables it.
            this.CountDownTimer.Enabled = false;
            this.CountDownTimer.Interval = 1000;//定义时间间隔为1s
            this.CountDownTimer.Elapsed += OnCountDownEvent;
            this.CountDownTimer.AutoReset = true;

            WechatToken = wechatToken;
            SendSmsCodeCommand = new CommandBase();
            SendSmsCodeCommand.CommandAction = DoSendSmsCode;
            SendSmsCodeCommand.CanExecuteFunc = CanDoSendSmsCode;
        }

        #region 1、微信扫码绑定后的登录方式
        /// <summary>
        /// Blocks on the service call through Result, then takes one of four outcomes. A null
        /// result shows a network error, and a non-success code shows the server's message. Success
        /// without both a token and an id shows a generic failure. Otherwise the login settings are
        /// saved and the host closes with true.
        /// </summary>
        private void BoundPhone(string token)
        {
            // 第三方微信登录绑定到当前账号
            var result = Service.LoginByWXCodeBindPhone(this.PhoneNumberSMS, this.SMSCode, token).Result;
            if (result != null)
            {
                if (result.code == ReturnCode.AllSuccessed)
                {
                    if (!string.IsNullOrEmpty(result.account.Token) && !string.IsNullOrEmpty(result.account.Id))
                    {
                        // Stores the phone number and the returned account name, with an empty
                        // second argument and login type Other.
                        UserLoginViewModel.UpdateLoginSettings(this.PhoneNumberSMS, "",
                            result.account.Name, true, true, ClientLoginTypes.Other);
                        this.Host.DialogResult = true;
                        this.Host.Close();
                    }
                    else
                    {
                        MessageBox.Show(string.Format("绑定失败，{0}", "请稍后重试或至官网绑定微信"), 
                            App.Setting.Systemd.ProductName.Values, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                    MessageBox.Show(string.Format("绑定失败，{0}", result.message),
                        App.Setting.Systemd.ProductName.Values, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
                MessageBox.Show(string.Format("绑定失败，网络错误或服务器忙！"),
                    App.Setting.Systemd.ProductName.Values, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        #endregion

        
        /// <summary>
        /// Builds a new command object on every read, and its CanExecuteFunc reads the current
        /// property values each time. The token comes from the command parameter, not from
        /// WechatToken, and a null parameter makes the action do nothing.
        /// </summary>
        public ICommand BindingCommand
        {
            get
            {   return new CommandBase<Object>()
                { CommandAction = (param) => { if (param != null) { BoundPhone(param as string); } },
                    CanExecuteFunc = () =>
                        this.PrivacyChecked && !string.IsNullOrEmpty(this.PhoneNumberSMS) && !string.IsNullOrEmpty(this.SMSCode)
                };
            }
        }


        public CommandBase SendSmsCodeCommand
        {
            get => sendSmsCodeCommand;
            set
            {
                sendSmsCodeCommand = value;
                NotifyPropertyChanged("SendSmsCodeCommand");
            }
        }

        /// <summary>
        /// CountDown is set to 60 and the timer started before the request goes out, so
        /// CanDoSendSmsCode turns false at once. An unchecked privacy box here only raises the
        /// notice.
        /// </summary>
        public void DoSendSmsCode()
        {
            CountDown = 60;
            this.CountDownTimer.Enabled = true;
            if (!PrivacyChecked)
                this.ShowPrivacyNotice = true;
            Service.GetSMSCode(this.PhoneNumberSMS,"2");
        }

        public bool CanDoSendSmsCode()
        {
            // Sending is allowed only when no countdown is running and the phone text contains a
            // 1, then a digit from 3 to 9, then nine more digits.
            return CountDown == 0 && phoneNumberSMS != null && Regex.IsMatch(phoneNumberSMS, "1[3-9]\\d{9}");
        }
        /// <summary>
        /// Each tick shows the current value and then decrements it. After a send, the first tick
        /// shows 60 and the sixtieth shows 1, leaving 0. The next tick stops the timer, restores
        /// the label and requeries so that the send button re-enables.
        /// </summary>
        void OnCountDownEvent(object source, System.Timers.ElapsedEventArgs e)
        {
            if (CountDown == 0)
            {
                this.CountDownTimer.Enabled = false;
                SendSmsCodeText = "发送验证码";
                // CommandManager requery has to run on the UI thread, which is why the timer
                // thread calls it through the dispatcher.
                Control.Dispatcher.Invoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
            }
            else
            {
                SendSmsCodeText = string.Format("{0}秒后重发", CountDown);
                CountDown--;
            }
        }
        public string SendSmsCodeText
        {
            get => sendSmsCodeText;
            set
            {
                sendSmsCodeText = value;
                NotifyPropertyChanged("SendSmsCodeText");
            }
        }

        [Required(ErrorMessage = "请输入正确格式手机号")]
        public string PhoneNumberSMS
        {
            get => phoneNumberSMS;
            set
            {
                // An equal value returns early, skipping validation, notification and the
                // dispatcher call.
                if (value != phoneNumberSMS)
                {
                    this.phoneNumberSMS = value;
                    NotifyPropertyChanged("PhoneNumberSMS");
                    AddValidationColumn("PhoneNumberSMS");
                    // The requery makes WPF re-evaluate CanDoSendSmsCode and the binding command's
                    // CanExecuteFunc. Control must be set before this setter runs, or this line
                    // throws.
                    Control.Dispatcher.Invoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                }
            }
        }

        public bool ShowPrivacyNotice
        {
            get => showPrivacyNotice;
            set
            {
                showPrivacyNotice = value;
                NotifyPropertyChanged("ShowPrivacyNotice");
            }
        }

        public bool PrivacyChecked
        {
            get => privacyChecked;
            set
            {
                privacyChecked = value;
                // Unchecking shows the privacy notice and checking hides it.
                this.ShowPrivacyNotice = !value;
                NotifyPropertyChanged("PrivacyChecked");
                Control.Dispatcher.Invoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
            }
        }

        /// <summary>
        /// Zero means no countdown is running. It starts at the default of 0, so the first send is
        /// allowed as soon as the phone number matches.
        /// </summary>
        public int CountDown
        {
            get => countDown;
            set
            {
                countDown = value;
                NotifyPropertyChanged("CountDown");
            }
        }

        public bool PhoneSmsCorrect
        {
            get => phoneSmsCorrect;
            set
            {
                phoneSmsCorrect = value;
                NotifyPropertyChanged("PhoneSmsCorrect");
            }
        }

        [Required(ErrorMessage = "")]
        public string SMSCode
        {
            get => sMSCode;
            set
            {
                if (value != sMSCode)
                {
                    sMSCode = value;
                    AddValidationColumn("SMSCode");
                    NotifyPropertyChanged("SMSCode");
                    Control.Dispatcher.Invoke(new Action(() => { CommandManager.InvalidateRequerySuggested(); }));
                }
            }
        }

        /// <summary>
        /// Stored by the constructor; BoundPhone does not read it.
        /// </summary>
        public string WechatToken
        {
            get => wechatToken;
            set
            {
                wechatToken = value;
                NotifyPropertyChanged("WechatToken");
            }
        }
    }
}
