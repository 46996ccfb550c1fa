/*
 * A single member, NotUpdateLevel, which is the default value 0.
 */
namespace Quadalor_Common.Definitions
{
    public enum ErrorMaps
    {
        NotUpdateLevel
    }
}
