/*
 * Imports custom words from a spreadsheet and downloads a blank template for a word type.
 * OpenFileCommand stores the chosen file in FileName and FilePath. A caller then passes a path and
 * a CustomWordTypeModel to ReadExcelToCustomWordModelList, which picks the NPOI reader by file
 * extension. Each sheet goes to AddToCustomWordModelList, which appends one model per data row to
 * a shared collection. downLoadExcelTemplate fetches the template named after the type from a
 * configured server, writes it where the user chooses, and reports the outcome in a message box.
 */
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;

using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.CustomWords;
using IxtaTor.Views.Presentations.Windows;
using TortaZa;

namespace TortaZa.ViewModels.Presentations.Page.Customize
{
    /// <summary>
    /// The path and name fields start null, so both properties show the placeholder until a file is
    /// picked.
    /// </summary>
    public class BatchImporViewModel : NotifyBase
    {
        public string FilePath
        {
            // Returns the placeholder prompt while no file is chosen, so reading FilePath before a
            // pick yields that text rather than null or empty; callers must not treat it as a path
            // without checking.
            get { return string.IsNullOrEmpty(filePath) ? "+选择文件" : filePath; }
            // Raises the change only when the value differs, so assigning the same path twice does
            // not refresh the view.
            set { if (value != filePath) { filePath = value; NotifyPropertyChanged("FilePath"); } }
        }
        public string FileName
        {
            get { return string.IsNullOrEmpty(fileName) ? "+选择文件" : fileName; }
            set { if (value != fileName) { fileName = value; NotifyPropertyChanged("FileName"); } }
        }

     
        /// <summary>
        /// CancelCommand, ConfirmCommand and DownloadExcelTemplateCommand are left null by the
        /// constructor, so the owner must assign them before the view invokes them.
        /// </summary>
        public ICommand CancelCommand { get; set; }
        public ICommand ConfirmCommand { get; set; }
        public ICommand OpenFileCommand
        {
            get
            {
                // Each read of the property builds a new command, and the dialog filter admits
                // only .xls and .xlsx files.
                return (new CommandBase
                {
                    CommandAction = () =>
                    {
                        Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog
                        {
                            Filter = "表格文件(xls,xlsx) | *.xls;*.xlsx"
                        };
                        // ShowDialog returns bool?, and only true means a file was picked;
                        // cancelling leaves FileName and FilePath unchanged.
                        if (openFileDialog.ShowDialog() == true)
                        {
                            // FileName keeps only the name with its extension, for display, while
                            // FilePath keeps the full path used for reading.
                            FileName = Path.GetFileName(openFileDialog.FileName);
                            FilePath= openFileDialog.FileName;
                        }
                    }
                });
            }
        }

        public ICommand DownloadExcelTemplateCommand { get; set; }

