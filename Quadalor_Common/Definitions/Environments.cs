/*
 * A single member, Release, which is the default value 0.
 */
namespace Quadalor_Common.Definitions
{
    public enum Environments
    {
        Release
    }
}
