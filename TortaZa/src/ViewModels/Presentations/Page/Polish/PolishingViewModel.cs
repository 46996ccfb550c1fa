/*
 * Drives the in-progress polishing page and is itself the IProgressVisualization handed to the
 * document assembly's Polish. The constructor reads the active document's name and on-disk size
 * and wires the stop, window-loaded and cancel commands, so polishing starts only when the view
 * fires WindowLoadedCommand. Results arrive through the CorrectStatus and CorrectMessage setters.
 * Both call DispatchPolishResult, which marshals to the UI thread and replaces the host's content
 * with a failed, success or empty page. The Chronograph's total and first three parts become the
 * success page's time strings.
 */
using System;
using System.IO;
using Microsoft.Office.Interop.Word;
using Serilog;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Visualizations;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Polish;
using Window = System.Windows.Window;

namespace TortaZa.ViewModels.Presentations.Page.Polish
{
    public class PolishingViewModel : NotifyBase, IProgressVisualization
    {
        private BaseWindow host;
        private PolishingView control;
        /// <summary>
        /// Kept in step with the two icon visibilities by the WordProcessing setter.
        /// </summary>
        private bool wordProcessing;
        private bool polishProcessing;
        private System.Windows.Visibility iconVisibility;
        private System.Windows.Visibility proIconVisibility;
        private System.Windows.Visibility btnVisibility;
        private bool btnEnabled;
        /// <summary>
        /// Kept as this placeholder when the document's full name is not an existing file path.
        /// </summary>
        private string docSize = "未知";
        private CommandBase stopPolishCommand = new CommandBase();
        private TaskPanelStatusEum correctStatus = TaskPanelStatusEum.Proofing;
        private string correctMessage;
        private CommandBase windowLoadedCommand = new CommandBase();
        /// <summary>
        /// The success branch reads GetAll() for the total and, in debug mode, parts 0 to 2.
        /// </summary>
        private Chronographer chronograph = new Chronographer();
        /// <summary>
        /// The Success and Empty branches write 100 straight into this field, bypassing
        /// ProgressValue, so no change notification is raised there.
        /// </summary>
        private double progressValue = 0;

        public BaseWindow Host
        {
            get => host;
            set => host = value;
        }

        public PolishingView Control
        {
            get => control;
            set => control = value;
        }

