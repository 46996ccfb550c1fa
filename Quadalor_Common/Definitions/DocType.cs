/*
 * A single member, RedTemple, which is the default value 0.
 */
namespace Quadalor_Common.Definitions
{
    public enum DocType
    {
        RedTemple
    }
}
