/*
 * View model behind the login dialog, supporting account/password, mail-code login for internal
 * accounts, SMS-code login and WeChat QR login through an embedded browser. Bound properties feed
 * the command CanExecute checks, and their setters ask WPF to re-query command availability. On
 * startup it restores the saved account and, if remembered, the decrypted password. Every login
 * path calls a blocking Service method and then branches on the result. On success it writes the
 * session to the settings through UpdateLoginSettings and closes the host window with a true
 * DialogResult. One shared one-second timer drives both resend countdowns.
 */
using Miniblink;
using Newtonsoft.Json;
using Serilog;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.CustomWords;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.Login;
using TortaZa.Views.Presentations.Page.Account;
using Quadalor_Common.Core.ApiCode.Common;

namespace TortaZa.ViewModels.Presentations.Page.Account
{
    public class UserLoginViewModel : NotifyBase
    {
        /// <summary>
        /// Window that hosts this view. Login success paths set its DialogResult and close it, and
        /// the PhoneNumberSMS and SMSCode setters use its Dispatcher, so it must be assigned before
        /// those run.
        /// </summary>
        public BaseWindow Host;

        /// <summary>
        /// The bound view. The PrivacyChecked setter uses its Dispatcher, and DoLoadControl drives
        /// its wxQRCode browser, so it must be set before either is used.
        /// </summary>
        public UserLoginView Control;

        /// <summary>
        /// 显示内部登陆选项
        /// </summary>
        private bool showInternalLogin = false;
        /// <summary>
        /// Raises no change notification, so the UI only sees the value present when bindings first
        /// read it.
        /// </summary>
        public bool ShowInternalLogin {
            get { return showInternalLogin; }
            set { showInternalLogin = value; }
        }
        /// <summary>
        /// 业务类型
        /// </summary>
        private BizLines bizLine;
        public BizLines BizLine {
            get { return bizLine; }
            set {
                bizLine = value;
                NotifyPropertyChanged("BizLine");
            }
        }

        /// <summary>
        /// 是否为密码登录
        /// </summary>
        private Boolean isPasswordLogin;
        public Boolean IsPasswordLogin
        {
            get { return isPasswordLogin; }
            set {
                if (value != isPasswordLogin)
                {
                    isPasswordLogin = value;
                    NotifyPropertyChanged("IsPasswordLogin");
                }
            }
        }

        /// <summary>
        /// 手机号/匿名登录名
        /// </summary>
        private String phoneNumber;

        [Required(ErrorMessage = "请输入登录账号")]
        public String PhoneNumber
        {
            get { return phoneNumber; }
            set
            {
                if (value != phoneNumber)
                {
                    phoneNumber = value;
                    NotifyPropertyChanged("PhoneNumber");
                    // Switches the form into internal mode when the account looks like letters,
                    // optional digits and then the fixed organisation mail domain. This is
                    // re-evaluated on every change, so editing the account away from that form
                    // turns internal mode off again.
                    IsInternal = System.Text.RegularExpressions.Regex.IsMatch(phoneNumber, @"^[a-zA-Z]+\d*@examplecorp(?:group)?.example$");
                    AddValidationColumn(nameof(PhoneNumber));
                }
            }
        }

        /// <summary>
        /// 登录密码
        /// </summary>
        private String password;
        [Required(ErrorMessage = "请输入登录密码")]
        public String Password
        {
            get { return password; }
            set
            {
                if (value != password)
                {
                    password = value;
                    NotifyPropertyChanged("Password");
                    // Every new password value is checked for a debug passphrase before validation
                    // runs.
                    cheatEntry(password);
                    AddValidationColumn(nameof(Password));
                }
            }
        }

        /// <summary>
        /// 是高墙内登陆
        /// </summary>
        private bool isInternal = false;
        public bool IsInternal { get => isInternal; set {
                isInternal = value;
                NotifyPropertyChanged("IsInternal");
            } }
        /// <summary>
        /// 邮箱验证码
        /// </summary>
        private string emailCode;
        /// <summary>
        /// Raises no change notification. CanDoLogin reads it for internal logins, so it only sees
        /// the value through the next command re-query.
        /// </summary>
        public string EmailCode { get => emailCode; set => emailCode = value; }
        /// <summary>
        /// 发送邮箱验证码文本
        /// </summary>
        private string sendEmailCodeText = "发送验证码";
        public string SendEmailCodeText { get { return sendEmailCodeText; } set { sendEmailCodeText = value; NotifyPropertyChanged("SendEmailCodeText"); } }

