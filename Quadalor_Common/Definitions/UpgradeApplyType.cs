/*
 * A single member, Normal, which is the default value 0.
 */
namespace Quadalor_Common.Definitions
{
    public enum UpgradeApplyType
    {
        Normal
    }
}
