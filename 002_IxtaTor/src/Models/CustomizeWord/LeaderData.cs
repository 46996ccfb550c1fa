using Quadalor_Common.Models.CustomWords;

namespace IxtaTor.Models.CustomizeWord
{
    /// <summary>
    /// One page of leaders together with its page info.
    /// </summary>
    public class LeaderData
    {
        public LeaderModel[] list { get; set; }
        public Pageinfo pageInfo { get; set; }
    }
}
