/*
 * ASC is 0 and DESC is 1, so the default is ASC.
 */
namespace Quadalor_Common.Definitions
{
    public enum SortType
    {
        ASC,
        DESC
    }
}
