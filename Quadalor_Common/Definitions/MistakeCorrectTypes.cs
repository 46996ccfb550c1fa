/*
 * Eighteen distinct values, from Origin 0 to Wrong 17. Replaced equals SuggestionCorrect (2) and
 * Ingored equals Ignored (4), while Replace and IGNORE are separate values.
 */
namespace Quadalor_Common.Definitions
{
    public enum MistakeCorrectTypes
    {
        Origin,
        WordCorrect,
        SuggestionCorrect,
        Deleted,
        Ignored,
        Fault,
        InFault,
        Replace,
        Delete,
        NULL,
        ACCEPT,
        DELETE,
        IGNORE,
        Edit,
        Fixed,
        Dropped,
        Style,
        Wrong,
        Replaced = SuggestionCorrect, // set by WordCorrectionMistake, read by SuggestTextConverter
        Ingored = Ignored
    }
}
