/*
 * A single member, Customize, which is the default value 0.
 */
namespace Quadalor_Common.Definitions
{
    public enum TokenAuthenticationTargetTypes
    {
        Customize
    }
}
