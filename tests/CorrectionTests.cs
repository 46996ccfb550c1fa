using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxtaTor.Models.Corrections;
using IxtaTor.Models.Mistakes;
using Newtonsoft.Json;
using Quadalor_Common.Core;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Events;
using Quadalor_Common.Util;
using Stubs.Server;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The correction path: the uploaded text goes to the service, and the mistakes it answers with
    /// (positions in the uploaded text) are placed in the document through the dictionary.
    /// </summary>
    public class CorrectionTests
    {
        [Fact]
        public void CorrectedWordIsPlacedInTheDocumentPastHiddenCharacters()
        {
            // The document line holds a hidden field mark the uploaded text leaves out.
            string article = "请\x01按装软件\r";
            string upload = HostHelper.ReplaceSpecialChars(article, true);
            var fragment = new WordCorrectionFragment();
            fragment.AddCorrectionRange(new WordCorrectionRange(article, 0), new WordCorrectionRange(upload, 0), null, null);
            var dictionary = new WordCorrectionDictionary();
            dictionary.Add(fragment);

            using (ShippedService.Start("reader"))
            {
                var result = (CorrectBriefResult)Service.CorrectAsync(dictionary.Text, "101", "", DebugHelper.GetUniqueKey("", 16), DebugHelper.GetIndex(1, 1), Path.GetTempFileName(), "doc.docx", "").Result;

                var mistake = result.checklist.Single();
                dictionary.Relocate(mistake, 0, false, "Upload");
                Assert.Equal("安装", mistake.Suggestions[0].Suggestion);
                Assert.Equal(article.IndexOf("按装"), mistake.PositionStart);
                Assert.Equal(article.IndexOf("按装") + 2, mistake.PositionEnd);
            }
        }

        /// <summary>
        /// Words next to hidden characters are placed in the document: one with a mark inside it, a
        /// plain character after a phonetic guide field with the same base text, and plain pinyin
        /// that the phonetic check flags after a guide field (whose reading the phonetic text adds).
        /// </summary>
        [Fact]
        public void FragmentPlacesWordsBesideHiddenCharactersAndGuideFields()
        {
            string marked = "请\x01按\x01装软件\r";
            var fragment = new WordCorrectionFragment();
            fragment.AddCorrectionRange(new WordCorrectionRange(marked, 0), new WordCorrectionRange(HostHelper.ReplaceSpecialChars(marked, true), 0), null, null);
            Assert.Equal(new[] { 2, 5 }, fragment.UploadRelocate("按装", 0));

            string field = "\n EQ \\o\\ad(\\s\\up 10(hàn),汉)\x0015";
            fragment = new WordCorrectionFragment();
            fragment.AddCorrectionRange(new WordCorrectionRange(field + "汉字\r", 0), new WordCorrectionRange("汉汉字\n", 0), null, null);
            Assert.Equal(new[] { 0, field.Length + 1 }, fragment.UploadRelocate("汉汉", 0));

            fragment = new WordCorrectionFragment();
            fragment.AddCorrectionRange(new WordCorrectionRange(field + "语pinyin\r", 0), new WordCorrectionRange("汉语pinyin\n", 0), null, new WordCorrectionRange("汉hàn语pinyin\n", 0));
            Assert.Equal(new[] { field.Length + 1, field.Length + 7 }, fragment.PhoneticRelocate("pinyin", 5));
        }

        /// <summary>
        /// A mistake-type choice saved the way the confirm sends it (错别字 unchecked) comes back from the
        /// next load, and a correction sent with its abilities reports no wrong word.
        /// </summary>
        [Fact]
        public void SavedMistakeTypeChoiceComesBackAndLimitsTheCorrection()
        {
            using (ShippedService.Start("reader"))
            {
                var defaulted = new Defaulted { ability = "5", duplicate_content_number = "2" };
                Service.SetCorrectionTypesDefault(JsonConvert.SerializeObject(defaulted)).Wait();

                var types = JsonConvert.DeserializeObject<MistakeTypeRespondModel>(Service.getMistakeTypesFromServer().Result).data.listNew;
                var leaves = types.SelectMany(x => x.list).ToDictionary(x => x.main_cate, x => x.IsChecked);
                Assert.False(leaves["错别字"]);
                Assert.True(leaves["注音错误"]);
                Assert.Equal("2", types.Single(x => x.main_id == 0).duplicate_content_number);
                var result = (CorrectBriefResult)Service.CorrectAsync("请按装软件", defaulted.ability, "", DebugHelper.GetUniqueKey("", 16), DebugHelper.GetIndex(1, 1), Path.GetTempFileName(), "doc.docx", "").Result;
                Assert.Empty(result.checklist);
            }
        }

        /// <summary>
        /// A polish runs as a task: the progress query answers a number while it runs (the add-in
        /// moves its bar), then the polished mistakes.
        /// </summary>
        [Fact]
        public void PolishTaskAnswersProgressThenItsMistakes()
        {
            using (ShippedService.Start("reader"))
            {
                var started = (CorrectBriefResult)Service.PolishAsync("我们进行了研究的的结果", Path.GetTempFileName()).Result;
                Assert.True(started.async);

                Assert.True(double.TryParse(Service.GetPolishProgressAsync(started.task_id).Result.ToString(), out double progress) && progress < 100);
                var done = Assert.IsType<CorrectBriefResult>(Service.GetPolishProgressAsync(started.task_id).Result);
                Assert.Equal(new[] { "研究了", "的" }, done.checklist.Select(x => x.Suggestions[0].Suggestion));
            }
        }

        /// <summary>
        /// Accepting a suggestion raises Modified the way the Word mistake does; the panel, which
        /// subscribes an occurrence twice (with its own list and again for the group), hears it once, as Accept.
        /// </summary>
        [Fact]
        public void AcceptedMistakeReachesThePanelOnceAsItsAccept()
        {
            var mistake = new Occurrence();
            var heard = new List<CorrectionMistakeModifiedEvents>();
            CorrectionMistakeModifiedEventPublisher.CorrectionMistakeModifiedDelegate panel = (m, e) => heard.Add(e);
            mistake.ModifiedEventPublisher.CorrectionMistakeModified += panel;
            mistake.ModifiedEventPublisher.CorrectionMistakeModified += panel;

            mistake.Accept();

            Assert.Equal(CorrectionMistakeModifiedEvents.Accept, Assert.Single(heard));
        }

        private class Occurrence : CorrectionMistake
        {
            public void Accept() => ModifiedEventPublisher(this, CorrectionMistakeModifiedEvents.Modified);
        }
    }
}