        public void downLoadExcelTemplate(CustomWordTypeModel wordTypeModel)
        {
            try
            {
                // A null type returns at once, with no dialog and no message.
                if (wordTypeModel == null)
                {
                    return;
                }
                // The save dialog offers the type's Name as the default file name, matching the
                // template name requested below.
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
                {
                    Filter = "表格文件|*.xlsx",
                    FileName = wordTypeModel.Name
                };
                bool? dialogResult = saveFileDialog.ShowDialog();
                // Both null and false mean the user cancelled, so nothing is downloaded.
                if (dialogResult == null || dialogResult == false) return;
                string filepath = saveFileDialog.FileName;
                System.Text.Encoding encoding = System.Text.Encoding.GetEncoding("utf-8");
                // The company home page setting is used when it is non-empty; otherwise the
                // network API endpoint is the base.
                string baseapi = string.IsNullOrEmpty(App.Setting.Systemd.CompanyHomePage.Values) ? App.Setting.Systemd.Network.ApiEndPoint.Values : App.Setting.Systemd.CompanyHomePage.Values;
                // Trailing slashes are trimmed so the parts join with one slash: a base of X/ and
                // the type 禁用词 give X/assets/excel/禁用词.xlsx.
                string url = baseapi.TrimEnd('/') + "/assets/excel/" + wordTypeModel.Name + ".xlsx";
                string tempFilePath = filepath;
                float percent = 0;
                System.IO.Stream st = null;
                System.IO.Stream so = null;
                try
                {
                    System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                    // GetResponse blocks the calling thread until headers arrive, and an HTTP
                    // error status throws a WebException, which ends in the outer catch.
                    System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                    long totalBytes = response.ContentLength;//要下载的文件总大小
                    st = response.GetResponseStream();
                    // FileMode.Create overwrites any file already at the chosen path, so a
                    // download that fails midway can leave a partial file there.
                    so = new System.IO.FileStream(tempFilePath, System.IO.FileMode.Create);
                    long totalDownloadedByte = 0;
                    byte[] by = new byte[1024];
                    // Copies in 1024-byte chunks until Read returns 0, which marks the end of the
                    // response body.
                    int osize = st.Read(by, 0, by.Length);
                    while (osize > 0)
                    {
                        totalDownloadedByte = osize + totalDownloadedByte;
                        // DoEvents pumps pending window messages between chunks so the window
                        // keeps repainting while the copy runs on its thread.
                        System.Windows.Forms.Application.DoEvents();
                        so.Write(by, 0, osize);
                        osize = st.Read(by, 0, by.Length);
                        percent = (float)totalDownloadedByte / (float)totalBytes * 100;
                    }
                    so.Close();
                    st.Close();
                }
                catch (System.Exception ex)
                {
                    throw;
                }
                finally
                {
                    // Closes the streams again on every exit path; the null checks cover a failure
                    // that happened before either stream was opened.
                    so?.Close();
                    st?.Close();
                }
                QuadalorMessageBox.Success("已下载");
            }
            catch (Exception e)
            {
                // Any failure from the dialog, request, file or copy lands here and shows the
                // failure text in place of the success text.
                QuadalorMessageBox.Success("下载失败");
            }

        }

        private string filePath;
        private string fileName;

