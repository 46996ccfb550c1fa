/*
 * Only two distinct values, 0 and 1. Every other name is an alias of one of them, so comparing an
 * alias with its base name is true.
 */
namespace Quadalor_Common.Definitions
{
    public enum GovernmentLevel
    {
        CentralGovernment,
        LocalGovernment,
        Central = CentralGovernment, // LeaderModel.administrative_type: set and tested under these names
        Nation = CentralGovernment,
        国家 = CentralGovernment,
        City = LocalGovernment,
        Local = LocalGovernment,
        County = LocalGovernment,
        地方 = LocalGovernment
    }
}
