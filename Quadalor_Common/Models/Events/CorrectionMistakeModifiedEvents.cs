namespace Quadalor_Common.Models.Events
{
    public enum CorrectionMistakeModifiedEvents
    {
        Modified,
        ReModified,
        Ignored,
        Replace,
        Undo,
        Ignore,
        Unfixed,
        NormalWord,
        Restored,
        ModifiedInit,
        ModifiedFixed,
        ModifiedIgnore,
        Unmark,
        Erase,
        INSERT,
        ConformityApplied,
        Accept = Modified, // StandardCheck/Publishment handle what WordCorrectionMistake raises
        CORRECT = Modified,
        Fix = Ignored,
        MODIFY = Ignored,
        ReIgnored = ReModified,
        Revocation = ReModified,
        UNDO = ReModified,
        Fixed = Replace, // WordAIPolishCorrectionMistake raises Replace, AIPolishViewModel handles Fixed
        UNCORRECT = Unfixed // WordFormulaCorrectionMistake raises Unfixed on undo
    }
}
