/*
 * Reply holding code, msg, a transaction id and the LeadersData that GetPredefinedLeaderInfo
 * copies into PredefinedLeaderInfo.
 */
namespace Quadalor_Common.Models.CustomWords
{
    public class LeaderInfoResondModel
    {
        public int code { get; set; }
        public string msg { get; set; }
        public LeadersData data { get; set; }
        public string quadalorTransactionId { get; set; }
    }
}
