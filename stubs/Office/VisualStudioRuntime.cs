// Stand-in for the VSTO runtime namespace (Microsoft.VisualStudio.Tools.Applications.Runtime): the add-in imports it but uses none of its types.
namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>
    /// Only makes the namespace exist, so that the add-in's using directive resolves.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
