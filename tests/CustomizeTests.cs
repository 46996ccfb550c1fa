/*
 * Tests of the custom word types and the theme settings. Most tests start the shipped service
 * inside a using block, cast SettingHelper.setting to SettingRoot and take one word type from
 * Systemd.CustomWordTypes by TypeId. Adding, listing, deleting and importing words then go through
 * that type's own methods. Workbooks to import are built in memory with NPOI or downloaded from
 * the server's template address. One test reads a spreadsheet file straight through
 * BatchImporViewModel, and another saves and reloads a copy of the shipped settings file.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using NPOI.XSSF.UserModel;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Models.CustomWords;
using Quadalor_Common.Util;
using Stubs.Server;
using TortaZa.ViewModels.Presentations.Page.Customize;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The custom dictionary through the word types the shipped settings hold, against the stand-in
    /// server; the theme colours saved in the settings.
    /// </summary>
    public class CustomizeTests
    {
        [Fact]
        public void AddedWordIsListedThenDeleted()
        {
            using (ShippedService.Start("writer"))
            {
                var setting = (SettingRoot)SettingHelper.setting;
                var wrongWords = setting.Systemd.CustomWordTypes.Find(x => x.TypeId == CustomizeWordTypes.错词);
                var added = wrongWords.AddWord(new CustomWordModel { word_type = wrongWords.TypeId, word_text = "环保督查", word_reason = "环保督察" }).Result;
                // Same word text again, this time with no reason; the assertions expect this add
                // refused and one word listed, keeping the first add's reason.
                var again = wrongWords.AddWord(new CustomWordModel { word_type = wrongWords.TypeId, word_text = "环保督查" }).Result;
                // CustomWords is read right after this call returns, so the test relies on the
                // list being filled by then.
                wrongWords.GetCustomWords();
                var word = wrongWords.CustomWords.Single();
                // The arguments 3 and 2 are passed as they stand, with the word's id as text; what
                // is checked is success and an empty list afterwards.
                var deleted = wrongWords.HandleWords(3, 2, word.detection_lexicon_id.ToString()).Result;

                Assert.True(added.IsSuccess());
                Assert.False(again.IsSuccess());
                Assert.Equal(("环保督察", CustomWordStatusEnums.启用), (word.word_reason, word.word_status));
                Assert.True(deleted.IsSuccess());
                Assert.Empty(wrongWords.CustomWords);

                // Signed out, the list comes back as an error reply without data.
                Service.LogOut().Wait();
                wrongWords.GetCustomWords();
                // False here shows that a failed fetch still clears the processing state.
                Assert.False(wrongWords.IsProcessing);
            }
        }

        [Fact]
        public void LeadersImportedFromBothSheetsKeepTheirLevel()
        {
            var workbook = new XSSFWorkbook();
            var central = workbook.CreateSheet("中央领导人信息");
            central.CreateRow(0).CreateCell(0).SetCellValue("姓名");
            central.CreateRow(1).CreateCell(0).SetCellValue("张三");
            var local = workbook.CreateSheet("地方领导人信息");
            // The central sheet starts with its header row, while the local sheet has a title row
            // above its header, so local words begin one row lower.
            local.CreateRow(0).CreateCell(0).SetCellValue("地方领导人");
            local.CreateRow(1).CreateCell(0).SetCellValue("姓名");
            var row = local.CreateRow(2);
            row.CreateCell(0).SetCellValue("李四");
            // Column 9 is the tenth local header, 职务, so 李四 gets the duty 市长, while 张三 has no duty
            // cell and is expected to have null.
            row.CreateCell(9).SetCellValue("市长");
            var file = new MemoryStream();
            // The second argument keeps the stream open after writing, and rewinding it lets the
            // import read from the first byte.
            workbook.Write(file, true);
            file.Position = 0;

            using (ShippedService.Start("writer"))
            {
                var setting = (SettingRoot)SettingHelper.setting;
                var leaders = setting.Systemd.CustomWordTypes.Find(x => x.TypeId == CustomizeWordTypes.LeaderDuty);
                var result = leaders.AddBatchWords(file, leaders).Result;

                Assert.Equal(2, result.data.succ_arr.Length);
                Assert.Equal(new[] { ("张三", GovernmentLevel.Central, (string)null), ("李四", GovernmentLevel.Local, "市长") },
                    leaders.Leaders.Select(x => (x.word_text, x.administrative_type, x.duty_str)));

                leaders.Leaders[0].IsSelected = true;
                // Only the first entry changes, so selection is held per leader.
                Assert.Equal(new[] { true, false }, leaders.Leaders.Select(x => x.IsSelected));
            }
        }

        [Fact]
        public void DownloadedTemplateFilledInImportsItsWords()
        {
            using (ShippedService.Start("writer"))
            {
                var setting = (SettingRoot)SettingHelper.setting;
                var wrongWords = setting.Systemd.CustomWordTypes.Find(x => x.TypeId == CustomizeWordTypes.错词);
                // The download works only while the type's Name matches a template the server
                // knows; otherwise the answer is a JSON failure that the workbook cannot open.
                var url = setting.Systemd.Network.ApiEndPoint.Values.TrimEnd('/') + "/assets/excel/" + wrongWords.Name + ".xlsx";
                var workbook = new XSSFWorkbook(new MemoryStream(new WebClient().DownloadData(url)));
                var sheet = workbook.GetSheetAt(0);
                foreach (var (word, right) in new[] { ("环保督查", "环保督察"), ("截止目前", "截至目前") })
                {
                    // The template holds a title row and a header row, so LastRowNum starts at 1
                    // and the words go to rows 2 and 3, with the word in column 0 and its correct
                    // form in column 1.
                    var row = sheet.CreateRow(sheet.LastRowNum + 1);
                    row.CreateCell(0).SetCellValue(word);
                    row.CreateCell(1).SetCellValue(right);
                }
                var file = new MemoryStream();
                workbook.Write(file, true);
                file.Position = 0;
                wrongWords.AddBatchWords(file, wrongWords).Wait();

                // No GetCustomWords call comes between the import and this check, so the import
                // itself must refresh CustomWords.
                Assert.Equal(new[] { ("环保督查", "环保督察"), ("截止目前", "截至目前") }, wrongWords.CustomWords.Select(x => (x.word_text, x.word_reason)));
            }
        }

        [Fact]
        public void SpreadsheetOpenElsewhereImportsTheWordsAroundABlankRow()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet();
            // Rows 0 and 3 are never created, so the read must find the header on row 1 and skip
            // the gap between the two words.
            sheet.CreateRow(1).CreateCell(0).SetCellValue("错词");
            sheet.CreateRow(2).CreateCell(0).SetCellValue("环保督查");
            sheet.CreateRow(4).CreateCell(0).SetCellValue("截止目前");
            // This handle keeps write access and shares only reading, so the import succeeds only
            // if it opens the path while allowing others to write.
            using (var file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
            {
                workbook.Write(file, true);
                file.Flush();
                var words = new BatchImporViewModel().ReadExcelToCustomWordModelList(path, new CustomWordTypeModel { TypeId = CustomizeWordTypes.错词 });

                Assert.Equal(new[] { "环保督查", "截止目前" }, words.Select(x => x.word_text));
            }
            File.Delete(path);
        }

        [Fact]
        public void ThemeColourIsSavedInTheSettings()
        {
            var path = Path.GetTempFileName();
            // Working on a temporary copy leaves the shipped settings file unchanged.
            File.Copy(ShippedService.Setting, path, true);
            SettingHelper.Init(path, typeof(SettingRoot), false);
            ((SettingRoot)SettingHelper.setting).Custom.Theme.HighMistakeLevelColor.Values = "#00FF00";
            SettingHelper.Save();
            // Loading again from the file makes the check read the saved value rather than the
            // object still in memory.
            SettingHelper.Init(path, typeof(SettingRoot), false);
            var theme = ((SettingRoot)SettingHelper.setting).Custom.Theme;

            // The argument differs from the saved colour, so the result shows the saved value is
            // used; comparing ToArgb sidesteps Color equality, which also compares names.
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), theme.HighMistakeLevelColor.GetSelectColor("#FF0000").ToArgb());
            Assert.True(theme.NormalMistakeLevelColor.IsDefault());
        }
    }
}
