/*
 * Seven branches numbered 0 to 6; the default is General.
 */
namespace Quadalor_Common.Definitions
{
    public enum UpgradeBranches
    {
        General,
        Master,
        Develop,
        Alpha,
        Enterprise,
        StandardBranch,
        PublishmentBranch
    }
}
