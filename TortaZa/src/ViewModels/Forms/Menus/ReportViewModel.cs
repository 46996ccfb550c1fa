/*
 * Exports a proofreading quality report for the active Word document. When the proof view model
 * has mistakes, the user picks a .docx save path, and an ExportReportView given that path is shown
 * in a 608 by 350 modal window. Exceptions inside the try block are logged with Serilog and
 * otherwise swallowed, so no error window appears.
 */
using System;
using System.Linq;
using Quadalor_Common.Core;
using Quadalor_Common.Interfaces.Menus;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Presentations.Page.Export;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class ReportViewModel : IInvocable
    {

        public void Invoke()
        {
            DocumentAssembly documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            var exportCorrection = App.CorrectionMistakeTemporary?.FindName(documentAssembly?.CurrentDocument?.FullName, Quadalor_Common.Definitions.HostProducts.MicrosoftWord);
            try
            {
                var viewMode = documentAssembly?.Proof?.ViewModel;
                var list = viewMode?.GetMistakeList();
                // A missing assembly, proof or view model is treated the same as an empty list and
                // only shows the "no mistakes" message.
                if (list == null || !list.Any())
                {
                    IxtaTor.Views.Presentations.Windows.QuadalorMessageBox.ShowMessageBox("暂无错误");
                    return;
                }

                string selectExcelFilter = "Microsoft Word(2007/2010 of after) files|*.docx|Microsoft Word(97—2003) files|*.doc|All files (*.*)|*.*";
                string fileName = $"质量检查审校报告_{Datetime.Format()}.docx";
                // Cancelling the dialog returns null, which ends the command before the export
                // window opens.
                var filePath = ChooseSaveFile(selectExcelFilter, fileName, "请选择导出勘误表位置");
                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }
                MainWindowV10 window = new MainWindowV10();
                // Only the window and the chosen path are handed on; this method itself writes
                // nothing to filePath.
                ExportReportView exportWordView = new ExportReportView(window, filePath);
                window.ViewModel.SetWindowInfomation("提示", 608, 350);
                window.ViewModel.AddContent(exportWordView, "");
                if (window.ShowDialog().HasValue)
                {
                    window.Close();
                    GC.Collect();
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Shows a save dialog with the given filter, name and title. Returns the chosen file name,
        /// or null when the dialog does not return true.
        /// </summary>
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