        /// <summary>
        /// 发送短信文本
        /// </summary>
        private String sendSmsCodeText = "发送验证码";
        public String SendSmsCodeText { get { return sendSmsCodeText; } set { sendSmsCodeText = value; NotifyPropertyChanged("SendSmsCodeText"); } }
        /// <summary>
        /// 用于短信登录的手机号
        /// </summary>
        private String phoneNumberSMS = null;
        [Required(ErrorMessage = "请输入正确格式手机号")]
        public String PhoneNumberSMS {
            get { return phoneNumberSMS; }
            set {
                if (value != phoneNumberSMS)
                {
                    phoneNumberSMS = value;
                    NotifyPropertyChanged("PhoneNumberSMS");
                    AddValidationColumn(nameof(PhoneNumberSMS));
                    // Marshalled to the host window's thread so CanDoSendSmsCode and CanDoLogin
                    // are re-evaluated as the number is typed.
                    Host.Dispatcher.Invoke(() => { CommandManager.InvalidateRequerySuggested(); });
                }
            }
        }        /// <summary>
        /// 显示用户协议
        /// </summary>
        private bool showPrivacyNotice = false;
        public bool ShowPrivacyNotice { get { return showPrivacyNotice; } set { showPrivacyNotice = value; NotifyPropertyChanged("ShowPrivacyNotice"); } }

        /// <summary>
        /// 用户协议选择
        /// </summary>
        private Boolean privacyChecked = false;
        public Boolean PrivacyChecked
        {
            get { return privacyChecked; }
            set
            {
                privacyChecked = value;
                // The privacy notice is the inverse of the checkbox: unchecking shows it and
                // checking hides it.
                ShowPrivacyNotice = !value;
                NotifyPropertyChanged("PrivacyChecked");
                // Every login path's CanExecute requires PrivacyChecked, so the login button
                // re-enables as soon as it is ticked.
                Control.Dispatcher.Invoke(() => { CommandManager.InvalidateRequerySuggested(); });
            }
        }
        /// <summary>
        /// 前端邮箱验证码倒计时
        /// </summary>
        private int emailCountDown = 0;
        /// <summary>
        /// Seconds left before another mail code may be requested. CanDoSendEmailCode only allows
        /// sending at 0, and OnCountDownEvent decrements it once per tick.
        /// </summary>
        public int EmailCountDown { get => emailCountDown; set { 
                emailCountDown = value;
                NotifyPropertyChanged("EmailCountDown");
            } }
        /// <summary>
        /// 前端短信验证码倒计时
        /// </summary>
        private int countDown = 0;
        /// <summary>
        /// Seconds left before another SMS code may be requested. DoSendSmsCode sets it to 60, and
        /// the shared timer counts it down.
        /// </summary>
        public int CountDown { get => countDown; set { 
                countDown = value;
                NotifyPropertyChanged("CountDown");
            } }
        /// <summary>
        /// 手机号/密码切换按钮是否可用
        /// </summary>
        private bool phoneSmsCorrect = false;
        public bool PhoneSmsCorrect { get => phoneSmsCorrect; set { phoneSmsCorrect = value; NotifyPropertyChanged("PhoneSmsCorrect"); } }
        /// <summary>
        /// 服务器返回短信验证码
        /// </summary>
        private string sMSCode = null;
        [Required(ErrorMessage = " ")]
        public string SMSCode {
            get { return sMSCode; }
            set
            {
                if (value != sMSCode)
                {
                    sMSCode = value;
                    AddValidationColumn(nameof(SMSCode));
                    NotifyPropertyChanged("SMSCode");
                    Host.Dispatcher.Invoke(() => { CommandManager.InvalidateRequerySuggested(); });
                }
            }
        }
        /// <summary>
        /// 前天验证码自动倒计时
        /// </summary>
        public System.Timers.Timer CountDownTimer { get; set; } = new System.Timers.Timer();
        /// <summary>
        /// 登录按钮命令
        /// </summary>
        private CommandBase<WxLoginModel> loginCommand;
        /// <summary>
        /// Takes a WxLoginModel parameter. A non-null model selects WeChat login, while null (the
        /// login button) falls through to the mode-based paths in DoLogin.
        /// </summary>
        public CommandBase<WxLoginModel> LoginCommand { get => loginCommand; set => loginCommand = value; }

