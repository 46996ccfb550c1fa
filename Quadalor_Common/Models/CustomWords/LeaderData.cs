/*
 * Data holder pairing a LeaderModel array with its pageInfo.
 */
using Quadalor_Common.Models.CustomWords;

namespace Quadalor_Common.Models.CustomWords
{
    public class LeaderData
    {
        public LeaderModel[] list { get; set; }
        public Pageinfo pageInfo { get; set; }
    }
}