        public BatchImporViewModel()
        {

        }
        /// <summary>
        /// Always returns a collection, never null. On any error it shows the message and returns
        /// the rows gathered before the failure, which may be none.
        /// </summary>
        public ObservableCollection<CustomWordModel> ReadExcelToCustomWordModelList(string filePath, CustomWordTypeModel WordType)
        {
            ObservableCollection<CustomWordModel> keyValuePairs = new ObservableCollection<CustomWordModel>();

            try
            {
                IWorkbook workbook;
                ISheet sheet;
                string fileExt = Path.GetExtension(filePath);
                // FileShare.ReadWrite lets the workbook be read while another program still has it
                // open for writing.
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    //XSSFWorkbook 适用XLSX格式，HSSFWorkbook 适用XLS格式
                    fs.Position = 0;
                    // Only a case-insensitive .xls extension selects HSSFWorkbook; every other
                    // extension, including none, is parsed as .xlsx by XSSFWorkbook.
                    if (string.Equals(fileExt, ".xls", StringComparison.OrdinalIgnoreCase))
                        workbook = new HSSFWorkbook(fs);
                    else
                        workbook = new XSSFWorkbook(fs);
                    sheet = workbook.GetSheetAt(0);//读取第一张sheet表
                    AddToCustomWordModelList(sheet, keyValuePairs, WordType);
                    // Leader-duty imports also read the second sheet into the same collection, so
                    // the first sheet's rows always come first.
                    if (WordType.TypeId == CustomizeWordTypes.领导人职务)
                    {
                        sheet = workbook.GetSheetAt(1);//读取第二张sheet表
                        AddToCustomWordModelList(sheet, keyValuePairs, WordType);
                    }
                }
            }
            catch (Exception ex)
            {
                QuadalorMessageBox.Fail(ex.Message);

            }
            return keyValuePairs;

        }
        /// <summary>
        /// LastRowNum is the zero-based index of the last row. Most sheets have a header at row
        /// index 1 and data from row 2, while the sheet named 中央领导人信息 has its header at 0 and data
        /// from 1. For example, a header at 1 with LastRowNum 10 makes i run from 2 to 10, giving
        /// nine models.
        /// </summary>
        private void AddToCustomWordModelList(ISheet sheet, ObservableCollection<CustomWordModel> keyValuePairs, CustomWordTypeModel WordType)
        {
            int rowCount = sheet.LastRowNum;//总行数
            int row_start = 1;
            if (sheet.SheetName == "中央领导人信息")
            {
                row_start = 0;
            }
            // The header row also fixes the column count. If that row is missing, firstRow is null
            // and the failure surfaces in the caller's catch.
            IRow firstRow = sheet.GetRow(row_start);//第一行
            // LastCellNum is one past the last cell index, so a header with cells 0 and 1 gives 2.
            int cellCount = firstRow.LastCellNum;//列数
            for (int i = row_start + 1; i <= rowCount; i++)
            {
                // Leader-duty rows become LeaderModel objects with three-slot organ arrays and
                // level 国家. Other types get a plain CustomWordModel with no type set.
                CustomWordModel customWordModel = WordType.TypeId == CustomizeWordTypes.领导人职务 ? new LeaderModel
                {
                    customWordType = WordType,
                    word_type = WordType.TypeId,
                    organ_str = new string[3],
                    organ_id = new string[3],
                    administrative_type = GovernmentLevel.国家

                } : new CustomWordModel();
                IRow row = sheet.GetRow(i);
                // Blank rows come back as null and are skipped, so they add no model.
                if (row == null) continue;
                if (WordType.TypeId == CustomizeWordTypes.领导人职务)
                {
                    // The 地方领导人信息 sheet has ten columns: the name, five place levels from province
                    // to village, three organ columns and the duty. This sheet also switches the
                    // level to 地方.
                    if (sheet.SheetName == "地方领导人信息")
                    {
                        ((LeaderModel)customWordModel).administrative_type = GovernmentLevel.地方;
                        customWordModel.word_text = row.GetCell(0)?.ToString().Trim();
                        ((LeaderModel)customWordModel).province_name = row.GetCell(1)?.ToString().Trim();
                        ((LeaderModel)customWordModel).city_name = row.GetCell(2)?.ToString().Trim();
                        ((LeaderModel)customWordModel).county_name = row.GetCell(3)?.ToString().Trim();
                        ((LeaderModel)customWordModel).town_name = row.GetCell(4)?.ToString().Trim();
                        ((LeaderModel)customWordModel).village_name = row.GetCell(5)?.ToString().Trim();
                        ((LeaderModel)customWordModel).organ_str_one = row.GetCell(6)?.ToString().Trim();
                        ((LeaderModel)customWordModel).organ_str_two = row.GetCell(7)?.ToString().Trim();
                        ((LeaderModel)customWordModel).organ_str_three = row.GetCell(8)?.ToString().Trim();
                        ((LeaderModel)customWordModel).duty_str = row.GetCell(9)?.ToString().Trim();

                    }
                    else
                    {
                        // Any other sheet for this type uses five columns: the name, three organ
                        // columns and the duty. A missing cell leaves its field null through the
                        // ?. operator.
                        customWordModel.word_text = row.GetCell(0)?.ToString().Trim();
                        ((LeaderModel)customWordModel).organ_str_one = row.GetCell(1)?.ToString().Trim();
                        ((LeaderModel)customWordModel).organ_str_two = row.GetCell(2)?.ToString().Trim();
                        ((LeaderModel)customWordModel).organ_str_three = row.GetCell(3)?.ToString().Trim();
                        ((LeaderModel)customWordModel).duty_str = row.GetCell(4)?.ToString().Trim();
                    }



                }
                else
                {
                    // Column 0 becomes the word text and column 1 the reason, and later columns
                    // are ignored. If the header has only one cell, the reason is never read.
                    for (int j = 0; j < cellCount; j++)
                    {
                        var cell = row.GetCell(j);
                        if (j == 0)
                        {
                            customWordModel.word_text = cell?.ToString().Trim();
                        }
                        else if (j == 1)
                        {
                            customWordModel.word_reason = cell?.ToString().Trim();
                        }

                    }
                }

                // Every non-null row is added, including rows whose text is empty or repeats an
                // earlier row.
                keyValuePairs.Add(customWordModel);

            }

        }
    }
}
