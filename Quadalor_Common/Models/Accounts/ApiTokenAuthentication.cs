/*
 * An ApiResult whose typed data carries only the login_url string from the answer.
 */
namespace Quadalor_Common.Models.Accounts
{
    /// <summary>
    /// 以登录用户的 token 换取网页端的登录地址
    /// </summary>
    public class ApiTokenAuthentication : ApiResult<TokenAuthenticationData>
    {
    }

    public class TokenAuthenticationData
    {
        public string login_url { get; set; }
    }
}
