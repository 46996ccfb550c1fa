/*
 * Describes the custom word list response: ApiResult carries CustomWordListData, whose list starts
 * empty, so it is not null when the response leaves it out.
 */
using System.Collections.Generic;

namespace Quadalor_Common.Models.CustomWords
{
    /// <summary>
    /// 自定义词列表接口的返回
    /// </summary>
    public class CustomWordListResult : ApiResult<CustomWordListData>
    {
    }

    public class CustomWordListData
    {
        public List<CustomWordModel> list { get; set; } = new List<CustomWordModel>();
    }
}
