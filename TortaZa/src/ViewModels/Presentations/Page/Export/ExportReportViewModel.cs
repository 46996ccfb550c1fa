/*
 * Builds a proofreading report for the active document, downloads it to FullPath and drives a
 * progress dialog through bound properties. Construction starts GenerateReportAsync on a pool
 * thread. It gathers the proof task's mistakes and the category counts into a report request,
 * calls the report service and, on success, streams the file at the returned URL to disk. Progress
 * climbs to 50 on a timer while the request is pending, then moves from 50 to 100 in step with the
 * downloaded bytes. Every path ends by hiding the exporting image and progress bar and showing the
 * message and close button; DoClose then closes the host.
 */
using _Document = Microsoft.Office.Interop.Word._Document;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Core;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;
using Quadalor_Common.Models.Services.Entities;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;
using TortaZa.ViewModels.Presentations.Page.TaskPanel;
using TortaZa.Views.Presentations.Page.Export;
using Quadalor_Common.Core.ApiCode.Common;

namespace TortaZa.ViewModels.Presentations.Page.Export
{
    public class ExportReportViewModel : NotifyBase
    {
        BaseWindow host;
        ExportReportView control;
        string path;
        string message;   // 文本
        Visibility successImgVisible;// 成功图片
        Visibility failedImgVisible; // 失败图片
        Visibility exportingImgVisible; // 导出中图片
        Visibility msgVisible;   // 消息
        Visibility progressVisible; // 进度条
        Visibility btnVisible;   // 按钮
        /// <summary>
        /// The progress value runs from 0 to 100. Values 0 to 50 cover report generation and 50 to
        /// 100 cover the download.
        /// </summary>
        double progressValue = 0;    // 进度条实际值
        public BaseWindow Host { get => host; set => host = value; }
        public ExportReportView Control { get => control; set => control = value; }
        public string FullPath { get => path; set => path = value; }
        public string Message { get => message; set { message = value; NotifyPropertyChanged(nameof(Message)); } }