        /// <summary>
        /// 发送校验码按钮命令
        /// </summary>
        private CommandBase sendSmsCodeCommand;
        public CommandBase SendSmsCodeCommand { get { return sendSmsCodeCommand; } set { sendSmsCodeCommand = value; NotifyPropertyChanged("SendSmsCodeCommand"); } }
        private CommandBase sendEmailCodeCommand = new CommandBase();
        public CommandBase SendEmailCodeCommand { get => sendEmailCodeCommand; set => sendEmailCodeCommand = value; }


        /// <summary>
        /// 查看协议按钮命令
        /// </summary>
        private CommandBase openPrivacyCommand;
        public CommandBase OpenPrivacyCommand { get { return openPrivacyCommand; } set { openPrivacyCommand = value; NotifyPropertyChanged("OpenPrivacyCommand"); } }    

        private CommandBase openInternalLoginWindowCommand = new CommandBase();
        public CommandBase OpenInternalLoginWindowCommand { get => openInternalLoginWindowCommand; set { openInternalLoginWindowCommand = value; NotifyPropertyChanged(nameof(OpenInternalLoginWindowCommand)); } }

        /// <summary>
        /// Counts DocumentReady events from the QR browser. Only the second one reveals the
        /// control.
        /// </summary>
        private int documentLoadCount = 0;
     /// <summary>
     /// 微信登录页面加载
     /// </summary>
        private CommandBase loadControlCommand;
        public CommandBase LoadControlCommand { get { return loadControlCommand; } set { loadControlCommand = value; NotifyPropertyChanged("LoadControlCommand"); } }
        /// <summary>
        /// 接口层对象初始化
        /// </summary>
        public UserLoginViewModel()
        {
            // Password mode is set first, because CanDoLogin and the countdown text reset both
            // branch on it.
            IsPasswordLogin = true; //缺省为密码登录
            //业务类型
            BizLine = App.Setting.Systemd.BizLine.GetValues<BizLines>();
            //登录类型
            ClientLoginTypes loginType = App.Setting.UserInfo.LoginType.GetValues<ClientLoginTypes>();

            if(!String.IsNullOrEmpty(App.Setting.UserInfo.Email.Values))
            {
                // Assigning through the property also recomputes IsInternal, so a saved internal
                // account reopens in internal mode.
                PhoneNumber = App.Setting.UserInfo.Email.Values;
            }

            // Remember is checked for null before GetValue so a missing setting counts as not
            // remembered.
            if (App.Setting.UserInfo.Remember.Values is not null && App.Setting.UserInfo.Remember.GetValue() )
            {
                string PreInfo = App.Setting.UserInfo.Password.Values;
                // Stored passwords carry the ten-character "Encrypted:" prefix. Requiring Length >
                // 10 ensures there is ciphertext after it, and Substring(10) removes the prefix
                // before decryption.
                if (PreInfo.StartsWith("Encrypted:") && PreInfo.Length > 10)
                    Password = UnprotectPassword(PreInfo.Substring(10));
            }

            CountDownTimer.Enabled = false;
            // Ticks every 1000 ms and keeps repeating (AutoReset), but stays disabled until a code
            // is sent.
            CountDownTimer.Interval = 1000;
            CountDownTimer.Elapsed += new ElapsedEventHandler(OnCountDownEvent);
            CountDownTimer.AutoReset = true;

            //发送短信验证码
            SendSmsCodeCommand = new CommandBase();
            SendSmsCodeCommand.CommandAction = DoSendSmsCode;
            SendSmsCodeCommand.CanExecuteFunc = CanDoSendSmsCode;

            SendEmailCodeCommand.CommandAction = DoSendEmailCode;
            SendEmailCodeCommand.CanExecuteFunc = CanDoSendEmailCode;

            //打开用户协议网页
            OpenPrivacyCommand = new CommandBase();
            OpenPrivacyCommand.CommandAction = DoOpenPrivacy;

            //加载微信登录页面
            LoadControlCommand = new CommandBase();
            LoadControlCommand.CommandAction = DoLoadControl;

            //登录按钮
            LoginCommand = new CommandBase<WxLoginModel>();
            LoginCommand.CommandAction = DoLogin;
            LoginCommand.CanExecuteFunc = CanDoLogin;

            OpenInternalLoginWindowCommand.CommandAction = DoOpenInternalLoginWindow;


        }


