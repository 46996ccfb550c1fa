/*
 * Login is 0 and Menu is 1; the default is Login.
 */
namespace Quadalor_Common.Definitions
{
    public enum UpgradeCueType
    {
        Login,
        Menu
    }
}
