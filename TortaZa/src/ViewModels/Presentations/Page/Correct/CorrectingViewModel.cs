/*
 * Drives the page shown while the active document is being proofread. The constructor reads the
 * document's name and on-disk size and wires the commands, and the window-loaded command starts a
 * correction by passing this object, which implements IProgressVisualization, to the document
 * assembly. CorrectStatus and CorrectMessage carry the outcome: each assignment to either re-runs
 * DispatchCorrectResult. On a finished state, DispatchCorrectResult marshals onto the view's UI
 * thread and adds a success or failure page to the host window. Host and Control must therefore be
 * assigned before a finished status arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Visualizations;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Util;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Presentations.Page.Correct;
using IxtaTor.Views.Presentations.Windows;

namespace TortaZa.ViewModels.Presentations.Page.Correct
{
    /// <summary>
    /// 文档正文视图
    /// </summary>
    public class CorrectingViewModel : NotifyBase, IProgressVisualization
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

        private CorrectingView control;
        /// <summary>
        /// 当前视图
        /// </summary>
        public CorrectingView Control
        {
            get { return this.control; }
            set { this.control = value; }
        }

        private string docName;
        public string DocName 
        {   get { return docName; }
            set {
                docName = value;
            }
        }

        /// <summary>
        /// Keeps this placeholder text when the active document's FullName is not an existing file,
        /// because the constructor only overwrites it after File.Exists succeeds.
        /// </summary>
        private string docSize = "未知";
        /// <summary>
        /// 文档大小
        /// </summary>
        public string DocSize
        {
            get { return docSize; }
            set { 
                docSize = value; 
            }
        }

        private int charsCount;
        /// <summary>
        /// 文档总共字符数
        /// </summary>
        public int CharsCount
        {
            get
            {
                return charsCount;
            }

            set
            {
                charsCount = value;
                NotifyPropertyChanged("CharsCount");
                // Integer division happens first, so the estimate grows in whole steps of 10,000
                // characters: 25,000 chars gives 25000/10000 = 2, times 23 = 46, times 1.5 = 69
                // seconds. Anything under 10,000 gives zero, which the next line turns into a
                // fixed 20-second text.
                TimeSpan timeSpan = new TimeSpan(0, 0, (int)(charsCount / 10000 * 23 * 1.5));
                ExpectSpend = timeSpan.TotalSeconds <= 0 ? "20秒" : Chronographer.GetTimeSpendString(timeSpan, false);
            }
        }

        private string expectSpend;
        /// <summary>
        /// 预计耗时
        /// </summary>
        public string ExpectSpend
        {
            get
            {
                return expectSpend;
            }

            set
            {
                expectSpend = value;
                NotifyPropertyChanged("ExpectSpend");
            }
        }

        /// <summary>
        /// 程序窗口加载指令
        /// </summary>
        private CommandBase windowLoadedCommand = new CommandBase();
        public CommandBase WindowLoadedCommand
        {
            get { return windowLoadedCommand; }
            set { windowLoadedCommand = value; }
        }

        /// <summary>
        /// 取消指令
        /// </summary>
        public CommandBase CancelCommand { get; set; }

        private CommandBase<object> processBarValueChangeCommand;
        /// <summary>
        /// 进度值改变
        /// </summary>
        public CommandBase<object> ProcessBarValueChangeCommand
        {
            get { return processBarValueChangeCommand; }
            set { processBarValueChangeCommand = value;
                NotifyPropertyChanged("ProcessBarValueChangeCommand");
            }
        }

        /// <summary>
        /// Read only when the outcome is FinishedSuccess: GetAll feeds the total time, and in debug
        /// mode parts 0 to 2 feed the three stage timings.
        /// </summary>
        private Chronographer chronograph = new Chronographer(DateTime.MinValue);
        /// <summary>
        /// 计时器
        /// </summary>
        public Chronographer Chronograph
        {
            get { return chronograph; }
            set { chronograph = value; }
        }

        private List<CorrectionMistake> mistakeList;
        /// <summary>
        /// 当前返回的错误列表
        /// </summary>
        public List<CorrectionMistake> MistakeList
        {
            get { return mistakeList; }
            set { mistakeList = value; }
        }

        private double progressValue = 0;
        /// <summary>
        /// 进度值
        /// </summary>
        public double ProgressValue
        {
            get { return progressValue; }
            set {
                // Notifies only on a real change, so repeated reports of the same value raise no
                // binding update.
                if (value != progressValue)
                {
                    progressValue = value;
                    NotifyPropertyChanged("ProgressValue");
                }
            }
        }

        private TaskPanelStatusEum correctStatus = TaskPanelStatusEum.Waiting;
        /// <summary>
        /// 校对状态
        /// </summary>
        public TaskPanelStatusEum CorrectStatus
        {
            get { return correctStatus; }
            set {
                correctStatus = value;
                NotifyPropertyChanged("CorrectStatus");
                // Runs on every assignment, not only on change. Together with the same call in
                // CorrectMessage, this lets the failed page appear whichever of status and message
                // is set last. A repeated finished status dispatches again.
                DispatchCorrectResult();
            }
        }

        private string correctMessage;
        /// <summary>
        /// 校对后返回的提示
        /// </summary>
        public string CorrectMessage
        {
            get { return correctMessage; }
            set {
                correctMessage = value;
                NotifyPropertyChanged("CorrectMessage");
                DispatchCorrectResult();
            }
        }

        /// <summary>
        /// Stored only; DoCorrect passes NormalCorrect and does not read this property.
        /// </summary>
        private CorrectTypes correctTypes;
        /// <summary>
        /// 校对类型
        /// </summary>
        public CorrectTypes CorrectTypes
        {
            get { return correctTypes; }
            set { correctTypes = value; }
        }

        public CorrectingViewModel()
        {
            // Name and size come from whichever document is active when this object is built,
            // while DoCorrect looks up the active document's assembly again when the window loads.
            var document = Globals.ThisAddIn.Application.ActiveDocument;
            var fullName = document.FullName;
            if (System.IO.File.Exists(fullName))
            {
                FileInfo fileInfo = new FileInfo(fullName);
                // Writes the field directly; neither DocSize nor DocName raises change
                // notification, so the view sees them as set here.
                docSize = GetFileSize(fileInfo.Length);
            }
            DocName = document.Name;
            CancelCommand = new CommandBase();
            CancelCommand.CommandAction = () =>
            {
                Host.Close();
            };
            ProcessBarValueChangeCommand = new CommandBase<object>();
            this.processBarValueChangeCommand.CommandAction = OnProcessBarValueChange;

            //窗口加载时立即执行校对
            WindowLoadedCommand.CommandAction = DoCorrect;
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public string GetFileSize(long size)
        {
            // Steps through powers of 1024 and formats with two decimals: 500 gives 500B, and 1536
            // gives 1536/1024 = 1.50K. 1048576 is not below 1024^2, so it gives 1.00M, and any
            // size of 1024^4 or more ends in T. The decimal separator follows the current culture,
            // as ToString("f2") is given no culture.
            double unit = 1024.00; //byte
            if (size < unit)
                return size.ToString() + "B";
            if (size < Math.Pow(unit, 2))
                return (size / unit).ToString("f2") + "K"; //kb
            if (size < Math.Pow(unit, 3))
                return (size / Math.Pow(unit, 2)).ToString("f2") + "M"; //M
            if (size < Math.Pow(unit, 4))
                return (size / Math.Pow(unit, 3)).ToString("f2") + "G"; //G
            return (size / Math.Pow(unit, 4)).ToString("f2") + "T"; //T
        }

        /// <summary>
        /// 开始校对
        /// </summary>
        /// <returns></returns>
        public void DoCorrect()
        {
            // The assembly receives this object as its progress visualization, so the status,
            // message and progress properties here are what it works against.
            DocumentAssembly docAssy =  Globals.ThisAddIn.GetActiveDocumentAssembly();
            //修改成普通校对模式
            docAssy.CorrectNew(this, CorrectTypes.NormalCorrect);
        }

        private void DispatchCorrectResult()
        {
            // Only the two finished states act; any other status, such as the initial Waiting,
            // leaves the page unchanged.
            switch (CorrectStatus)
            {
                case TaskPanelStatusEum.FinishedFailed:
                    // A failure page is added only once a message is present, so a FinishedFailed
                    // status without a message waits for CorrectMessage to be set.
                    if (!string.IsNullOrEmpty(CorrectMessage))
                    {
                        // Invoke is synchronous: the calling thread waits until Control's UI
                        // thread has built and added the page, so Control must already be set.
                        Control.Dispatcher.Invoke(new Action(() =>
                        {
                            CorrectionFailedView correctionFailedView = new CorrectionFailedView(Host, correctMessage);
                            // Adds the page through the host exposed by the failed view's own view
                            // model, not through this object's Host property.
                            correctionFailedView.ViewModel.Host.ViewModel.AddContent(correctionFailedView, "", true);
                        }));
                    }
                    break;
                case TaskPanelStatusEum.FinishedSuccess:
                    // Sets the field directly, so no ProgressValue change notification is raised
                    // for this final 100.
                    progressValue = 100;
                    Control.Dispatcher.Invoke(new Action(() => {
                        CorrectionSuccessView correctionSuccessView = new CorrectionSuccessView(Host,MistakeList);
                        correctionSuccessView.ViewModel.TimeSpendTotal = Chronographer.GetTimeSpendString(Chronograph.GetAll(), false);
                        // Stage timings are filled only in debug mode; otherwise the success page
                        // keeps its empty-string defaults.
                        if (App.Setting.Systemd.DebugMode.GetValue())
                        {
                            correctionSuccessView.ViewModel.TimeSpendStage1 = Chronographer.GetTimeSpendString(this.Chronograph.GetPart(0), false);
                            correctionSuccessView.ViewModel.TimeSpendStage2 = Chronographer.GetTimeSpendString(this.Chronograph.GetPart(1), false);
                            correctionSuccessView.ViewModel.TimeSpendStage3 = Chronographer.GetTimeSpendString(this.Chronograph.GetPart(2), false);
                        }
                        Host.ViewModel.AddContent(correctionSuccessView, "", true);
                    }));
                    break;
            }
        }

        private void OnProcessBarValueChange(object val)
        {
            
        }
    }
}
