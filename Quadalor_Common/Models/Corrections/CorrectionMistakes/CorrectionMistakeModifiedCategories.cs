namespace Quadalor_Common.Models.Corrections.CorrectionMistakes
{
    public enum CorrectionMistakeModifiedCategories
    {
        Origin,
        Same,
        Add,
        AddRed,
        Del,
        Delete,
        MODIFIED,
        ADD,
        REMOVE,
        DELETE,
        NameTitile
    }
}
