namespace Quadalor_Common.Definitions
{
    /// <summary>
    /// ProofTaskViewModel.InitSubViewModel finds the panel by the name before the first "_", so names are never aliased.
    /// </summary>
    public enum CorrectionTaskPanelSubdivides
    {
        None,
        none,
        NONE,
        Undefined,
        DEFAULT,
        Generic,
        Basic,
        ALL,
        template,
        option,
        AIPolish,
        publishment,
        speech,
        chapter,
        formula,
        chart,
        literature,
        note,
        DictionarysGenerate,
        Format
    }
}
