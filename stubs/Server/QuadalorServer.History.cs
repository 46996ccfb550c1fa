// Stand-in for the service's history, report and errata-sheet endpoints: saved results are kept per
// account; the report (.docx) and the sheet (.xlsx) are written with NPOI from what is sent and offered
// for download at an address of their own.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NPOI.XSSF.UserModel;
using NPOI.XWPF.UserModel;

namespace Stubs.Server
{
    public partial class QuadalorServer
    {
        /// <summary>account → its saved results (fileName, fileMd5, sourceJson)</summary>
        private readonly Dictionary<string, List<Dictionary<string, string>>> histories = new Dictionary<string, List<Dictionary<string, string>>>();

        private static readonly string[][] ReportFields =
        {
            new[] { "fileName", "文件名" }, new[] { "checkTime", "校对时间" }, new[] { "charNum", "字数" },
            new[] { "contentRiskNum", "内容导向风险" }, new[] { "formatErrorNum", "格式差错" }, new[] { "knowledgeErrorNum", "知识差错" },
            new[] { "symbolErrorNum", "符号差错" }, new[] { "textErrorNum", "文字差错" }, new[] { "tipProposalNum", "提示建议" },
            new[] { "imageNum", "图片" },
        };

        private static readonly (string Title, Func<JToken, string> Value)[] SheetColumns =
        {
            ("页码", row => (string)row["page"]),
            ("问题词语", row => (string)row["word"]),
            ("错误类型", row => (string)row.SelectToken("type.name")),
            ("建议内容", row => row["suggest"] is JArray suggest ? string.Join("；", suggest) : ""),
            ("原句", row => (string)row["context"]),
        };

        partial void RouteHistory()
        {
            Route("history/save", form => Authorized(form, user => SaveHistory(user, form)));
            Route("history/get", form => Authorized(form, user => Ok(FindHistory(user, form["fileMd5"], form["fileName"]))));
            Route("report/generate", form => Authorized(form, user => Ok(Offer(BuildReport(form), "docx"))));
            Route("mistake/exportExcel", form => Authorized(form, user => Ok(Offer(BuildSheet(JArray.Parse(form["list"])), "xlsx"))));
        }

        /// <summary>Keeps the result, replacing an earlier one of the same file name.</summary>
        private object SaveHistory(string user, NameValueCollection form)
        {
            lock (histories)
            {
                if (!histories.TryGetValue(user, out var saved))
                {
                    histories[user] = saved = new List<Dictionary<string, string>>();
                }
                saved.RemoveAll(x => x["fileName"] == form["fileName"]);
                saved.Add(new Dictionary<string, string> { ["fileName"] = form["fileName"], ["fileMd5"] = form["fileMd5"], ["sourceJson"] = form["sourceJson"] });
            }
            return Ok(null);
        }

        /// <summary>The result saved for the MD5, or for the file name when no MD5 is given; null when none.</summary>
        private Dictionary<string, string> FindHistory(string user, string fileMd5, string fileName)
        {
            lock (histories)
            {
                return histories.TryGetValue(user, out var saved)
                    ? saved.FirstOrDefault(x => string.IsNullOrEmpty(fileMd5) ? x["fileName"] == fileName : x["fileMd5"] == fileMd5)
                    : null;
            }
        }

        /// <summary>Serves content once at a new address under the prefix, and returns that address.</summary>
        private string Offer(byte[] content, string extension)
        {
            var path = "files/" + Guid.NewGuid().ToString("N") + "." + extension;
            Route(path, form => content);
            return listener.Prefixes.First().TrimEnd('/') + "/" + path;
        }

        /// <summary>The report: its title, the document's figures, and a table of the mistakes, differing text in red.</summary>
        private static byte[] BuildReport(NameValueCollection form)
        {
            var document = new XWPFDocument();
            var title = document.CreateParagraph().CreateRun();
            title.IsBold = true;
            title.SetText(form["reportName"]);
            foreach (var field in ReportFields)
            {
                document.CreateParagraph().CreateRun().SetText(field[1] + "：" + form[field[0]]);
            }
            var rows = JArray.Parse(form["list"]);
            var table = document.CreateTable(rows.Count + 1, 5);
            var headers = new[] { "错误类型", "原文", "建议", "说明", "页码" };
            for (int i = 0; i < headers.Length; i++)
            {
                table.GetRow(0).GetCell(i).SetText(headers[i]);
            }
            for (int r = 0; r < rows.Count; r++)
            {
                var row = table.GetRow(r + 1);
                row.GetCell(0).SetText((string)rows[r]["errorTypeMsg"] ?? "");
                Fill(row.GetCell(1), rows[r]["listWrong"]);
                Fill(row.GetCell(2), rows[r]["listJust"]);
                Fill(row.GetCell(3), rows[r]["listRemarks"]);
                row.GetCell(4).SetText((string)rows[r]["pageNum"] ?? "");
            }
            using (var stream = new MemoryStream())
            {
                document.Write(stream);
                return stream.ToArray();
            }
        }

        private static void Fill(XWPFTableCell cell, JToken words)
        {
            foreach (var word in words as JArray ?? new JArray())
            {
                var run = cell.Paragraphs[0].CreateRun();
                run.SetText((string)word["text"] ?? "");
                if ((bool)word["highlight"])
                {
                    run.SetColor("FF0000");
                }
            }
        }

        /// <summary>The errata sheet: a header row, then one row per mistake sent.</summary>
        private static byte[] BuildSheet(JArray rows)
        {
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("勘误表");
            var header = sheet.CreateRow(0);
            header.CreateCell(0).SetCellValue("序号");
            for (int c = 0; c < SheetColumns.Length; c++)
            {
                header.CreateCell(c + 1).SetCellValue(SheetColumns[c].Title);
            }
            for (int r = 0; r < rows.Count; r++)
            {
                var row = sheet.CreateRow(r + 1);
                row.CreateCell(0).SetCellValue(r + 1);
                for (int c = 0; c < SheetColumns.Length; c++)
                {
                    row.CreateCell(c + 1).SetCellValue(SheetColumns[c].Value(rows[r]));
                }
            }
            using (var stream = new MemoryStream())
            {
                workbook.Write(stream);
                return stream.ToArray();
            }
        }
    }
}
