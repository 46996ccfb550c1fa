/*
 * Backs the account upgrade dialog: it shows the logged-in account name and a fixed table of
 * feature rows comparing the lowest, trial and formal tiers, and wires the commands that open
 * follow-up dialogs. The demonstration and trial commands each open a modal window with an upgrade
 * view. When that window returns true, a second modal window shows an upgraded notice, and then
 * the host dialog closes with a true result. Cancel closes the host with a false result. Host must
 * be assigned before any command runs, because each path writes Host.DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Accounts;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Account;

namespace TortaZa.ViewModels.Presentations.Page.Account
{
    public class UpgradeLevelViewModel : NotifyBase
    {
        /// <summary>
        /// Window that shows this view model; writing its DialogResult is how each command path
        /// reports its outcome and closes the dialog.
        /// </summary>
        private BaseWindow host;
        public BaseWindow Host
        {
            get => this.host;
            set => this.host = value;
        }
        /// <summary>
        /// Held for the view's use; the methods below never read it.
        /// </summary>
        private UpgradeLevelView control;
        public UpgradeLevelView Control
        {
            get => this.control;
            set => this.control = value;
        }
        private string accountName;
        public string AccountName
        {
            get => this.accountName;
            set
            {
                this.accountName = value;
                NotifyPropertyChanged("AccountName");
            }
        }

        /// <summary>
        /// Initialised at declaration so the constructor can Add rows straight away. In-place Adds
        /// raise no list notification, which is harmless here because they run before any binding
        /// reads the list. Replacing the whole list goes through the setter, which does notify.
        /// </summary>
        private List<VersionCompare> versionCompareList = new List<VersionCompare>();
        public List<VersionCompare> VersionCompareList
        {
            get => this.versionCompareList;
            set
            {
                this.versionCompareList = value;
                NotifyPropertyChanged("VersionCompareList");
            }
        }

        /// <summary>
        /// Created eagerly so the constructor can assign their CommandAction. CancelCommand's
        /// setter raises no change notification, unlike the other three.
        /// </summary>
        private CommandBase cancelCommand = new CommandBase();
        private CommandBase<Object> confirmCommand = new CommandBase<Object>();
        private CommandBase<Object> trialCommand = new CommandBase<Object>();
        private CommandBase<Object> demonstrationCommand = new CommandBase<Object>();
        public CommandBase CancelCommand { get => cancelCommand; set => cancelCommand = value; }
        public CommandBase<object> ConfirmCommand
        {
            get => confirmCommand;
            set
            {
                confirmCommand = value;
                NotifyPropertyChanged("ConfirmCommand");
            }
        }
        public CommandBase<object> TrialCommand
        {
            get => trialCommand;
            set
            {
                trialCommand = value;
                NotifyPropertyChanged("TrialCommand");
            }
        }
        public CommandBase<object> DemonstrationCommand
        {
            get => demonstrationCommand;
            set
            {
                demonstrationCommand = value;
                NotifyPropertyChanged("DemonstrationCommand");
            }
        }

        public UpgradeLevelViewModel()
        {
            // Reads the name from the shared logged-in user, so a user must already be logged in
            // when this view model is built.
            AccountName = Service.LoginedUser.Name;
            // The bound command parameter is passed straight to these handlers; the trial handler
            // uses its string form as a URL.
            DemonstrationCommand.CommandAction = DoOpenDemonstrationWindow;
            TrialCommand.CommandAction = DoOpenTrialWindow;

            // Each row is one feature, holding its value in the lowest, trial and formal tiers.
            // Cells are strings: some hold the text True or False, others display text such as a
            // day or word quota, so the view has to render both kinds.
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "账号有效期", Lowest = "不限", Trial = "7天", Formal = "365天"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "子账号管理", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "文本校对", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "单次校对字数", Lowest = "1000字/次", Trial = "1万字/次", Formal = "10万字/次"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "单日校对总字数", Lowest = "1000字/天", Trial = "2万字/天", Formal = "1亿字/天"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "自定义词库", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "禁用词", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "敏感词", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "正词", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "错词", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "重点词", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "领导人", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "自定义每类词", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "词个数", Lowest = "-", Trial = "10个", Formal = "500个"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "校对类型", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "常见错别字", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "多字错误", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "少字错误", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "常识错误", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "数字差错", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "语义重复", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "语序错误", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "标点符号", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "句子查重", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "句子不通顺", Lowest = "True", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "领导人检测", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "不规范表述", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "敏感内容", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "风险审核", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "自定义词", Lowest = "False", Trial = "True", Formal = "True"
            });
            VersionCompareList.Add(new VersionCompare()
            {
                Title = "领导人检测", Lowest = "False", Trial = "True", Formal = "True"
            });

            // Setting DialogResult on a window opened with ShowDialog closes that window, and its
            // ShowDialog call returns false to whoever opened this upgrade dialog.
            CancelCommand.CommandAction = () => { this.Host.DialogResult = false; };
        }

        /// <summary>
        /// Opens the demonstration step as a 663x553 modal window. Only a true result from it leads
        /// to the upgraded notice and closes the host with success.
        /// </summary>
        private void DoOpenDemonstrationWindow(object obj)
        {
            // A fresh window is built on each call, and the content view receives the window
            // reference.
            MainWindowV00 w = new MainWindowV00();
            UpgradeDemonstrationView c = new UpgradeDemonstrationView(w);
            w.Width = 663;
            w.Height = 553;
            w.ViewModel.AddContent(c);
            w.ViewModel.Initialize();
            // ShowDialog blocks until the window closes. A false or null result skips the block,
            // so the upgrade dialog stays open and the user can pick again.
            if (w.ShowDialog() == true)
            {
                // The variable is reused for the 400x300 notice window. That window's result is
                // ignored, and once it closes the host is closed with true.
                w = new MainWindowV00();
                UpgradedView u = new UpgradedView(w);
                w.Width = 400;
                w.Height = 300;
                w.ViewModel.AddContent(u);
                w.ViewModel.Initialize();
                w.ShowDialog();

                this.Host.DialogResult = true;
            }
            // Runs after either outcome and forces a full garbage collection once the modal
            // windows have closed.
            GC.Collect();
        }

        private void DoOpenTrialWindow(object obj)
        {
            // obj must be non-null: a null parameter throws here, before any window is created.
            string url = obj.ToString();
            MainWindowV00 w = new MainWindowV00();
            UpgradeConfirmView c = new UpgradeConfirmView(w, url);
            w.Width = 663;
            w.Height = 343;
            w.ViewModel.AddContent(c);
            w.ViewModel.Initialize();
            // Follows the same two-step flow as the demonstration path, but the first window is
            // the 663x343 confirm view built with the URL.
            if (w.ShowDialog() == true)
            {
                w = new MainWindowV00();
                UpgradedView u = new UpgradedView(w);
                w.Width = 400;
                w.Height = 300;
                w.ViewModel.AddContent(u);
                w.ViewModel.Initialize();
                w.ShowDialog();
                w = null;
                this.Host.DialogResult = true;
            }
            GC.Collect();
        }
    }
}
