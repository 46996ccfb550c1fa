/*
 * A shared answer shape for service calls: a code checked against ReturnCode.AllSuccessed, a
 * message from msg or message, and typed data in subclasses.
 */
using Quadalor_Common.Core.ApiCode.Common;

namespace Quadalor_Common.Models
{
    /// <summary>
    /// 接口的通用返回：code、msg（或 message）
    /// </summary>
    public class ApiResult
    {
        public int code { get; set; }
        public string msg { get; set; }
        public string message { get; set; }

        public bool IsSuccess()
        {
            return code == ReturnCode.AllSuccessed;
        }

        public string GetMessage()
        {
            // Uses msg first, then message, and returns an empty string when both are null.
            return msg ?? message ?? "";
        }
    }

    public class ApiResult<T> : ApiResult
    {
        public T data { get; set; }
    }

    /// <summary>
    /// 登录结果
    /// </summary>
    public class UserAuthResult : ApiResult
    {
        public Account account { get; set; }
    }
}