        /// <summary>
        /// 根据登录类型刷新缓存中对应的值
        /// </summary>
        /// <param name="email">邮箱/账号</param>
        /// <param name="password">密码</param>
        /// <param name="username">用户名</param>
        /// <param name="loginType">0微信 1手机 2账号 3高墙</param>
        public static async void UpdateLoginSettings(String email, String password, String username, bool rememberme, bool autologin, ClientLoginTypes loginType = ClientLoginTypes.account)
        {
            try
            {
                Log.Information("UpdateLoginSettings start");
                App.Setting.UserInfo.Email.Values = email;
                // The password is only kept when rememberme is true, stored as the "Encrypted:"
                // prefix plus DPAPI ciphertext. Otherwise an empty string overwrites any earlier
                // saved password.
                App.Setting.UserInfo.Password.Values = rememberme is true ? $"Encrypted:{ProtectPassword(password)}" : "";
                App.Setting.UserInfo.Username.Values = username;
                App.Setting.UserInfo.Remember.Values = rememberme is true ? "true" : "false";
                App.Setting.UserInfo.AutoLogin.Values = autologin is true ? "true" : "false";
                // Token, word limit, id and version are read from Service.LoginedUser, so this
                // relies on that holding the account that has just logged in.
                App.Setting.UserInfo.Token.Values = Service.LoginedUser.Token;
                App.Setting.UserInfo.MaxWordLimit.Values = Service.LoginedUser.MaxTextNumRestrict.ToString();
                // An empty or null Id is stored as an empty string.
                App.Setting.UserInfo.UserId.Values = String.IsNullOrEmpty(Service.LoginedUser.Id) ? "" : Service.LoginedUser.Id.ToString();
                App.Setting.UserInfo.LoginType.Values = loginType.ToString();
                App.Setting.UserInfo.Version.Values = Service.LoginedUser.Version.ToString();
                SettingHelper.Save();
                // Any exception while writing or saving settings is logged and swallowed, so
                // callers still close the dialog as logged in.
                App.LoadMistakeType(true);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            Log.Information("UpdateLoginSettings end");
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise the UTF-8 bytes are encrypted with
        /// Windows DPAPI for the current user and Base64-encoded, so only the same Windows user can
        /// read the result back.
        /// </summary>
        private static string ProtectPassword(string value)
        {
            if (String.IsNullOrEmpty(value)) return value;
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(value), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// Reverses ProtectPassword. If the text is not valid Base64, or DPAPI cannot decrypt it
        /// (for example under another Windows user), the input string is returned as it stands
        /// instead of throwing.
        /// </summary>
        internal static string UnprotectPassword(string value)
        {
            try
            {
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return value;
            }
            catch (CryptographicException)
            {
                return value;
            }
        }
        /// <summary>
        /// Only values starting with the marker character are examined. The marker is stripped from
        /// the whole string before the comparison.
        /// </summary>
        private void cheatEntry(string cheats)
        {
            if (cheats.StartsWith("Ж")){
                cheats = cheats.Replace("Ж", "");
                switch(cheats)
                {
                    case "塔卡拉普特，特特隆波，普皮利特帕罗":
                        // Toggles DebugMode in the settings and then reads it back. The resulting
                        // value shows and enables, or hides and disables, three ribbon buttons
                        // together.
                        App.Setting.Systemd.DebugMode.Values = (!App.Setting.Systemd.DebugMode.GetValue()).ToString();
                        var visible = App.Setting.Systemd.DebugMode.GetValue();
                        Globals.Ribbons.Quadalor_Menu.buttonGetFormula.Visible = visible;
                        Globals.Ribbons.Quadalor_Menu.buttonGetLog.Visible = visible;
                        Globals.Ribbons.Quadalor_Menu.buttonGetUpload.Visible = visible;
                        Globals.Ribbons.Quadalor_Menu.buttonGetFormula.Enabled = visible;
                        Globals.Ribbons.Quadalor_Menu.buttonGetLog.Enabled = visible;
                        Globals.Ribbons.Quadalor_Menu.buttonGetUpload.Enabled = visible;
                        break;
                }
            }
        }

        /// <summary>
        /// 展示微信绑定窗口
        /// </summary>
        private void showBindWxWindow(string wechatToken)
        {
            // Opens a modal 466×436 binding dialog for a WeChat account that has no linked user
            // yet, passing the token the server returned.
            MainWindowV00 window = new MainWindowV00();
            var viewModel = new UserLoginBindingViewModel(wechatToken);
            var control = new UserLoginBindingView { DataContext = viewModel };
            viewModel.Control = control;
            viewModel.Host = window;
            window.ViewModel.AddContent(control);
            window.Width = 466;
            window.Height = 436;
            // Only a true result from the binding dialog counts as logged in and closes the login
            // window. Cancelling leaves the login dialog open.
            if (window.ShowDialog() == true)
            {
                Host.DialogResult = true;
                Host.Close();
            }
        }

        /// <summary>
        ///微信登录
        /// </summary>
        private void loginByWxCode(WxLoginModel wxCode)
        {
            // Blocks on the task's Result, so the calling thread waits for the server reply.
            UserAuthResult result = Service.LoginByWXCode(wxCode.WxCode).Result;
            if (result != null)
            {
                if (result.code == ReturnCode.AllSuccessed){
                    // A complete account needs both a token and an id. If either is missing, the
                    // account is sent to the binding window with whatever token came back.
                    if (!String.IsNullOrEmpty(result.account.Token) && !String.IsNullOrEmpty(result.account.Id))
                    {
                        // WeChat logins store no account or password but mark remember and
                        // auto-login as true.
                        UpdateLoginSettings("", "", result.account.Name, true, true, ClientLoginTypes.wechat);
                        Host.DialogResult = true;
                        Host.Close();
                    }
                    else
                    {
                        showBindWxWindow(result.account.Token);
                    }
                }
                else{
                    MessageBox.Show(result.GetMessage(), "校对通", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else{
                MessageBox.Show("登录失败，网络错误或服务器忙！", "校对通", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// 验证码登录
        /// </summary>
        private void loginBySMSCode()
        {
            // Blocks the caller until the SMS login request finishes.
            UserAuthResult result = Service.LoginBySMSCode(PhoneNumberSMS, SMSCode).Result;
            if (result != null)
            {
                if (result.code == ReturnCode.AllSuccessed)
                {
                    // A success code without a token shows nothing and leaves the dialog open.
                    if (!String.IsNullOrEmpty(result.account.Token))
                    {
                        UpdateLoginSettings(PhoneNumberSMS, "", result.account.Name, true, true, ClientLoginTypes.phoneNumber);
                        // The host is cast to MainWindowV00 here. Any other host type yields null
                        // and the following lines throw.
                        var window = Host as MainWindowV00;
                        window.DialogResult = true;
                        window.Close();
                    }
                }
                else
                {
                    MessageBox.Show(result.GetMessage(), "校对通", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show("登录失败，网络错误或服务器忙！", "校对通", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void login()
        {
            // Blocks the caller until the password login request finishes.
            UserAuthResult result = Service.Login(PhoneNumber, Password).Result;
            if (result != null)
            {
                if (result.code == ReturnCode.AllSuccessed)
                {
                    if (!String.IsNullOrEmpty(result.account.Token))
                    {
                        // Passes remember as true, so the plain password is saved DPAPI-encrypted
                        // for the next launch.
                        UpdateLoginSettings(PhoneNumber, password, result.account.Name, true, true, ClientLoginTypes.account);
                        var window = Host as MainWindowV00;
                        window.DialogResult = true;
                        window.Close();
                    }
                    else
                    {
                        // A success code without a token is only logged, and the dialog stays
                        // open.
                        Log.Information("Token empty");
                    }
                }
                else
                {
                    MessageBox.Show(result.GetMessage(), "校对通", MessageBoxButton.OK, MessageBoxImage.Error);
                    Log.Warning("Code error");
                }
            }
            else
            {
                MessageBox.Show("登录失败，网络错误或服务器忙！", "校对通", MessageBoxButton.OK, MessageBoxImage.Error);
                Log.Warning("Result empty");
            }
        }
        private void InternalLogin()
        {
            // Internal accounts log in through the same SMS-code endpoint, sending the account and
            // the mail code instead of a phone number and SMS code.
            UserAuthResult result = Service.LoginBySMSCode(PhoneNumber, EmailCode).Result;
            if (result is not null)
            {
                if (result.code == ReturnCode.AllSuccessed)
                {
                    if (!String.IsNullOrEmpty(result.account.Token))
                    {
                        // Saved with the inLan login type. The password field is passed too, so
                        // whatever is in it is stored encrypted.
                        UpdateLoginSettings(PhoneNumber, password, result.account.Name, true, true, ClientLoginTypes.inLan);
                        var window = Host as MainWindowV00;
                        window.DialogResult = true;
                        window.Close();
                    }
                }
                else
                {
                    MessageBox.Show(result.GetMessage(), "校对通", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                MessageBox.Show("登录失败，网络错误或服务器忙！", "校对通", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }


        /// <summary>
        /// 触发登录状态查询
        /// </summary>
        private void DoLogin(WxLoginModel model)
        {
            // Choice of path: a WxLoginModel (from the QR redirect) always means WeChat. Otherwise
            // password mode splits into internal or account login on IsInternal, and SMS mode uses
            // loginBySMSCode.
            if (model != null)
            {
                loginByWxCode(model);
            }
            else
            {
                if (IsPasswordLogin)
                {
                    if (isInternal)
                    {
                        InternalLogin();
                    }
                    else
                    {
                        login();
                    }

                }
                else
                {
                    loginBySMSCode();
                }
            }
        }

        /// <summary>
        /// Mirrors DoLogin's branches. Each needs the privacy box ticked plus the two fields that
        /// path sends: account and password, account and mail code, or phone and SMS code.
        /// </summary>
        private bool CanDoLogin(){
            if (IsPasswordLogin)
            {
                if (!isInternal)
                {
                    return PrivacyChecked && !String.IsNullOrEmpty(PhoneNumber) && !String.IsNullOrEmpty(Password);
                }
                else
                {
                    return PrivacyChecked && !String.IsNullOrEmpty(PhoneNumber) && !String.IsNullOrEmpty(EmailCode);
                }
            }
            else
            {
                return PrivacyChecked && !String.IsNullOrEmpty(PhoneNumberSMS) && !String.IsNullOrEmpty(SMSCode);
            }
                
        }

        private void DoSendEmailCode() { 
            // Blocks until the server answers. The countdown only starts when the result is
            // non-null with a success code.
            var result = Service.GetEmailCode(phoneNumber).Result;
            if(result is null || result.code != ReturnCode.AllSuccessed){
                // Shows the server's message when there is a result, and a generic network message
                // when the result is null.
                QuadalorMessageBox.Fail(result?.GetMessage() ?? "发送失败，网络错误或服务器忙！", true, "提示", 360, 210);
                return;
            }
            EmailCountDown = 60;
            CountDownTimer.Enabled = true;
        }

        private bool CanDoSendEmailCode(){
            // Sending is blocked while a countdown runs, and only allowed for an account matching
            // the same internal-domain pattern used by the PhoneNumber setter.
            return EmailCountDown == 0 && !String.IsNullOrEmpty(phoneNumber) && System.Text.RegularExpressions.Regex.IsMatch(phoneNumber, @"^[a-zA-Z]+\d*@examplecorp(?:group)?.example$");
        }
        /// <summary>
        /// 触发发送验证码
        /// </summary>
        public void DoSendSmsCode()
        {
            // The resend countdown starts before the request is made, whether or not the request
            // succeeds.
            CountDown = 60;
            CountDownTimer.Enabled = true;
            //手机验证码需要用户协议判断
            if (!PrivacyChecked) ShowPrivacyNotice = true;
           
            Service.GetSMSCode(PhoneNumberSMS, "1");
        }

        public bool CanDoSendSmsCode(){
            // The pattern requires a run of eleven digits starting with 1 followed by 3–9. Null
            // numbers and running countdowns disable the button.
            return CountDown == 0 && phoneNumberSMS != null && System.Text.RegularExpressions.Regex.IsMatch(phoneNumberSMS, @"1[3-9]\d{9}");
        }

        public void DoOpenPrivacy(){
            Quadalor_Common.Util.Web.OpenInBrowser("https://www.examplecorp.example/private");
        }

        public void DoLoadControl()
        {
            Console.WriteLine(111);
            // Exposes this view model to the page's script as its global object.
            Control.wxQRCode.GlobalObjectJs = this;
            string url = $@"https://jdt.examplecorp.example/download_cj/office/wwwroot/login.html";
            Control.wxQRCode.LoadUri(url);
            // CSP checking is turned off for the login page just loaded, before the URL and
            // document handlers are attached.
            Control.wxQRCode.SetCspCheckEnable(false);
            Control.wxQRCode.UrlChanged += wxQRCode_UrlChanged;
            Control.wxQRCode.DocumentReady += WxQRCode_DocumentReady;
        }

        private void WxQRCode_DocumentReady(object sender, DocumentReadyEventArgs e)
        { 
            documentLoadCount++;
            // Only the second DocumentReady reveals the browser. After a 500 ms wait off the UI
            // thread, the visibility change is dispatched back to the application's UI thread.
            if (documentLoadCount == 2)
            {
                Task.Run(() => {
                    Thread.Sleep(TimeSpan.FromMilliseconds(500));
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Control.wxQRCode.Visibility = Visibility.Visible;
                    });
                });
            }
        }

        private void DoOpenInternalLoginWindow(){
            // Replaces the host's content with the internal login view, re-initialises the host
            // view model and resizes the window to 814×450.
            var internalLoginView = new InternalUserLoginView(Host);
            var window = Host as MainWindowV00;
            window.ViewModel.AddContent(internalLoginView);
            window.ViewModel.Initialize();
            Host.Width = 814;
            Host.Height = 450;
        }

        /// <summary>
        /// 轮询微信回传code
        /// </summary>
        private void wxQRCode_UrlChanged(object sender, UrlChangedEventArgs e)
        {
            string url = e.Url;
            // Only redirects to the fixed local callback address that also mention "code" are
            // handled.
            if (url.Contains("http://127.0.0.1:5500") && url.Contains("code"))
            {
                string[] urlCutchs = url.Split('&');
                // The URL is split on '&', and the first segment containing "code" wins. Its text
                // after the last '=' is the code, so "...?code=abc&state=x" gives "abc".
                var CodeField = urlCutchs.ToList().Where(x => x.Contains("code")).FirstOrDefault();
                if (CodeField is not null)
                {
                    string ConvertCode = CodeField.Split('=').LastOrDefault();
                    if (!string.IsNullOrEmpty(ConvertCode))
                    {
                        // The code goes through LoginCommand so DoLogin takes the WeChat path. The
                        // browser then steps back off the callback page.
                        LoginCommand.Execute(new WxLoginModel(Control.wxQRCode, ConvertCode));
                        Control.wxQRCode.GoBack();
                    }
                }
            }
        }
        /// <summary>
        /// 倒计时
        /// </summary>
        private void OnCountDownEvent(Object source, ElapsedEventArgs e)
        {
            // When a countdown is already 0, its button text goes back to the default. Which text
            // is reset depends on the current mode: mail in password mode, SMS otherwise.
            if (isPasswordLogin)
            {
                if(EmailCountDown == 0){
                    SendEmailCodeText = "发送验证码";
                }
            }
            else
            {
                if (CountDown == 0)
                {
                    SendSmsCodeText = "发送验证码";
                }
            }
            // Each tick shows the current value and then decrements it. Starting from 60, the tick
            // that shows "1秒后重发" leaves 0, and the next tick resets the text.
            if (CountDown > 0)
            {
                SendSmsCodeText = String.Format("{0}秒后重发", CountDown);
                CountDown -= 1;
            }
            // The mail countdown runs independently of the SMS countdown on the same timer, so
            // both can be counting at once.
            if (EmailCountDown > 0)
            {
                SendEmailCodeText = String.Format("{0}秒后重发", EmailCountDown);
                EmailCountDown -= 1;
            }
        }

        /// <summary>
        /// true：有效token
        /// 匿名登录不用判断网络情况
        /// </summary>
        public static bool CheckToken()
        {
            bool ret = true;
            // The network check only runs for the wor, none and essay medium lines. Every other
            // line returns true without contacting the server.
            if (App.Setting.Systemd.MediumLine.GetValues<MediumLines>() == MediumLines.wor || App.Setting.Systemd.MediumLine.GetValues<MediumLines>() == MediumLines.none || App.Setting.Systemd.MediumLine.GetValues<MediumLines>() == MediumLines.essay)
            {
                CustomWordListResult apiRet = Service.GetWordList(CustomizeWordTypes.trusted, "",null).Result;
                // The token counts as valid when a result came back, its code is not 500, and its
                // message does not mention "token" in any letter case.
                if (apiRet is not null && apiRet.code != 500 && apiRet.GetMessage().ToLower().IndexOf("token") < 0)
                {
                    ret = true;
                }
                else
                {
                    // 退出
                    Service.LoginedUser = null;
                    // An invalid token clears the logged-in user before returning false.
                    ret = false;
                }
            }
            return ret;
        }
    }
}
