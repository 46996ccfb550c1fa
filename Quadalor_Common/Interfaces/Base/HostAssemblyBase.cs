namespace Quadalor_Common.Interfaces.Base
{
    /// <summary>
    /// Base of a host document's assembly (a Word document with its task panel and mistakes), as
    /// the shared panel code receives it.
    /// </summary>
    public class HostAssemblyBase
    {
    }
}
