namespace Quadalor_Common.Models
{
    /// <summary>
    /// Set on a mistake that is an important word; its presence alone marks the mistake as one.
    /// </summary>
    public class ImportantWordImformation
    {
    }
}
