/*
 * Two members, PolishCache 0 and WordImageCache 1.
 */
namespace Quadalor_Common.Definitions
{
    public enum AppdataResourceTypes
    {
        PolishCache,
        WordImageCache
    }
}
