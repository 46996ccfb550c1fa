namespace Quadalor_Common.Models.Corrections.CorrectionMistakes
{
    /// <summary>
    /// One segment of a mistake's shown text and how it differs from the original.
    /// </summary>
    public class ModifiedHighlightEntity
    {
        public CorrectionMistakeModifiedCategories Category { get; set; }
        public string Content { get; set; }
    }
}
