// Stand-in for Word's enumerations (Microsoft.Office.Interop.Word): only the values this add-in names, with Word's numbers.
namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Other values are colours packed as red | green &lt;&lt; 8 | blue &lt;&lt; 16.
    /// </summary>
    public enum WdColor
    {
        wdColorAutomatic = -16777216,
        wdColorWhite = 16777215,
    }

    public enum WdUnderline
    {
        wdUnderlineNone = 0,
        wdUnderlineThick = 6,
    }

    public enum WdInformation
    {
        wdActiveEndAdjustedPageNumber = 1,
        wdActiveEndSectionNumber = 2,
        wdActiveEndPageNumber = 3,
        wdNumberOfPagesInDocument = 4,
        wdWithInTable = 12,
    }

    public enum WdNumberingRule
    {
        wdRestartContinuous = 0,
        wdRestartSection = 1,
        wdRestartPage = 2,
    }

    public enum WdNoteNumberStyle
    {
        wdNoteNumberStyleArabic = 0,
    }

    public enum WdEndnoteLocation
    {
        wdEndOfDocument = 1,
    }

    public enum WdOutlineLevel
    {
        wdOutlineLevelBodyText = 10,
    }

    public enum WdHeaderFooterIndex
    {
        wdHeaderFooterPrimary = 1,
    }
}
