/*
 * DateOnly is 0 and FullDateTime is 1; the default is DateOnly.
 */
namespace Quadalor_Common.Definitions
{
    public enum Pattern
    {
        DateOnly,
        FullDateTime
    }
}