        public Visibility SuccessImgVisible { get => successImgVisible; set { successImgVisible = value; NotifyPropertyChanged(nameof(SuccessImgVisible)); } }
        public Visibility FailedImgVisible { get => failedImgVisible; set { failedImgVisible = value; NotifyPropertyChanged(nameof(FailedImgVisible)); } }
        public Visibility ExportingImgVisible { get => exportingImgVisible; set { exportingImgVisible = value; NotifyPropertyChanged(nameof(ExportingImgVisible)); } }
        public Visibility MsgVisible { get => msgVisible; set { msgVisible = value; NotifyPropertyChanged(nameof(MsgVisible)); } }
        public Visibility ProgressVisible { get => progressVisible; set { progressVisible = value; NotifyPropertyChanged(nameof(ProgressVisible)); } }
        public Visibility BtnVisible { get => btnVisible; set { btnVisible = value; NotifyPropertyChanged(nameof(BtnVisible)); } }
        /// <summary>
        /// Equal values are ignored, so repeated sets raise no redundant change notifications.
        /// </summary>
        public double ProgressValue { get => progressValue; set { if (value == progressValue) return; progressValue = value; NotifyPropertyChanged(nameof(ProgressValue)); } }
        public CommandBase CloseCommand { get; set; }
        /// <summary>
        /// The initial state shows only the exporting image and the progress bar.
        /// </summary>
        public ExportReportViewModel()
        {
            ExportingImgVisible = Visibility.Visible;
            ProgressVisible = Visibility.Visible;
            FailedImgVisible = Visibility.Collapsed;
            SuccessImgVisible = Visibility.Collapsed;
            MsgVisible = Visibility.Collapsed;
            BtnVisible = Visibility.Collapsed;
            CloseCommand = new CommandBase();
            CloseCommand.CommandAction = DoClose;
            // Export starts as soon as the view model is built, so FullPath and Host must be set
            // in the object initializer or before the task reaches them.
            // A failure outside the download's own catch ends in the failed state with the close button.
            Task.Run(() => GenerateReportAsync()).ContinueWith(t =>
            {
                Log.Error(t.Exception, "生成报告失败");
                Message = "生成报告失败";
                ExportingImgVisible = Visibility.Collapsed;
                ProgressVisible = Visibility.Collapsed;
                FailedImgVisible = Visibility.Visible;
                MsgVisible = Visibility.Visible;
                BtnVisible = Visibility.Visible;
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
        #region 异步任务方法
        /// <summary>
        /// 导出报告
        /// </summary>
        public async Task GenerateReportAsync()
        {
            // This ticker is not awaited. It adds 1 every 100 ms, so after 2 s the bar reads 20,
            // and it reaches 50 after about 5 s unless the service answers first.
            Task.Run(() =>
            {
                // The loop stops once ProgressValue reaches 50, including when the service
                // response sets it to 50 or above.
                while (ProgressValue < 50)
                {
                    Task.Delay(100).Wait();
                    ProgressValue++;
                }
            });
            DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            CorrectionInformationEntity entity = App.CorrectionMistakeTemporary?.FindName((assembly.CurrentDocument as _Document).FullName, HostProducts.Wps);
            List<ReportDetails> detailsList = new List<ReportDetails>();
            // If the document has no proof panel or the panel has no view model, the list is null
            // and the report gets no detail rows.
            ProofTaskViewModel proofTaskModel = assembly?.Proof?.ViewModel;
            List<CorrectionMistake> list = proofTaskModel?.GetMistakeList();
            // list is null when there is no proof task view model, and the report then has no rows.
            foreach (CorrectionMistake mistake in list ?? new List<CorrectionMistake>())
            {
                detailsList.Add(CreateItem(mistake));
            }
            CorrectReportEntity reportEntity = new CorrectReportEntity();
            // The report name is the target file's name, e.g. C:\out\r.pdf gives r.pdf. fileName
            // is the Word document's own name.
            reportEntity.reportName = System.IO.Path.GetFileName(FullPath);
            reportEntity.fileName = (assembly.CurrentDocument as _Document).Name;
            // The check date is formatted with the current culture's short date pattern.
            reportEntity.checkTime = assembly.LatestCorrectTime.ToShortDateString();
            reportEntity.charNum = assembly.LatestCorrectCharNum.ToString();
            // Each count is found by exact category name. A category that is absent leaves its
            // field null rather than "0".
            reportEntity.contentRiskNum = assembly.Categories.FirstOrDefault(x => x.CategoryName == "内容导向风险")?.ItemCount.ToString();
            reportEntity.formatErrorNum = assembly.Categories.FirstOrDefault(x => x.CategoryName == "格式差错")?.ItemCount.ToString();
            reportEntity.imageNum = string.Empty;
            reportEntity.knowledgeErrorNum = assembly.Categories.FirstOrDefault(x => x.CategoryName == "知识差错")?.ItemCount.ToString();
            reportEntity.symbolErrorNum = assembly.Categories.FirstOrDefault(x => x.CategoryName == "符号差错")?.ItemCount.ToString();
            reportEntity.textErrorNum = assembly.Categories.FirstOrDefault(x => x.CategoryName == "文字差错")?.ItemCount.ToString();
            reportEntity.tipProposalNum = assembly.Categories.FirstOrDefault(x => x.CategoryName == "提示建议")?.ItemCount.ToString();
            reportEntity.list = detailsList;
            //调api
            var reportRes = await Service.GenerateReport(reportEntity);
            // The bar jumps to 50 as soon as the service answers, which also ends the ticker loop.
            ProgressValue = 50;
            // CheckResponse fills result. A null result or any code other than full success goes
            // to the else branch.
            Service.CheckResponse(reportRes, out ReportResult result);
            if (result != null && result.code == ReturnCode.AllSuccessed)
            {
                // On success, data holds the URL of the generated report file.
                string downurl = result.data;
                try
                {
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(downurl);
                    HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    long allByte = httpWebResponse.ContentLength;//所有字节
                    System.IO.Stream responseStream = httpWebResponse.GetResponseStream();
                    System.IO.Stream stream = new System.IO.FileStream(this.FullPath, System.IO.FileMode.Create);
                    long currentByte = 0;//当前字节

                    byte[] bArr = new byte[1024];
                    int size = responseStream.Read(bArr, 0, bArr.Length);
                    while (size > 0)
                    {
                        currentByte = size + currentByte;
                        System.Windows.Forms.Application.DoEvents();
                        stream.Write(bArr, 0, size);
                        size = responseStream.Read(bArr, 0, bArr.Length);
                        // The downloaded share is scaled into 0–50. For example, 30,000 of 60,000
                        // bytes gives 25, so the bar shows 75. When the length is unknown (−1) or
                        // 0, the bar stays at 50 until the download ends.
                        int value = allByte > 0 ? (int)(currentByte * 50 / allByte) : 0;
                        ProgressValue = 50 + value;
                    }
                    stream.Close();
                    responseStream.Close();
                    httpWebRequest = null;
                    httpWebResponse = null;
                    responseStream = null;
                    stream = null;
                    bArr = null;

                    Log.Information("文件下载成功");
                    // Setting 100 explicitly covers an unknown length, where the loop leaves the
                    // bar at 50.
                    ProgressValue = 100;
                    FailedImgVisible = Visibility.Collapsed;
                    SuccessImgVisible = Visibility.Visible;
                    Message = "保存成功";
                }
                catch (Exception ex)
                {
                    // A download failure shows the full failed state itself and returns, skipping
                    // the common ending below.
                    Log.Error(ex, $"文件下载发生异常{ex.Message}");
                    Message = "文件下载失败";
                    ExportingImgVisible = Visibility.Collapsed;
                    ProgressVisible = Visibility.Collapsed;
                    FailedImgVisible = Visibility.Visible;
                    MsgVisible = Visibility.Visible;
                    BtnVisible = Visibility.Visible;
                    return;
                }
            }
            else
            {
                // When the service fails, only the images change here, and the ending below shows
                // the message and the button.
                Message = "生成报告失败";
                Log.Information($"生成报告失败，原因{result?.message}");
                FailedImgVisible = Visibility.Visible;
                SuccessImgVisible = Visibility.Collapsed;
            }

            // This ending is shared by a successful download and a failed service call.
            ExportingImgVisible = Visibility.Collapsed;
            ProgressVisible = Visibility.Collapsed;
            MsgVisible = Visibility.Visible;
            BtnVisible = Visibility.Visible;
        }

        /// <summary>
        /// Turns one mistake into a report row: its error type, the wrong and suggested text, a
        /// remark and a page label.
        /// </summary>
        private ReportDetails CreateItem(CorrectionMistake mistake)
        {
            ReportDetails details = new ReportDetails();
            details.errorTypeMsg = mistake.Type.name;
            List<DisplayWords> displayWordsWrong = new List<DisplayWords>();
            List<DisplayWords> displayWordsJust = new List<DisplayWords>();

            // With no suggestion, the whole word goes in as plain wrong text beside an empty
            // suggestion. Otherwise DiffHelper fills the wrong list through ref and returns the
            // suggestion list.
            if (string.IsNullOrEmpty(mistake.SuggestionText))
            {
                displayWordsWrong.Add(new DisplayWords { text = mistake.Word, highlight = false });
                displayWordsJust.Add(new DisplayWords { text = mistake.SuggestionText, highlight = false });
            }
            else
            {
                displayWordsJust = DiffHelper.GetDisplayWords(mistake.Word, mistake.SuggestionText, ref displayWordsWrong);
            }
            details.listWrong = displayWordsWrong;
            details.listJust = displayWordsJust;

            details.listRemarks = new List<DisplayWords>()
            {
                new DisplayWords
                {
                    // The remark uses the first non-null of Explanation, Reference and
                    // Description. An empty string counts as present.
                    text = mistake.Explanation ?? mistake.Reference??mistake.Description,
                    highlight = false
                }
            };
            int pageNum = DocumentAssembly.GetIndexPageNumber((Microsoft.Office.Interop.Word.Range)mistake.GetFirstRange());
            // A negative page number leaves the label empty. Otherwise, for example, 3 becomes
            // "第3页".
            details.pageNum = pageNum < 0 ? "" : "第" + pageNum.ToString() + "页";
            return details;
        }
        #endregion

        private void DoClose()
        {
            // DialogResult is set to true before Close, so the caller's ShowDialog returns true.
            Host.DialogResult  = true;
            Host.Close();
        }
    }
}
