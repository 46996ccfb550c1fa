namespace Quadalor_Common.Definitions
{
    public enum HostProducts
    {
        Word,
        MicrosoftWord = Word, // one CorrectionMistakeTemporary bucket: DocumentAssembly writes Word, report/history read these
        Wps = Word
    }
}