        public bool WordProcessing
        {
            get => wordProcessing;
            set
            {
                wordProcessing = value;
                // true gives IconVisibility Collapsed and ProIconVisibility Visible; false gives
                // the reverse. WordProcessing itself raises no notification.
                IconVisibility = value ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                ProIconVisibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        public bool PolishProcessing { get => polishProcessing; set => polishProcessing = value; }

        public System.Windows.Visibility IconVisibility
        {
            get => iconVisibility;
            set
            {
                iconVisibility = value;
                NotifyPropertyChanged("IconVisibility");
            }
        }

        public System.Windows.Visibility ProIconVisibility
        {
            get => proIconVisibility;
            set
            {
                proIconVisibility = value;
                NotifyPropertyChanged("ProIconVisibility");
            }
        }

        public System.Windows.Visibility BtnVisibility
        {
            get => btnVisibility;
            set
            {
                btnVisibility = value;
                NotifyPropertyChanged("BtnVisibility");
            }
        }

        public bool BtnEnabled
        {
            get => btnEnabled;
            set
            {
                btnEnabled = value;
                NotifyPropertyChanged("BtnEnabled");
            }
        }
        public string PolishTaskId { get; set; }
        public string DocName { get; set; }
        public string DocSize { get => docSize; set => docSize = value; }

        public TaskPanelStatusEum CorrectStatus
        {
            get => correctStatus;
            set
            {
                correctStatus = value;
                NotifyPropertyChanged("CorrectStatus");

                // Every status assignment re-runs the dispatch, even when the same status is set
                // again.
                DispatchPolishResult();
            }
        }

        /// <summary>
        /// Chooses the result page from CorrectStatus. Error shows a page only when CorrectMessage
        /// is non-empty, so status and message can arrive in either order. If Error comes first
        /// with no message, nothing happens until the message setter calls back in. Success and
        /// Empty do not check the message, and any other status, including the initial Proofing,
        /// does nothing.
        /// </summary>
        private void DispatchPolishResult()
        {
            switch (CorrectStatus)
            {
                case TaskPanelStatusEum.Error:
                    if (!String.IsNullOrEmpty(CorrectMessage))
                    {
                        // Dispatcher.Invoke runs the lambda on the view's UI thread and blocks the
                        // caller until it finishes, so the setters can be called from a worker
                        // thread.
                        Control.Dispatcher.Invoke(
                            () =>
                            {
                                PolishFailedView view = new PolishFailedView(Host, CorrectMessage);
                                view.ViewModel.Host.ViewModel.AddContent(view, "", true);

                            });
                    }
                    break;
                case TaskPanelStatusEum.Success:
                    progressValue = 100;
                    Control.Dispatcher.Invoke(
                        () =>
                        {
                            PolishSuccessView view = new PolishSuccessView(Host);

                            // The total uses the whole chronograph; the stage strings stay empty
                            // unless debug mode is on at this moment.
                            view.ViewModel.TimeSpendTotal = Chronographer.GetTimeSpendString(Chronograph.GetAll(), false);
                            if (App.Setting.Systemd.DebugMode.GetValue())
                            {
                                view.ViewModel.TimeSpendStage1 = Chronographer.GetTimeSpendString(Chronograph.GetPart(0), false);
                                view.ViewModel.TimeSpendStage2 = Chronographer.GetTimeSpendString(Chronograph.GetPart(1), false);
                                view.ViewModel.TimeSpendStage3 = Chronographer.GetTimeSpendString(Chronograph.GetPart(2), false);
                            }

                            // The success view is fully filled before it is added, which matters
                            // because its time properties do not notify.
                            Host.ViewModel.AddContent(view, "", true);
                        });
                    break;
                case TaskPanelStatusEum.Empty:
                    progressValue = 100;
                    Control.Dispatcher.Invoke(
                        () =>
                        {
                            PolishEmptyView view = new PolishEmptyView(Host);
                            Host.ViewModel.AddContent(view, "", true);
                        });
                    break;
                default:
                    break;
            }
        }

        public string CorrectMessage
        {
            get => correctMessage;
            set
            {
                correctMessage = value;
                NotifyPropertyChanged("CorrectMessage");

                DispatchPolishResult();
            }
        }

        /// <summary>
        /// Set by StopPolish.
        /// </summary>
        public bool PolishStoped { get; set; } = false;
        public PolishingViewModel()
        {
            // Writes the backing field, so no notification; the stop button starts hidden.
            btnVisibility = System.Windows.Visibility.Hidden;
            // proIconVisibility is left at the default Visibility value, Visible, so the progress
            // icon shows and the idle icon is collapsed.
            IconVisibility = System.Windows.Visibility.Collapsed;

            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            var filePath = ((_Document)doc).FullName;
            // An unsaved document's FullName is not a path on disk, so File.Exists fails and
            // DocSize keeps its placeholder.
            if (File.Exists(filePath))
            {
                FileInfo info = new FileInfo(filePath);
                docSize = GetFileSize(info.Length);
            }

            DocName = ((_Document)doc).Name;
            // Replaces the instance created by the field initializer.
            StopPolishCommand = new CommandBase();
            StopPolishCommand.CommandAction = StopPolish;
            // Polishing is started by the view's loaded event, not by this constructor.
            WindowLoadedCommand.CommandAction = DoPolish;

            CancelCommand = new CommandBase();
            // Only closes the host window; it does not call StopPolish.
            CancelCommand.CommandAction = () =>
            {
                ((Window)Host).Close();
            };
        }

        public CommandBase StopPolishCommand
        {
            get => stopPolishCommand;
            set => stopPolishCommand = value;
        }

        public CommandBase WindowLoadedCommand { get => windowLoadedCommand; set => windowLoadedCommand = value; }

        public CommandBase CancelCommand { get; set; }

        public Chronographer Chronograph { get => chronograph; set => chronograph = value; }

        /// <summary>
        /// Notifies only when the value actually changes.
        /// </summary>
        public double ProgressValue { get => progressValue; set { if (value != progressValue) { progressValue = value; NotifyPropertyChanged("ProgressValue"); } } }

        /// <summary>
        /// Picks the largest 1024-based unit below the size and formats it with two decimals in the
        /// current culture. For example 1023 gives "1023B", 1536 gives "1.50K" and 5242880 gives
        /// "5.00M".
        /// </summary>
        public string GetFileSize(long size)
        {
            double tsize = 1024.0;
            if (size < tsize) return size.ToString() + "B";
            else if (size < Math.Pow(tsize, 2)) return (size / tsize).ToString("f2") + "K";
            else if (size < Math.Pow(tsize, 3)) return (size / Math.Pow(tsize, 2)).ToString("f2") + "M";
            else if (size < Math.Pow(tsize, 4)) return (size / Math.Pow(tsize, 3)).ToString("f2") + "G";
            else return (size / Math.Pow(tsize, 4)).ToString("f2") + "T";
        }

        /// <summary>
        /// Sets the flag and disables the button before asking the assembly to stop the task.
        /// PolishTaskId is passed as is, so it is null if never assigned.
        /// </summary>
        public void StopPolish()
        {
            PolishStoped = true;
            var assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            BtnEnabled = false;
            assembly.PolishStop(PolishTaskId);
        }

        /// <summary>
        /// Passes this view model to Polish as the progress visualization.
        /// </summary>
        public void DoPolish()
        {
            var assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            assembly.Polish(this);
        }
    }
}
