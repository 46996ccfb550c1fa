using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;
using Quadalor_Common.Core;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Models.Core;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Corrections.CorrectionMistakes.ExportExcelEntities;
using Quadalor_Common.Models.Services.Entities;
using Quadalor_Common.Util;
using Stubs.Server;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Export and history through Service against the stand-in server, as the menu commands call it:
    /// a saved result found again by its file's MD5 and by name, the report and the errata sheet
    /// written to files that NPOI reads back.
    /// </summary>
    public class ExportHistoryTests
    {
        [Fact]
        public void SavedHistoryIsFoundByTheFilesMd5ThenOnlyByName()
        {
            using (ShippedService.Start("reader"))
            {
                var document = Path.GetTempFileName();
                File.WriteAllText(document, "请按装软件");
                // WordCorrectionMistake names WPF types and does not load under Mono; this mistake sets its commands the same way.
                var mistakes = new List<CorrectionMistake> { new IxtaTor.Models.Mistakes.WordFormulaCorrectionMistake { Word = "按装", PositionStart = 1 } };
                // The MD5 is taken while the file still holds its first text, so the saved entry
                // matches that content only.
                var saved = Service.SaveHistory(new CorrectHistoryEntity { fileName = "a.docx", fileMd5 = EncryptUtil.GetFileMD5(document), sourceJson = JsonConvert.SerializeObject(mistakes) }).Result;
                Service.CheckResponse(saved, out ApiResult result);
                // Appending one character changes the file's MD5, so the lookup by hash that
                // follows should find nothing while the lookup by name still finds the entry.
                File.AppendAllText(document, "。");
                var changed = JsonConvert.DeserializeObject<CorrectHistoryResponseEntity>(Service.GetHistory(new CorrectHistoryEntity { fileMd5 = EncryptUtil.GetFileMD5(document) }).Result);
                var byName = JsonConvert.DeserializeObject<CorrectHistoryResponseEntity>(Service.GetHistory(new CorrectHistoryEntity { fileName = "a.docx" }).Result);

                Assert.Equal(200, result.code);
                Assert.Null(changed.data);
                Assert.Equal("按装", JsonConvert.DeserializeObject<List<CorrectionMistake>>(byName.data.sourceJson).Single().Word);
            }
        }

        [Fact]
        public void ReportShowsTheDifferingTextOfEachMistake()
        {
            using (ShippedService.Start("reader"))
            {
                var wrong = new List<DisplayWords>();
                // The ref list receives the parts of "按装" and the returned list the parts of "安装";
                // both go into the report row as they are.
                var just = DiffHelper.GetDisplayWords("按装", "安装", ref wrong);
                var report = new CorrectReportEntity { reportName = "r.docx", fileName = "a.docx", list = new List<ReportDetails> { new ReportDetails { errorTypeMsg = "文字差错", listWrong = wrong, listJust = just, pageNum = "第1页" } } };
                Service.CheckResponse(Service.GenerateReport(report).Result, out ReportResult result);
                // The report comes back as an address in result.data; row 0 of the first table is
                // the header, so row 1 holds the single mistake.
                var row = new XWPFDocument(new WebClient().OpenRead(result.data)).Tables[0].Rows[1];

                Assert.Equal(new[] { "文字差错", "按装", "安装", "", "第1页" }, row.GetTableCells().Select(x => x.GetText()));
                // "安装" differs from "按装" only in its first character, so that run is red and the
                // shared second character's run has no colour.
                Assert.Equal(new[] { "FF0000", null }, row.GetCell(2).Paragraphs[0].Runs.Select(x => x.GetColor()));
            }
        }

        [Fact]
        public void ErrataSheetIsWrittenToTheChosenFile()
        {
            using (ShippedService.Start("reader"))
            {
                var path = Path.GetTempFileName();
                var items = new[] { new ExportMistakeItem { page = "1", word = "按装", suggest = new[] { "安装", "装上" }, context = "请按装软件" } };
                // The task's result is cast to FileStream, so the export has to hand back the
                // stream it wrote to.
                var file = (FileStream)Service.ExportMistakeListExcel(items, path).Result;
                // The bytes are copied into a MemoryStream, so NPOI reads the file as saved on
                // disk rather than through the export's own stream.
                var row = new XSSFWorkbook(new MemoryStream(File.ReadAllBytes(path))).GetSheetAt(0).GetRow(1);

                Assert.Equal(path, file.Name);
                // Cells 1 to 5 are read, skipping column 0; the two suggestions are expected
                // joined by a full-width semicolon and the third cell empty.
                Assert.Equal(new[] { "1", "按装", "", "安装；装上", "请按装软件" }, Enumerable.Range(1, 5).Select(i => row.GetCell(i).StringCellValue));
            }
        }
    }
}
