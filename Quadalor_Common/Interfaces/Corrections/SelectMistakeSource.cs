namespace Quadalor_Common.Interfaces.Corrections
{
    public enum SelectMistakeSource
    {
        None,
        Document,
        Default,
        mistakeList,
        MistakeList,
        Undefined,
        SettingIndexByObject,
        TASKPANEL,
        TASKPANEL_CHANGE,
        Word,
        TaskPanel,
        other,
        Button,
        Internal,
        Tree,
        NavigationMistakes = None, // panels pass these, WordCorrectionMistake.SelectMistake acts on None
        SOURCE_SELF = None,
        AIPolish = Document, // document selection: DocumentAssembly passes Document through ProofTaskViewModel to the panels
        DocMarkerSelected = Document,
        ClickLocation = Document,
        SOURCE_CORRECTION_MISTAKE_LISTVIEW = Document,
        SelectChanged = Document
    }
}
