namespace Quadalor_Common.Interfaces.Corrections
{
    /// <summary>
    /// Marks what acts on correction mistakes (fix, ignore, add, remove), such as a panel view.
    /// </summary>
    public interface ICorrectionMistakeActor
    {
    }
}
