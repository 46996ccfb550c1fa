/*
 * Saves the active document's correction results to a server as a history record and shows the
 * progress in a dialog. The constructor puts the view into its saving state and starts the work on
 * a background task. That task looks up the stored mistakes for the document's path, relocates
 * each one in the document, serializes the relocated ones, hashes a copy of the file and posts the
 * record. It then switches the bound properties to a success or failure state. The one button
 * command cancels the task and closes Host, so Host must be set before the button is used.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using IxtaTor.Views.Presentations.Windows;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Services;
using Quadalor_Common.Models.Services.Entities;
using Quadalor_Common.Util;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Presentations.Page.History;
using System.Collections.Generic;
using Quadalor_Common.Models.Corrections;
using Newtonsoft.Json;
using Quadalor_Common.Core.ApiCode.Common;
using Quadalor_Definitions = Quadalor_Common.Definitions;

namespace TortaZa.ViewModels.Presentations.Page.History {
    /// <summary>
    /// 联线校对历史记录ViewModel
    /// </summary>
    public class SaveHistoryViewModel : Quadalor_Common.Common.NotifyBase {
        #region 属性
        // 主体Window对象
        private BaseWindow host;
        public BaseWindow Host {
            get { return host; }
            set { host = value; }
        }

        // 主体控制器
        private SaveHistoryView control;
        public SaveHistoryView Control {
            get { return control; }
            set { control = value; }
        }

        // 加载失败时显示的文字
        private Visibility failedDisplay;
        /// <summary>
        /// FailedDisplay and SuccessDisplay are always set as a pair, one Visible and the other
        /// Collapsed, so only one panel shows at a time.
        /// </summary>
        public Visibility FailedDisplay {
            get => failedDisplay;
            set {
                failedDisplay = value;
                NotifyPropertyChanged("FailedDisplay");
            }
        }

        // 加载成功时显示的文字
        private Visibility successDisplay;
        public Visibility SuccessDisplay {
            get => successDisplay;
            set {
                successDisplay = value;
                NotifyPropertyChanged("SuccessDisplay");
            }
        }

        // 进度条显示
        private Visibility progressBarDisplay;
        public Visibility ProgressBarDisplay {
            get => progressBarDisplay;
            set {
                progressBarDisplay = value;
                NotifyPropertyChanged("ProgressBarDisplay");
            }
        }

        // 进度数值
        private double progressValue = 0;
        /// <summary>
        /// A change event is raised only when the value differs, so a progress value the loop
        /// repeats causes no extra notification.
        /// </summary>
        public double ProgressValue {
            get { return progressValue; }
            set {
                if (value != progressValue) {
                    progressValue = value;
                    NotifyPropertyChanged("ProgressValue");
                }
            }
        }

        // 保存信息显示
        private Visibility savingInfoDisplay;
        public Visibility SavingInfoDisplay {
            get => savingInfoDisplay;
            set {
                savingInfoDisplay = value;
                NotifyPropertyChanged("SavingInfoDisplay");
            }
        }

        // 结果按钮显示
        private Visibility resultBtnDisplay;
        public Visibility ResultBtnDisplay {
            get => resultBtnDisplay;
            set {
                resultBtnDisplay = value;
                NotifyPropertyChanged("ResultBtnDisplay");
            }
        }

        // 次级按钮文字
        private string buttonTitle;
        public string ButtonTitle {
            get => buttonTitle;
            set {
                buttonTitle = value;
                NotifyPropertyChanged("ButtonTitle");
            }
        }

        // 主标题文字
        private string successTitle;
        public string SuccessTitle {
            get => successTitle;
            set {
                successTitle = value;
                NotifyPropertyChanged("SuccessTitle");
            }
        }

        // 错误信息文字
        private string errorMessage;
        public string ErrorMessage {
            get => errorMessage;
            set {
                errorMessage = value;
                NotifyPropertyChanged("ErrorMessage");
            }
        }

        // 保存结果状态
        private int status;

        // 按钮Command
        private CommandBase btnCommand = new CommandBase();
        /// <summary>
        /// The same command serves both the 取消 and the 确定 button, and only ButtonTitle tells them
        /// apart.
        /// </summary>
        public CommandBase BtnCommand {
            get { return btnCommand; }
            set { btnCommand = value; }
        }

        //  定义CancellationTokenSource
        CancellationTokenSource cancelTokenSource;

        /// <summary>
        /// Task.Run with an async lambda returns a task that completes only after the awaited save
        /// call. IsCompleted in DoStopClose therefore covers the whole save, not just the part
        /// before the first await.
        /// </summary>
        private Task savingTask;
        #endregion

        public SaveHistoryViewModel() {
            // The token is given to Task.Run and is also polled inside the loop. If it is
            // cancelled after the task starts, the work only stops at the next loop check.
            cancelTokenSource = new CancellationTokenSource();
            // Together these lines form the saving state, which the task later replaces with a
            // success or failure state.
            this.FailedDisplay = Visibility.Collapsed;
            this.SuccessTitle = "保存中...";
            this.SuccessDisplay = Visibility.Visible;
            this.SavingInfoDisplay = Visibility.Visible;
            this.ResultBtnDisplay = Visibility.Hidden;
            this.ProgressBarDisplay = Visibility.Visible;
            this.ButtonTitle = "取消";
            btnCommand.CommandAction = new Action(DoStopClose);
            // Runs off the UI thread. The properties set inside rely on NotifyBase raising change
            // events that WPF bindings can marshal.
            savingTask = Task.Run(async () => {
                // 获取当前历史记录对象
                var history = new CorrectHistoryEntity();
                // UniqueId is used as a full file path: the file name, the directory for the copy
                // and the existence check are all taken from it.
                var uniqueId = Globals.ThisAddIn.GetActiveDocumentAssembly().UniqueId;
                history.fileName = Path.GetFileName(uniqueId);

                // The MD5 is taken from a copy placed beside the document, so the open file is
                // only read by File.Copy.
                var destPath = Path.Combine(Path.GetDirectoryName(uniqueId), "dest.tmp");

                // 构建CorrectionInformationEntity
                if (File.Exists(uniqueId)) {
                    // A null lookup means no results are stored for this path. It gets the same
                    // message as an empty result list further down.
                    var wordFile = App.CorrectionMistakeTemporary.FindName(uniqueId);
                    if (wordFile == null) {
                        this.FailedDisplay = Visibility.Visible;
                        this.SuccessDisplay = Visibility.Collapsed;
                        this.ProgressBarDisplay = Visibility.Hidden;
                        this.ErrorMessage = "暂无结果，请先校对。不支持保存润色和格式检测的结果";
                    } else {
                        var entity = wordFile.CorrectionMistakes;

                        if (entity.Any()) {
                            var documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();

                            // 所有以正确方式定位的紊乱
                            List<CorrectionMistake> correctLocobjsList = new List<CorrectionMistake>();
                            // Progress climbs from 0 toward 90 in integer steps and leaves the
                            // rest for the save call. For example, with 7 mistakes the last index
                            // gives 6 * 90 / 7 = 77. A cancelled run returns from inside this loop
                            // before the closing block, so the button keeps its 取消 title.
                            for (var index = 0; index < entity.Count; index++) {
                                // 已取消则结束保存
                                if (cancelTokenSource.IsCancellationRequested) { return; }

                                // 取得当前紊乱
                                CorrectionMistake mistake = entity[index];

                                // 校对紊乱的正确定位
                                CorrectionMistake locObj = documentAssembly.ReLocateMistake(mistake);

                                // 如果以正确方式被定位，则加入整改正确定位的对象集合
                                if (locObj != null) { correctLocobjsList.Add(locObj); }

                                // 更新进度条
                                this.ProgressValue = index * 90 / entity.Count;
                            }

                            // Mistakes for which ReLocateMistake returned null are left out. If
                            // none could be relocated, an empty JSON array is still saved.
                            var sourceJson = JsonConvert.SerializeObject(correctLocobjsList);
                            history.sourceJson = sourceJson;
                            ApiResult response = null;
                            try {
                                // Passing true overwrites any dest.tmp left from an earlier run.
                                // If any step here throws, the later steps in this block are
                                // skipped and response stays null.
                                File.Copy(uniqueId, destPath, true);
                                history.fileMd5 = EncryptUtil.GetFileMD5(destPath);
                                File.Delete(destPath);
                                response = await Service.SaveHistory(history);
                            } catch (Exception ex) {
                                Serilog.Log.Error(ex, ex.Message);
                            }
                            // A null result (the copy, the hash or the call failed) or any code other than 200 counts as a failed save.
                            Service.CheckResponse(response, out ApiResult result);
                            // On success the success panel stays visible, the progress jumps to
                            // 100 and only the title changes.
                            if (result != null && result.code == ReturnCode.AllSuccessed) {
                                this.ProgressValue = 100;
                                this.SuccessTitle = "保存成功";
                            } else {
                                this.FailedDisplay = Visibility.Visible;
                                this.SuccessDisplay = Visibility.Collapsed;
                                this.ProgressBarDisplay = Visibility.Hidden;
                                this.ErrorMessage = "历史记录保存失败";
                            }
                        } else {
                            this.FailedDisplay = Visibility.Visible;
                            this.SuccessDisplay = Visibility.Collapsed;
                            this.ProgressBarDisplay = Visibility.Hidden;
                            this.ErrorMessage = "暂无结果，请先校对。不支持保存润色和格式检测的结果";
                        }
                    }
                } else {
                    // This branch is reached when the path has no file on disk, such as a document
                    // that has never been saved.
                    this.FailedDisplay = Visibility.Visible;
                    this.SuccessDisplay = Visibility.Collapsed;
                    this.ProgressBarDisplay = Visibility.Hidden;
                    this.ErrorMessage = "无法提取文件特征值，请先保存文件";
                }
                // Every path that is not cancelled ends here, so the user always gets the result
                // button labelled "确定".
                this.SavingInfoDisplay = Visibility.Collapsed;
                this.ResultBtnDisplay = Visibility.Visible;
                this.ButtonTitle = "确定";
            }, cancelTokenSource.Token);
        }

        /// <summary>
        /// Handles both the 取消 and the 确定 button. Once the task has finished, Cancel has no effect,
        /// so only the dispose and the close matter.
        /// </summary>
        public void DoStopClose() {
            this.cancelTokenSource.Cancel();
            // Disposing a Task is only allowed once it has completed. A running task is left to
            // end on its own after cancellation.
            if (savingTask.IsCompleted) {
                savingTask.Dispose();
            }
            // The window closes whether or not the task has stopped.
            this.Host.Close();
        }
    }
}
