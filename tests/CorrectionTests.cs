using System.Collections.Generic;
using System.IO;
using System.Linq;
using IxtaTor.Models.Corrections;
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
                var result = (CorrectBriefResult)Service.CorrectAsync(dictionary.Text, "1", "", DebugHelper.GetUniqueKey("", 16), DebugHelper.GetIndex(1, 1), Path.GetTempFileName(), "doc.docx", "").Result;

                var mistake = result.checklist.Single();
                dictionary.Relocate(mistake, 0, false, "Upload");
                Assert.Equal("安装", mistake.Suggestions[0].Suggestion);
                Assert.Equal(article.IndexOf("按装"), mistake.PositionStart);
                Assert.Equal(article.IndexOf("按装") + 2, mistake.PositionEnd);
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
