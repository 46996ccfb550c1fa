namespace Quadalor_Common.Models.Corrections.CorrectionMistakes.ExportExcelEntities
{
    /// <summary>
    /// One mistake as the export service takes it for the errata sheet.
    /// </summary>
    public class ExportMistakeItem
    {
        public string context { get; set; }
        public string word { get; set; }
        public string page { get; set; }
        public string wordHtml { get; set; }
        public string[] suggest { get; set; }
        public int handle_status { get; set; }
        public int position { get; set; }
        public CorrectionMistakeType type { get; set; }
        public string contextInfo { get; set; }
        public int um_error_level { get; set; }
    }

    /// <summary>
    /// One row of the errata sheet written on this machine.
    /// </summary>
    public class SheetModel
    {
        public int sheetIndex { get; set; }
        public string word { get; set; }
        public string typeName { get; set; }
        public string mistakeCategory { get; set; }
        public string suggestString { get; set; }
        public string correctStatus { get; set; }
        public string sourceText { get; set; }
    }
}
