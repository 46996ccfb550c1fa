/*
 * A single member, V10, which is the default value 0.
 */
namespace Quadalor_Common.Definitions
{
    public enum FeatureExportExcelVersions
    {
        V10
    }
}
