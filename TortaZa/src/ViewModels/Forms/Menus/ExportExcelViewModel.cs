/*
 * Exports the active document's proofreading mistakes to Excel, choosing the path by the
 * configured export feature version. The V10 path asks for a save location, converts each mistake
 * with CreateItem and passes the array to the service for writing. The other path builds
 * SheetModel rows and writes them with an Npoi mapper straight to the desktop. Both paths end in a
 * success window, and any exception is logged and shown as a failure window instead.
 */
using Microsoft.Office.Interop.Word;
using Npoi.Mapper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Menus;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Corrections.CorrectionMistakes.ExportExcelEntities;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Presentations.Page.Export;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class ExportExcelViewModel : IInvocable
    {
        /// <summary>
        /// 导出excel报告文档处理
        /// </summary>
        public void Invoke()
        {
            var documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            try
            {
                // The null-conditional chain sends a missing assembly, proof or view model to the
                // same "no mistakes" message as an empty list.
                var viewMode = documentAssembly?.Proof?.ViewModel;
                var list = viewMode?.GetMistakeList();
                if (list == null || !list.Any())
                {
                    QuadalorMessageBox.ShowMessageBox("暂无错误");
                    return;
                }
                var exportfeatureVersion = App.Setting.Systemd.Feature.ExportExcel.GetValues<FeatureExportExcelVersions>();
                if (exportfeatureVersion == FeatureExportExcelVersions.V10)
                {
                    string selectExcelFilter = "Microsoft Excel(2007/2010 of after) files|*.xlsx|Microsoft Excel(97—2003) files|*.xls|All files (*.*)|*.*";
                    // The suggested name joins the document name, a fixed label and a timestamp
                    // from Datetime.Format. The user can still change it in the dialog.
                    string fileName = $"{documentAssembly.CurrentDocument.Name}_校对通勘误表_{Datetime.Format(Pattern.FullDateTime)}.xlsx";
                    var filePath = ChooseSaveFile(selectExcelFilter, fileName, "请选择导出勘误表位置");
                    // A null or empty path means the dialog was cancelled, so nothing is exported.
                    if (string.IsNullOrEmpty(filePath))
                    {
                        return;
                    }
                    List<ExportMistakeItem> export = new List<ExportMistakeItem>();
                    //导出数据
                    foreach (var item in list)
                    {
                        export.Add(CreateItem(item));
                    }
                    // Result blocks until the service finishes. The response is cast to
                    // FileStream, so a non-null result of another type throws InvalidCastException
                    // and ends in the failure window.
                    var fileResult = (FileStream)Service.ExportMistakeListExcel(export.ToArray(), filePath).Result;
                    MainWindowV00 window = new MainWindowV00();
                    window.Width = 468;
                    window.Height = 260;
                    ExportCorrectView exportCorrectView = new ExportCorrectView();
                    window.ViewModel.AddContent(exportCorrectView, "");
                    window.ShowDialog();
                }
                else
                {
                    // This path writes to the desktop folder without asking for a location.
                    string export = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
                    //导出数据
                    Mapper mapper = new Mapper();
                    List<SheetModel> sheetModels = new List<SheetModel>();
                    // The loop reads the view model's MistakeList directly. Row number i + 1 is
                    // 1-based, so the first mistake is numbered 1.
                    for (int i = 0; i < documentAssembly?.Proof?.ViewModel?.MistakeList.Count; i++)
                    {
                        var item = documentAssembly?.Proof?.ViewModel?.MistakeList[i];
                        SheetModel sheet = new SheetModel();
                        sheetModels.Add(sheet);
                        sheet.sheetIndex = i + 1;
                        sheet.typeName = item.Type.name;
                        sheet.suggestString = item.GetSuggest();
                        sheet.word = item.Word;
                        sheet.mistakeCategory = item.Confidence.ToString();
                        sheet.sourceText = item.Context;
                        sheet.correctStatus = item.IsCorrect ? "已处理" : "未处理";
                    }
                    // Each Map call binds a column header caption to one SheetModel property,
                    // which fixes the sheet's columns and their headers.
                    mapper.Map<SheetModel>("序号", o => o.sheetIndex)
                  .Map<SheetModel>("问题词语", o => o.word)
                  .Map<SheetModel>("错误类型", o => o.typeName)
                  .Map<SheetModel>("错误分类", o => o.mistakeCategory)
                  .Map<SheetModel>("建议内容", o => o.suggestString)
                  .Map<SheetModel>("状态", o => o.correctStatus)
                  .Map<SheetModel>("原句", o => o.sourceText);
                    string fileName = $"{documentAssembly.CurrentDocument.Name}_校对通勘误表_{DateTime.Now.ToLongDateString()}_{DateTime.Now.ToLongTimeString()}.xlsx";
                    // Spaces and colons from the long date and time strings are stripped because
                    // Windows file names cannot contain colons. For example, 14:05:09 becomes
                    // 140509.
                    fileName = fileName.Replace(" ", string.Empty).Replace(":", string.Empty);
                    var filepath = @export + "\\" + fileName;
                    //保存excel
                    mapper.Save(filepath, sheetModels, 0, true, true);
                    MainWindowV00 window = new MainWindowV00();
                    window.Width = 468;
                    window.Height = 260;
                    window.ViewModel.AddContent(new ExportCorrectView(), "");
                    window.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in either path, including the blocking service call or the
                // file save, is logged with Serilog and shown as an export-failed window instead
                // of reaching the host.
                Serilog.Log.Error(ex, ex.Message);
                MainWindowV00 windowV00 = new MainWindowV00();
                windowV00.Width = 468;
                windowV00.Height = 260;
                windowV00.ViewModel.AddContent(new ExportFailedView(), "");
                windowV00.ShowDialog();
            }
        }

        /// <summary>
        /// Copies one mistake's context, word, HTML, suggestions, position and type into an
        /// ExportMistakeItem. handle_status and um_error_level are stored as ints through
        /// EnumToInt.
        /// </summary>
        private ExportMistakeItem CreateItem(Quadalor_Common.Models.Corrections.CorrectionMistake mistake)
        {
            ExportMistakeItem item = new ExportMistakeItem();
            //获取错误信息
            item.context = mistake.Context;
            item.word = mistake.Word;
            //获取错误页面
            int pageNumber = DocumentAssembly.GetIndexPageNumber((Range)mistake.GetFirstRange());
            item.page = pageNumber < 0 ? "" : pageNumber.ToString();
            //获取html
            item.wordHtml = mistake.WordHtml;
            //获取建议数组
            item.suggest = mistake.Suggestions.Select(x => x.Suggestion).ToArray();
            item.handle_status = mistake.CorrectType.EnumToInt();
            item.position = mistake.PositionStart;
            item.type = mistake.Type;

            item.contextInfo = mistake.ContextInfo;
            item.um_error_level = mistake.Confidence.EnumToInt();
            return item;
        }
        /// <summary>
        /// 选择文件
        /// </summary>
        /// <param name="extension">格式 例如 *.doc, *.docx, *.txt</param>
        /// <returns></returns>
        public string SelectFileWpf(string extension, string filename)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog
            {
                Filter = extension,
                FileName = filename
            };
            if (ofd.ShowDialog().GetValueOrDefault())
            {
                return ofd.FileName;
            }
            return null;
        }

        public static string ChooseSaveFile(string filter, string fileName, string title)
        {
            Microsoft.Win32.SaveFileDialog ofd = new Microsoft.Win32.SaveFileDialog
            {
                FileName = fileName,
                Filter = filter,
                Title = title
            };
            if (ofd.ShowDialog().GetValueOrDefault())
            {
                return ofd.FileName;
            }
            return null;
        }


    }
}
