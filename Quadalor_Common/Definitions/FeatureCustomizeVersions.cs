/*
 * OldWay is 0 and NewWay is 1, so the default is OldWay.
 */
namespace Quadalor_Common.Definitions
{
    public enum FeatureCustomizeVersions
    {
        OldWay,
        NewWay
    }
}
