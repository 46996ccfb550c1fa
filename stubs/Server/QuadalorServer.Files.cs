// Stand-in for the files the service offers for download: the add-in's version file (latest.xml), which lists
// the versions published per branch (nothing is published until a run or a test publishes a version), and the
// batch-import template of each custom word type (assets/excel/<name>.xlsx), written with NPOI in the layout
// that the type's import reads back.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Stubs.Server
{
    /// <summary>An answer written as its bytes are, under its own content type.</summary>
    public class FileAnswer
    {
        public string ContentType;

        public byte[] Content;
    }

    public partial class QuadalorServer
    {
        /// <summary>branch tag (the alias lower-cased) → the version published on it</summary>
        private readonly Dictionary<string, string> publishedVersions = new Dictionary<string, string>();

        /// <summary>The word types imported from one sheet: name → the headers of the columns read (the word, then its reason).</summary>
        private static readonly Dictionary<string, string[]> wordTemplates = new Dictionary<string, string[]>
        {
            ["禁用词"] = new[] { "禁用词", "禁用原因" },
            ["敏感词"] = new[] { "敏感词", "敏感类型" },
            ["正词"] = new[] { "正词" },
            ["错词"] = new[] { "错词", "正词" },
            ["重点词"] = new[] { "重点词" },
            ["领导人排序"] = new[] { "名称", "领导人排序" },
        };

        private static readonly string[] centralLeaderHeaders = { "姓名", "机构一", "机构二", "机构三", "职务" };

        private static readonly string[] localLeaderHeaders = { "姓名", "省", "市", "县", "乡镇", "村", "机构一", "机构二", "机构三", "职务" };

        partial void RouteFiles()
        {
            Route("update/", form => LatestVersions());
            Route("assets/excel/", form => Template(Uri.UnescapeDataString(form["path"])));
        }

        /// <summary>Publishes version on the branch of that alias (e.g. StandardBranch); the version file lists it from then on.</summary>
        public void PublishVersion(string branch, string version)
        {
            lock (publishedVersions)
            {
                publishedVersions[branch.ToLower()] = version;
            }
        }

        /// <summary>
        /// Finds the prefix route (a path ending in '/') that path lies under; its handler reads the rest of
        /// path from form["path"].
        /// </summary>
        private bool TryPrefix(string path, NameValueCollection form, out Func<NameValueCollection, object> handler)
        {
            var prefix = routes.Keys.FirstOrDefault(x => x.EndsWith("/") && path.StartsWith(x));
            handler = prefix is null ? null : routes[prefix];
            form["path"] = path.Substring(prefix?.Length ?? 0);
            return handler != null;
        }

        /// <summary>The version file: under Latest, one Branch (its Tag) with its Version per published branch.</summary>
        private FileAnswer LatestVersions()
        {
            lock (publishedVersions)
            {
                var latest = new XElement("Latest", publishedVersions.Select(x => new XElement("Branch", new XAttribute("Tag", x.Key), new XElement("Version", x.Value))));
                return new FileAnswer { ContentType = "text/xml; charset=utf-8", Content = Encoding.UTF8.GetBytes(latest.ToString()) };
            }
        }

        /// <summary>
        /// The template of the word type named by the file (name.xlsx): a title row and a header row above the
        /// words; for 领导人职务 the sheet 中央领导人信息 with its header first, then 地方领导人信息 with a title row.
        /// </summary>
        private static object Template(string file)
        {
            var name = Path.GetFileNameWithoutExtension(file);
            var workbook = new XSSFWorkbook();
            if (name == "领导人职务")
            {
                Headers(workbook.CreateSheet("中央领导人信息").CreateRow(0), centralLeaderHeaders);
                var local = workbook.CreateSheet("地方领导人信息");
                local.CreateRow(0).CreateCell(0).SetCellValue("地方领导人信息");
                Headers(local.CreateRow(1), localLeaderHeaders);
            }
            else if (wordTemplates.TryGetValue(name, out var headers))
            {
                var sheet = workbook.CreateSheet(name);
                sheet.CreateRow(0).CreateCell(0).SetCellValue(name + "批量导入模板");
                Headers(sheet.CreateRow(1), headers);
            }
            else
            {
                return Fail(404, "no template " + name);
            }
            using (var stream = new MemoryStream())
            {
                workbook.Write(stream);
                return new FileAnswer { ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", Content = stream.ToArray() };
            }
        }

        private static void Headers(IRow row, string[] headers)
        {
            for (int c = 0; c < headers.Length; c++)
            {
                row.CreateCell(c).SetCellValue(headers[c]);
            }
        }
    }
}
