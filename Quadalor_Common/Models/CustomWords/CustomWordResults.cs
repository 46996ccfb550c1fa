/*
 * Gives the response shapes for custom word calls: the batch import split into succeeded and
 * failed entries, the leader list response, and paging.
 */
namespace Quadalor_Common.Models.CustomWords
{
    /// <summary>
    /// 批量导入的结果：导入成功与失败的词
    /// </summary>
    public class StatusData
    {
        /// <summary>
        /// The arrays are not initialised and stay null when the response omits them.
        /// </summary>
        public AddStatus[] succ_arr { get; set; }
        public AddStatus[] error_arr { get; set; }
    }

    /// <summary>
    /// 领导人列表接口（customWord.getLeaders）的返回
    /// </summary>
    public class LeaderRespondModel : ApiResult<LeaderData>
    {
    }

    public class Pageinfo
    {
        public int page { get; set; }
        public int totalPage { get; set; }
    }
}
