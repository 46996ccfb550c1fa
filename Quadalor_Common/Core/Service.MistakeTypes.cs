/*
 * Posts the given JSON text as the logged-in user's default mistake types.
 */
using System.Threading.Tasks;
using Quadalor_Common.Models;

namespace Quadalor_Common.Core
{
    public static partial class Service
    {
        /// <summary>
        /// 保存登录用户默认校对的错误类型（JSON：ability、duplicate_content_number）
        /// </summary>
        public static Task<ApiResult> SetCorrectionTypesDefault(string defaulted)
        {
            // Null when the request or the deserialization fails, since PostAsync<T> catches both.
            return PostAsync<ApiResult>("mistakeType.setDefault", null, "defaulted", defaulted);
        }
    }
}
