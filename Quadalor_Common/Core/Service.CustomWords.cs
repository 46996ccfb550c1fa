/*
 * Requests a token authentication for the given target type.
 */
using System.Threading.Tasks;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Accounts;
using Quadalor_Common.Util;

namespace Quadalor_Common.Core
{
    public static partial class Service
    {
        /// <summary>
        /// 网页端（如自定义词库的旧方式）的登录地址；失败时为 null
        /// </summary>
        public static async Task<ApiTokenAuthentication> TokenAuthentication(TokenAuthenticationTargetTypes target)
        {
            var result = await PostAsync<ApiTokenAuthentication>("user.tokenAuthentication", null, "target_type", target.EnumToIntString()).ConfigureAwait(false);
            // A null answer and one that IsSuccess rejects both become null, so callers need only
            // a null check.
            return result?.IsSuccess() == true ? result : null;
        }
    }
}
