/*
 * Backs a longer upgrade application form with two modes. In government mode, contact, mobile,
 * company and province are required. In non-government mode, industry and department are required
 * as well and the host window grows taller. Initialize fills fixed province, industry and
 * department option lists and wires the company search, province filter, apply and privacy
 * commands. The company box searches the server, while the province box filters the local list by
 * substring. Applying validates the fields for the current mode, requires privacy consent, submits
 * with the Menu cue type and closes the host with a true result on success.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Account;

namespace TortaZa.ViewModels.Presentations.Page.Account
{
    public class UpgradeDemonstrationViewModel : NotifyBase
    {
        #region Fields/Properties

        /// <summary>
        /// Window whose height IsGovernment adjusts and which DoApply closes. The height change is
        /// skipped while it is null, for example when IsGovernment is set before a host is
        /// attached.
        /// </summary>
        private BaseWindow host;
        public BaseWindow Host
        {
            get
            {
                return host;
            }
            set
            {
                host = value;
            }
        }

        /// <summary>
        /// Its companyCB and ProvinceCB drop-downs are opened by the search commands, so it must be
        /// set before those run.
        /// </summary>
        private UpgradeDemonstrationView control;
        public UpgradeDemonstrationView Control
        {
            get { return control; }
            set
            {
                control = value;
            }
        }

        /// <summary>
        /// Starts true, so the government layout and its smaller set of required fields apply by
        /// default.
        /// </summary>
        private bool isGovernment = true;
        public bool IsGovernment
        {
            get { return isGovernment; }
            set
            {
                isGovernment = value;
                // Switching mode also resizes the host: true sets the height to 553 and false sets
                // it to 620.
                NotifyPropertyChanged("IsGovernment");

                //触发法定和非法定页高度变化
                if (Host != null)
                    Host.Height = value ? 553 : 620;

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

        private string accountMobile;

        [Required(ErrorMessage = "请输入正确格式手机号")]
        public string AccountMobile
        {
            get { return accountMobile; }
            set
            {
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

        private string department;

        /// <summary>
        /// Department and Industry carry Required, but DoApply checks them only when IsGovernment
        /// is false.
        /// </summary>
        [Required(ErrorMessage = "职能部门不能为空!")]
        public string Department
        {
            get { return department; }
            set
            {
                department = value;
                AddValidationColumn("Department");
                NotifyPropertyChanged("Department");
            }
        }

        private string industry;

        [Required(ErrorMessage = "所在行业不能为空!")]
        public string Industry
        {
            get { return industry; }
            set
            {
                industry = value;
                AddValidationColumn("Industry");
                NotifyPropertyChanged("Industry");
            }
        }

        private string province;

        /// <summary>
        /// This setter does not register the column. Province is first registered for validation
        /// when DoApply calls CheckColumn on it.
        /// </summary>
        [Required(ErrorMessage = "地区不能为空!")]
        public string Province
        {
            get { return province; }
            set
            {
                province = value;
                NotifyPropertyChanged("Province");
            }
        }

        /// <summary>
        /// Optional free text: it is neither validated nor checked before submitting.
        /// </summary>
        private string demand;
        public string Demand
        {
            get { return demand; }
            set
            {
                demand = value;
                NotifyPropertyChanged("Demand");
            }
        }

        private bool isReadPrivacy;
        public bool IsReadPrivacy
        {
            get { return isReadPrivacy; }
            set
            {
                isReadPrivacy = value;
                NotifyPropertyChanged("IsReadPrivacy");
            }
        }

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

        /// <summary>
        /// Master province list, filled once in Initialize. The filter reads it but never changes
        /// it; RealProvinceList holds the filtered copy for display.
        /// </summary>
        private List<string> provinceList { get; set; } = new List<string>();

        public List<string> ProvinceList
        {
            get { return provinceList; }
            set
            {
                provinceList = value;
            }
        }

        /// <summary>
        /// Rebuilt as a new collection on every filter, so the binding receives the new list
        /// through the notification.
        /// </summary>
        private ObservableCollection<string> realProvinceList { get; set; }
        public ObservableCollection<string> RealProvinceList
        {
            get { return realProvinceList; }
            set
            {
                realProvinceList = value;
                NotifyPropertyChanged("RealProvinceList");
            }
        }

        /// <summary>
        /// Industry options, filled in place by Initialize. The non-government check in DoApply
        /// requires a value here.
        /// </summary>
        private List<string> industryList { get; set; } = new List<string>();

        public List<string> IndustryList
        {
            get { return industryList; }
            set
            {
                industryList = value;
                NotifyPropertyChanged("IndustryList");
            }
        }

        /// <summary>
        /// Department options, filled in place by Initialize and required only in non-government
        /// mode.
        /// </summary>
        private List<string> departmentList { get; set; } = new List<string>();

        public List<string> DepartmentList
        {
            get { return departmentList; }
            set
            {
                departmentList = value;
                NotifyPropertyChanged("DepartmentList");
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

        private CommandBase<object> searchProvinceCommand;
        public CommandBase<object> SearchProvinceCommand
        {
            get { return searchProvinceCommand; }
            set
            {
                searchProvinceCommand = value;
                NotifyPropertyChanged("SearchProvinceCommand");
            }
        }
        private CommandBase<object> applyCommand;

        public CommandBase<object> ApplyCommand
        {
            get { return applyCommand; }
            set
            {
                applyCommand = value;
                NotifyPropertyChanged("ApplyCommand");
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

        #endregion

        #region Constractor
        /// <summary>
        /// Initiaize a new instance of UpgradeDemonstrationViewModel
        /// </summary>
        public UpgradeDemonstrationViewModel()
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
            // 34 entries in a fixed order, which the filter keeps because FindAll preserves order.
            ProvinceList.Add("北京市");
            ProvinceList.Add("天津市");
            ProvinceList.Add("河北省");
            ProvinceList.Add("山西省");
            ProvinceList.Add("辽宁省");
            ProvinceList.Add("吉林省");
            ProvinceList.Add("黑龙江省");
            ProvinceList.Add("上海市");
            ProvinceList.Add("江苏省");
            ProvinceList.Add("浙江省");
            ProvinceList.Add("安徽省");
            ProvinceList.Add("福建省");
            ProvinceList.Add("江西省");
            ProvinceList.Add("山东省");
            ProvinceList.Add("河南省");
            ProvinceList.Add("湖北省");
            ProvinceList.Add("湖南省");
            ProvinceList.Add("广东省");
            ProvinceList.Add("海南省");
            ProvinceList.Add("重庆市");
            ProvinceList.Add("四川省");
            ProvinceList.Add("贵州省");
            ProvinceList.Add("云南省");
            ProvinceList.Add("陕西省");
            ProvinceList.Add("甘肃省");
            ProvinceList.Add("青海省");
            ProvinceList.Add("广西壮族自治区");
            ProvinceList.Add("宁夏回族自治区");
            ProvinceList.Add("内蒙古自治区");
            ProvinceList.Add("西藏自治区");
            ProvinceList.Add("新疆维吾尔自治区");
            ProvinceList.Add("香港特别行政区");
            ProvinceList.Add("澳门特别行政区");
            ProvinceList.Add("台湾省");
            // Starts with the whole list, built as a copy so that later filters never touch
            // provinceList.
            RealProvinceList = new ObservableCollection<string>(provinceList);

            // Eight fixed industry options, with a catch-all as the last entry.
            IndustryList.Add("政府");
            IndustryList.Add("金融");
            IndustryList.Add("教育");
            IndustryList.Add("互联网");
            IndustryList.Add("地产");
            IndustryList.Add("医疗");
            IndustryList.Add("文旅");
            IndustryList.Add("其他");

            // Seven fixed department options, again ending with a catch-all.
            DepartmentList.Add("市场");
            DepartmentList.Add("公关");
            DepartmentList.Add("品牌");
            DepartmentList.Add("风控");
            DepartmentList.Add("数字营销");
            DepartmentList.Add("人事");            
            DepartmentList.Add("其他");

            // Commands are created and given their actions. None of them gets a CanExecuteFunc.
            SearchCompanyCommand = new CommandBase<object>();
            SearchCompanyCommand.CommandAction = DoSearchCompany;
            SearchProvinceCommand = new CommandBase<object>();
            SearchProvinceCommand.CommandAction = DoSearchProvince;
            ApplyCommand = new CommandBase<object>();
            ApplyCommand.CommandAction = DoApply;
            ReadPrivacyCommand = new CommandBase();
            ReadPrivacyCommand.CommandAction = DoReadPrivacy;

        }

        #endregion

        #region SearchmEthod

        private void DoSearchCompany(object name)
        {
            // A null or empty argument only closes the company drop-down and keeps the previous
            // CompanyList.
            if (name != null && name != string.Empty)
            {
                // Reading Result below waits for the server search to finish before the list is
                // replaced.
                Task<List<string>> companyNames = Service.SearchOrganization(name.ToString());
                if (companyNames != null)
                {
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

        private void DoSearchProvince(object province)
        {
            // A null or empty filter restores the full list.
            if (province == null || string.IsNullOrEmpty(province.ToString()))
            {
                RealProvinceList = new ObservableCollection<string>(provinceList);
            }
            else
            {
                // Keeps entries containing the typed text anywhere, using culture-sensitive
                // string.IndexOf. For example, typing 江 keeps 黑龙江省, 江苏省, 浙江省 and 江西省, in list
                // order.
                RealProvinceList = new ObservableCollection<string>(ProvinceList.FindAll(c => c.IndexOf(province.ToString()) >= 0));
            }

            // The drop-down opens in both cases, so clearing the text shows every province.
            Control.ProvinceCB.IsDropDownOpen = true;
        }
        #endregion End Search Method 

        private void DoApply(object obj)
        {
            // Common required fields are checked first, stopping at the first failure. Province
            // gets its first validation here because its setter does not register it.
            if (!CheckColumn("AccountName") || !CheckColumn("AccountMobile") || !CheckColumn("CompanyName") || !CheckColumn("Province"))
            {
                return;
            }
            // In non-government mode, Industry and then Department must also pass. For example,
            // IsGovernment false with an empty Industry returns here without checking Department.
            if (!IsGovernment && (!CheckColumn("Industry") || !CheckColumn("Department")))
            {
                return;
            }
            // Consent is checked only after all field validation has passed.
            if (!this.IsReadPrivacy)
            {
                MessageBox.Show("请先阅读并同意隐私声明！", App.Setting.Systemd.ProductName.Values, MessageBoxButton.OK);
                return;
            }

            //发送升级信息
            Quadalor_Common.Definitions.UpgradeCueType cueType = Quadalor_Common.Definitions.UpgradeCueType.Menu;
            // Industry and Department are sent as they stand even in government mode, where they
            // were not validated.
            bool ret = Service.ApplyUpgradeForm(this.AccountName, this.AccountMobile, this.CompanyName, this.Province, this.Industry,
                this.Department, this.Demand, Quadalor_Common.Definitions.UpgradeApplyType.Normal
                , cueType);
            // A false result leaves the window open with no message.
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
            // Registers and notifies the column so its error can show, then treats a null or empty
            // error string from the indexer as valid.
            AddValidationColumn(columnName);
            NotifyPropertyChanged(columnName);

            return string.IsNullOrEmpty(this[columnName]);
        }

        private void DoReadPrivacy()
        {
            // Opens the privacy notice page in the browser.
            Web.OpenInBrowser("https://www.ralnolin.com/private");
        }
    }
}
