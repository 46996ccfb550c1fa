using System.Collections.Generic;

namespace Quadalor_Common.Models.Services.Entities
{
    /// <summary>
    /// The proofreading report the service turns into a Word file: the document, the counts per
    /// mistake category, and one row per mistake.
    /// </summary>
    public class CorrectReportEntity
    {
        public string reportName { get; set; }
        public string fileName { get; set; }
        public string checkTime { get; set; }
        public string charNum { get; set; }
        public string contentRiskNum { get; set; }
        public string formatErrorNum { get; set; }
        public string imageNum { get; set; }
        public string knowledgeErrorNum { get; set; }
        public string symbolErrorNum { get; set; }
        public string textErrorNum { get; set; }
        public string tipProposalNum { get; set; }
        public List<ReportDetails> list { get; set; }
    }

    /// <summary>
    /// One report row: the mistake type, the wrong and the suggested text, a remark and the page label.
    /// </summary>
    public class ReportDetails
    {
        public string errorTypeMsg { get; set; }
        public List<DisplayWords> listWrong { get; set; }
        public List<DisplayWords> listJust { get; set; }
        public List<DisplayWords> listRemarks { get; set; }
        public string pageNum { get; set; }
    }

    /// <summary>
    /// A piece of report text; highlight marks the part that differs.
    /// </summary>
    public class DisplayWords
    {
        public string text { get; set; }
        public bool highlight { get; set; }
    }
}
