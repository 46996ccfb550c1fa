/*
 * Nineteen abilities with implicit values 0 to 18 and no aliases, so inserting a member shifts the
 * number of every member after it.
 */
namespace Quadalor_Common.Definitions
{
    public enum MistakeTypeAbilities
    {
        Punctuation,
        PublishingSpecializationValidation,
        CorrectFormulaError,
        CorrectNote,
        CorrectUndefinedWord,
        CorrectPhoneticMistake,
        CorrectMinimally,
        CorrectFootnote,
        CorrectEndnote,
        CorrectHighAccuracyAndFullItem,
        CorrectFullItemInPriority,
        ChartMistakeFigure,
        ChartMistakeTable,
        ChartMistakeFormula,
        FORMULA,
        REFERENCE,
        ENGINE_FIELD_PINYIN,
        ENGINEERING,
        智能润色
    }
}
