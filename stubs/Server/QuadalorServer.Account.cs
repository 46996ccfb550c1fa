// Stand-in for the account endpoints of the service (sign-in by code, WeChat binding, upgrade applications) and
// for the local server's DVD activation. Codes are not really sent: any non-empty code is taken; a WeChat code
// gives a binding token that only binding turns into an account; each account signs in as Trial unless a test's or
// a run's own call to SetVersion says otherwise; upgrade applications are stored but pay for nothing; the
// activation, a licence check, always refuses.
using System.Collections.Generic;
using System.Linq;

namespace Stubs.Server
{
    public partial class QuadalorServer
    {
        /// <summary>Organisations named in upgrade applications, searched by SearchOrganization.</summary>
        private readonly List<string> organizations = new List<string>();

        /// <summary>account → version (a UserTypeEnum name); an account not in it is Trial.</summary>
        private readonly Dictionary<string, string> versions = new Dictionary<string, string>();

        /// <summary>Makes account sign in as version (a UserTypeEnum name, e.g. "Official"); only a test or a run calls it.</summary>
        public void SetVersion(string account, string version)
        {
            lock (versions)
            {
                versions[account] = version;
            }
        }

        private string VersionOf(string account)
        {
            lock (versions)
            {
                return versions.TryGetValue(account, out var version) ? version : "Trial";
            }
        }

        partial void RouteAccount()
        {
            Route("user/loginBySMSCode", form => string.IsNullOrEmpty(form["code"]) ? Fail(400, "请输入验证码") : Login(form["account"]));
            Route("user/loginByWXCode", form => string.IsNullOrEmpty(form["code"]) ? Fail(400, "微信授权失败")
                : new { code = 200, msg = "", account = new { Id = "", Token = SignIn("wechat:" + form["code"]) } });
            Route("user/bindPhone", form => string.IsNullOrEmpty(form["code"]) ? Fail(400, "请输入验证码")
                : Authorized(new System.Collections.Specialized.NameValueCollection { ["token"] = form["wechat_token"] }, wechat => Login(form["account"])));
            Route("user/smsCode", form => string.IsNullOrEmpty(form["phone"]) ? Fail(400, "请输入手机号") : Ok(null));
            Route("user/emailCode", form => string.IsNullOrEmpty(form["email"]) ? Fail(400, "请输入邮箱") : Ok(null));
            Route("organization/search", form => Authorized(form, user => Ok(organizations.Where(x => x.Contains(form["keyword"] ?? "")).ToList())));
            Route("upgrade/apply", form => Authorized(form, user =>
            {
                if (!string.IsNullOrEmpty(form["company"]) && !organizations.Contains(form["company"]))
                {
                    organizations.Add(form["company"]);
                }
                return Ok(null);
            }));
            Route("v5/client_cd/activation", form => new { code = 403, message = "激活码未通过验证" });
        }
    }
}
