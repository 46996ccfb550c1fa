/*
 * Backs an internal-user sign-in page where the user enters an account name, asks the server to
 * email a one-time code, then signs in with that code. The constructor restores stored
 * credentials, sets up a one-second countdown timer and wires three commands. Sending a code
 * starts CountDown at 60. Each timer tick lowers it until it reaches zero, then the timer stops,
 * the button caption is reset and command availability is re-queried so sending is allowed again.
 * Signing in appends a fixed domain suffix to Account, saves the login settings on success and
 * closes the host window with a true dialog result.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Account;
using Quadalor_Common.Core;
using Quadalor_Common.Core.ApiCode.Common;

namespace TortaZa.ViewModels.Presentations.Page.Account
{
	public class InternalUserLoginViewModel :NotifyBase
	{
		/// <summary>
		/// Window hosting this page. The Account and SMSCode setters and the timer tick use its
		/// Dispatcher, and login and DoOpenStandardLoginView cast it to MainWindowV00, so it must
		/// be set before any of these run.
		/// </summary>
		private BaseWindow host;

		public BaseWindow Host
		{
			get
			{
				return this.host;
			}
			set
			{
				this.host = value;
			}
		}

		private InternalUserLoginView control;
		public InternalUserLoginView Control
		{
			get
			{
				return this.control;
			}
			set
			{
				this.control = value;
			}
		}

		/// <summary>
		/// Caption for the send-code button. The timer tick replaces it with countdown text and
		/// restores this starting value when the count reaches zero.
		/// </summary>
		private string sendSmsCodeText = "发送验证码";
		private string phoneNumber;
		[Required(ErrorMessage = "请输入登录账号")]
		public string PhoneNumber
		{
			get
			{
				return this.phoneNumber;
			}
			set
			{
				// Only a real change notifies and registers the column through
				// AddValidationColumn, so assigning the same value again does nothing.
				if (value != this.phoneNumber)
				{
					this.phoneNumber = value;
					NotifyPropertyChanged("PhoneNumber");
					AddValidationColumn("PhoneNumber");
				}
			}
		}

		private string password;
		[Required(ErrorMessage = "请输入登录密码")]
		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				if (value != this.password)
				{
					this.password = value;
					NotifyPropertyChanged("Password");
					AddValidationColumn("Password");
				}
			}
		}

		public string SendSmsCodeText
		{
			get
			{
				return this.sendSmsCodeText;
			}
			set
			{
				this.sendSmsCodeText = value;
				NotifyPropertyChanged("SendSmsCodeText"); 
			}
		}

		private string account = null;

		/// <summary>
		/// The pattern accepts letters followed only by optional digits: "abc12" passes, while
		/// "12abc" and "a.b" fail. CanDoSendSmsCode asks GetIsValid("Account") before allowing a
		/// send.
		/// </summary>
		[Required(ErrorMessage = "蜜度账号不能为空！"), RegularExpression(@"^[a-zA-Z]+\d*$", ErrorMessage = "请输入正确格式的邮箱账号！")]
		public string Account
		{
			get
			{
				return this.account;
			}
			set
			{
				if (value != this.account)
				{
					this.account = value;
					NotifyPropertyChanged("Account");
					AddValidationColumn("Account");
					//强制重新判断CanDoClick
					Host.Dispatcher.Invoke(() =>
					{
						// CommandManager only re-queries CanExecute on its own triggers. Raising
						// it here through the UI dispatcher re-evaluates CanDoLogin and
						// CanDoSendSmsCode as soon as the text changes.
						CommandManager.InvalidateRequerySuggested();
					});
				}
			}
		}

		/// <summary>
		/// Seconds left before another code may be sent. CanDoSendSmsCode allows sending only while
		/// this is zero.
		/// </summary>
		private int countDown;

		public int CountDown
		{
			get
			{
				return this.countDown;
			}
			set
			{
				this.countDown = value;
				NotifyPropertyChanged("CountDown");
			}
		}

		/// <summary>
		/// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the tick
		/// handler passes the requery through Host.Dispatcher.
		/// </summary>
		public Timer CountDownTimer { get; set; } = new Timer();

		private bool phoneSmsCorrect = false;
		public bool PhoneSmsCorrect
		{
			get
			{
				return this.phoneSmsCorrect;
			}
			set
			{
				this.phoneSmsCorrect = value;
				NotifyPropertyChanged("PhoneSmsCorrect");
			}
		}
		private string sMSCode = null;

		/// <summary>
		/// Required with a blank message, so an empty code counts as invalid without showing any
		/// text.
		/// </summary>
		[Required(ErrorMessage = " ")]
		public string SMSCode
		{
			get
			{
				return this.sMSCode;
			}
			set
			{
				if (value != this.sMSCode)
				{
					this.sMSCode = value;
					AddValidationColumn("SMSCode");
					NotifyPropertyChanged("SMSCode");
					//强制重新判断CanDoClick
					Host.Dispatcher.Invoke(() =>
					{
						CommandManager.InvalidateRequerySuggested();
					});
				}
			}
		}

		/// <summary>
		/// 命令：执行登录命令
		/// </summary>
		CommandBase loginCommand = new CommandBase();
		public CommandBase LoginCommand
		{
			get
			{
				return this.loginCommand;
			}
			set
			{
				this.loginCommand = value;
			}
		}

		private CommandBase sendSmsCodeCommand = new CommandBase();
		public CommandBase SendSmsCodeCommand
		{
			get
			{
				return this.sendSmsCodeCommand;
			}
			set
			{
				this.sendSmsCodeCommand = value;
				NotifyPropertyChanged("SendSmsCodeCommand");
			}
		}

		private CommandBase openStandardLoginViewCommand = new CommandBase();
		public CommandBase OpenStandardLoginViewCommand
		{
			get
			{
				return this.openStandardLoginViewCommand;
			}
			set
			{
				this.openStandardLoginViewCommand = value;
				NotifyPropertyChanged("OpenStandardLoginViewCommand");
			}
		}
		#region InitMethod

		public InternalUserLoginViewModel()
		{
			ClientLoginTypes loginType = App.Setting.UserInfo.LoginType.GetValues<ClientLoginTypes>();
			{
				// Prefills the first field from the stored email setting.
				PhoneNumber = App.Setting.UserInfo.Email.Values;

				// The stored password is restored only when the Remember setting exists and is
				// true.
				if(App.Setting.UserInfo.Remember.Values != null && App.Setting.UserInfo.Remember.GetValue())
				{
					string encPassword = App.Setting.UserInfo.Password.Values;
					// Stored passwords carry the 10-character prefix "Encrypted:". Only text
					// longer than the prefix is decrypted: "Encrypted:" alone is skipped, while
					// "Encrypted:abc" passes "abc" to UnprotectPassword.
					if (encPassword.StartsWith("Encrypted:") && encPassword.Length > 10)
						Password = UserLoginViewModel.UnprotectPassword(encPassword.Substring(10));
				}
			}

			// Starts disabled. DoSendSmsCode enables it once the server accepts the request, and
			// AutoReset keeps it firing every 1000 ms until the tick at zero turns it off.
			CountDownTimer.Enabled = false;
			CountDownTimer.Interval = 1000;
			CountDownTimer.Elapsed += OnCountDownEvent;
			CountDownTimer.AutoReset = true;

			SendSmsCodeCommand.CommandAction = DoSendSmsCode;
			SendSmsCodeCommand.CanExecuteFunc = CanDoSendSmsCode;
			LoginCommand.CommandAction = DoLogin;
			LoginCommand.CanExecuteFunc = CanDoLogin;
			OpenStandardLoginViewCommand.CommandAction = DoOpenStandardLoginView;
		}

		#endregion


		#region Commands Method
		private void login()
		{
			// Waits synchronously on the task's Result. The account is sent with the fixed suffix
			// appended to whatever the user typed.
			var userAuth = Service.LoginBySMSCode(Account + "@ralnolin.com", SMSCode).Result;
			if (userAuth != null)
			{
				if (userAuth.code == ReturnCode.AllSuccessed)
				{
					// A success code with an empty token does nothing: no settings are saved, no
					// message is shown and the window stays open.
					if (!string.IsNullOrEmpty(userAuth.account.Token))
					{
						UserLoginViewModel.UpdateLoginSettings(Account + "@ralnolin.com", password, userAuth.account.Name, true, true, ClientLoginTypes.All);

						// The host is assumed to be a MainWindowV00. A DialogResult of true tells
						// the window's opener that sign-in succeeded.
						MainWindowV00 win = Host as MainWindowV00;
						//数据获取成功
						win.DialogResult = true;
						win.Close();
					}
				}
				else
				{
					MessageBox.Show($"登录失败，{userAuth.message}", "校对通", MessageBoxButton.OK, MessageBoxImage.Hand);
				}
			}
			else
			{
				// A null result is reported as a network or server failure. This is separate from
				// a server-reported failure, whose message is shown above.
				MessageBox.Show("登录失败，网络错误或服务器忙！", "校对通", MessageBoxButton.OK, MessageBoxImage.Hand);
			}
		}
		#region Command - Doxxx
		private void DoLogin()
		{
			login();
		}

		private bool CanDoLogin()
		{
			// Enabled only when both Account and SMSCode are non-empty. Both setters trigger a
			// requery, so this is re-evaluated as the user types.
			return !((string.IsNullOrEmpty(Account)) || (string.IsNullOrEmpty(SMSCode)));
		}

		public void DoSendSmsCode()
		{
			// A null or failed result leaves CountDown at zero, so the user can retry straight
			// away.
			ApiResult ret = Service.GetEmailCode(Account + "@ralnolin.com").Result;
			if (ret != null && ret.code == ReturnCode.AllSuccessed)
			{
				// Setting 60 disables sending through CanDoSendSmsCode. The next tick shows 60 and
				// decrements to 59.
				CountDown = 60;
				CountDownTimer.Enabled = true;
			}
			else
			{
				QuadalorMessageBox.Fail(ret?.GetMessage() ?? "发送失败，网络错误或服务器忙！", true, "提示", 360, 210);
			}
		}

		public bool CanDoSendSmsCode()
		{
			// Needs both an idle countdown and a valid Account. For example, CountDown 12 keeps
			// the command disabled whatever the account is.
			return CountDown == 0 && GetIsValid("Account");
		}

		private void DoOpenStandardLoginView()
		{
			MainWindowV00 win = Host as MainWindowV00;
			// Switches the host window's content to the standard login view, addressed by its full
			// type name.
			win.ViewModel.SetContentActive($"{typeof(UserLoginView).FullName}");
		}
		#endregion

		#region Events
		/// <summary>
		/// 读秒后被执行， 发送验证码倒计时
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void OnCountDownEvent(Object source, ElapsedEventArgs e)
		{
			// Trace from 60: ticks show 60 down to 1 while decrementing, and the 61st tick sees
			// zero, stops the timer, resets the caption and requeries the commands.
			if (CountDown == 0)
			{
				CountDownTimer.Enabled = false;
				SendSmsCodeText = "发送验证码";
				//强制重新判断CanDoClick
				Host.Dispatcher.Invoke(() =>
				{
					CommandManager.InvalidateRequerySuggested();
				});
			}
			else
			{
				SendSmsCodeText = $"{CountDown}秒后重发";
				CountDown--;
			}
		}
		#endregion
		#endregion


	}
}
