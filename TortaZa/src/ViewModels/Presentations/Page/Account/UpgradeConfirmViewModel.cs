/*
 * Backs a dialog where a signed-in user applies for an upgrade by giving a contact name, mobile,
 * company name and an optional demand. Initialize prefills the mobile field from the signed-in
 * user's name and creates the confirm, company search and privacy commands. Typing in the company
 * box runs a server search that replaces CompanyList and opens the drop-down. Confirming validates
 * three required fields and requires the privacy box to be ticked. It then submits the form and
 * closes the host window with a true result when the server accepts it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Account;

namespace TortaZa.ViewModels.Presentations.Page.Account
{
    public class UpgradeConfirmViewModel : NotifyBase
    {
        #region Fields/Properties

        /// <summary>
        /// Window that DoConfirm closes on success, so it must be set before a confirm can succeed.
        /// </summary>
        private BaseWindow host;
        public BaseWindow Host
        {
            get { return host; }
            set { host = value; }
        }

        /// <summary>
        /// View whose companyCB drop-down DoSearchCompany opens and closes, so it must be set
        /// before a search runs.
        /// </summary>
        private UpgradeConfirmView control;
        public UpgradeConfirmView Control
        {
            get { return control; }
            set { control = value; }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                NotifyPropertyChanged("Title");
            }
        }

        private string accountMobile;

        /// <summary>
        /// Only Required is declared, so any non-empty text passes validation.
        /// </summary>
        [Required(ErrorMessage = "请输入正确格式手机号")]
        public string AccountMobile
        {
            get { return accountMobile; }
            set
            {
                // These setters have no change check: every assignment, even of the same value,
                // registers the column and notifies.
                accountMobile = value;
                AddValidationColumn("AccountMobile");
                NotifyPropertyChanged("AccountMobile");
            }
        }

        private string companyName;

        [Required(ErrorMessage = "单位名称不能为空!")]
        public string CompanyName
        {
            get { return companyName; }
            set
            {
                companyName = value;
                AddValidationColumn("CompanyName");
                NotifyPropertyChanged("CompanyName");
            }
        }

        private string accountName;

        [Required(ErrorMessage = "联系人不能为空!")]
        public string AccountName
        {
            get { return accountName; }
            set
            {
                accountName = value;
                AddValidationColumn("AccountName");
                NotifyPropertyChanged("AccountName");
            }
        }

        /// <summary>
        /// Optional: there is no Required rule and DoConfirm never checks it.
        /// </summary>
        private string demand;
        public string Demand
        {
            get { return demand; }
            set
            {
                demand = value;
                AddValidationColumn("Demand");
                NotifyPropertyChanged("Demand");
            }
        }

        /// <summary>
        /// Must be true before DoConfirm submits. Otherwise a message box asks the user to read and
        /// accept the privacy notice first.
        /// </summary>
        private bool isReadPravcy;
        public bool IsReadPrivacy
        {
            get { return isReadPravcy; }
            set
            {
                isReadPravcy = value;
                NotifyPropertyChanged("IsReadPrivacy");
            }
        }

        /// <summary>
        /// Replaced with a new collection on each search rather than edited, so bindings pick up
        /// the new list through the notification.
        /// </summary>
        private ObservableCollection<string> companyList;
        public ObservableCollection<string> CompanyList
        {
            get { return companyList; }
            set
            {
                companyList = value;
                NotifyPropertyChanged("CompanyList");
            }
        }

        private CommandBase<object> searchCompanyCommand;

        public CommandBase<object> SearchCompanyCommand
        {
            get { return searchCompanyCommand; }
            set
            {
                searchCompanyCommand = value;
                NotifyPropertyChanged("SearchCompanyCommand");
            }
        }

        private CommandBase readPrivacyCommand;
        public CommandBase ReadPrivacyCommand
        {
            get { return readPrivacyCommand; }
            set
            {
                readPrivacyCommand = value;
                NotifyPropertyChanged("ReadPrivacyCommand");
            }
        }
        public CommandBase CancelCommand { get; set; }

        private CommandBase<object> confirmCommand;
        public CommandBase<object> ConfirmCommand
        {
            get { return confirmCommand; }
            set
            {
                confirmCommand = value;
                NotifyPropertyChanged("ConfirmCommand");
            }
        }


        #endregion

        #region Constractor
        /// <summary>
        /// Initiaize a new instance of UpgradeConfirmViewModel
        /// </summary>
        public UpgradeConfirmViewModel(string title)
        {
            // Title is set before Initialize runs. The parameterless constructor leaves it null.
            Title = title;
            Initialize();
        }

        public UpgradeConfirmViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// initialize source data
        /// </summary>
        /// 
        void Initialize()
        {
            // 绑定命令
            AccountMobile = Service.LoginedUser.Name;
            // Each command is created and then given its action. None of them gets a
            // CanExecuteFunc here.
            ConfirmCommand = new CommandBase<object>();
            ConfirmCommand.CommandAction = DoConfirm;
            SearchCompanyCommand = new CommandBase<object>();
            SearchCompanyCommand.CommandAction = DoSearchCompany;
            ReadPrivacyCommand = new CommandBase();
            ReadPrivacyCommand.CommandAction = DoReadPrivacy;

        }

        #endregion


        private void DoSearchCompany(object name)
        {
            // A null or empty argument only closes the drop-down and keeps the previous
            // CompanyList.
            if (name != null && name != string.Empty)
            {
                // Reading Result waits on the search task, so the UI thread waits until the server
                // answers.
                System.Threading.Tasks.Task<List<string>> companyNames = Service.SearchOrganization(name.ToString());
                if (companyNames != null)
                {
                    // The results replace the list, and the drop-down opens so suggestions appear
                    // while the user types.
                    CompanyList = new ObservableCollection<string>(companyNames.Result);
                    //文本改变触发下拉框
                    Control.companyCB.IsDropDownOpen = true;
                }
            }
            else
            {
                Control.companyCB.IsDropDownOpen = false;
            }
        }

        private void DoConfirm(object obj)
        {
            // Stops at the first failing field, so only fields up to that point are re-validated
            // and shown. For example, an empty AccountName returns before AccountMobile is
            // checked.
            if (!CheckColumn("AccountName") || !CheckColumn("AccountMobile") || !CheckColumn("CompanyName"))
            {
                return;
            }
            if (!this.IsReadPrivacy)
            {
                // The caption comes from the product name setting.
                MessageBox.Show("请先阅读并同意隐私声明！", App.Setting.Systemd.ProductName.Values, MessageBoxButton.OK);
                return;
            }

            //发送升级信息
            bool ret = Service.ApplyUpgradeForm(this.AccountName, this.AccountMobile, this.CompanyName, "", "", "", this.Demand, natureCode: "", sceneName: "", productName: "", applyType: Quadalor_Common.Definitions.UpgradeApplyType.Normal, cueType: Quadalor_Common.Definitions.UpgradeCueType.Login);
            // A false result leaves the dialog open with no message.
            if (ret)
            {
                Host.DialogResult = ret;
                Host.Close();
            }
        }

        /// <summary>
        /// 判断某一字段是否符合条件
        /// </summary>
        /// <param name ></param>
        /// <returns > </returns >
        private bool CheckColumn(string columnName)
        {
            // Registers and notifies the column so its error can show, then reads the error string
            // from the indexer. A null or empty string means the field is valid.
            AddValidationColumn(columnName);
            NotifyPropertyChanged(columnName);

            return string.IsNullOrEmpty(this[columnName]);
        }
        #region SearchmEthod

        private void DoReadPrivacy()
        {
            // Opens the privacy notice page in the browser.
            Web.OpenInBrowser("https://www.ralnolin.com/private");
        }

        #endregion End Search Method 
    }
}
