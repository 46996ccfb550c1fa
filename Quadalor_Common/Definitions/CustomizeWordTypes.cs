/*
 * Distinct values 0 to 11. Leader, LeaderDuty and MainLeader equal 领导人职务, and Sortfunction equals
 * 领导人排序, so ToString on those values may return any of their names.
 */
namespace Quadalor_Common.Definitions
{
    public enum CustomizeWordTypes
    {
        Common,
        trusted,
        禁用词,
        敏感词,
        正词,
        错词,
        重点词,
        领导人职务,
        领导人排序,
        RowLeader,
        RuleRowLeader,
        RuleTableLeader,
        Leader = 领导人职务, // the leader list, tested under these names
        LeaderDuty = 领导人职务,
        MainLeader = 领导人职务,
        Sortfunction = 领导人排序
    }
}
