namespace Quadalor_Common.Models.Corrections.CorrectionMistakes
{
    public enum CorrectionMistakeModifiedCategories
    {
        Origin,
        Same,
        Add,
        AddRed,
        Del,
        MODIFIED,
        REMOVE,
        NameTitile,
        Delete = Del, // DiffContent emits Add/Del; the mistake views read these spellings
        ADD = Add,
        DELETE = Del
    }
}
