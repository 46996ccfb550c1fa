/*
 * Wraps the account endpoints of the service: each method posts a key and name/value string pairs
 * through PostAsync, and the four sign-in methods share SignInAsync, which records the signed-in
 * account in LoginedUser. It also starts one local correction server per process and keeps its
 * Process in a static field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Quadalor_Common.Core.ApiCode.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Util;

namespace Quadalor_Common.Core
{
    public static partial class Service
    {
        /// <summary>
        /// Set by the first StartLocalCorrectServer call and never cleared here, so later calls do
        /// nothing.
        /// </summary>
        private static Process localCorrectServer;

        /// <summary>
        /// 账号密码登录；成功时 LoginedUser 为登录的账号
        /// </summary>
        public static Task<UserAuthResult> Login(string account, string password)
        {
            return SignInAsync("user.login", "account", account, "password", password);
        }

        /// <summary>
        /// 手机号（或内部邮箱）验证码登录
        /// </summary>
        public static Task<UserAuthResult> LoginBySMSCode(string account, string code)
        {
            return SignInAsync("user.loginBySMSCode", "account", account, "code", code);
        }

        /// <summary>
        /// 微信扫码登录；未绑定手机时账号的 Id 为空，Token 是绑定用的临时 token
        /// </summary>
        public static Task<UserAuthResult> LoginByWXCode(string code)
        {
            return SignInAsync("user.loginByWXCode", "code", code);
        }

        /// <summary>
        /// 把微信临时 token 绑定到手机号并登录
        /// </summary>
        public static Task<UserAuthResult> LoginByWXCodeBindPhone(string phone, string smsCode, string wechatToken)
        {
            return SignInAsync("user.bindPhone", "account", phone, "code", smsCode, "wechat_token", wechatToken);
        }

        /// <summary>
        /// The params array holds names and values in turn, e.g. ("account", a, "code", c).
        /// </summary>
        private static async Task<UserAuthResult> SignInAsync(string key, params string[] pairs)
        {
            var result = await PostAsync<UserAuthResult>(key, new Account(), pairs).ConfigureAwait(false);
            // Both a success code and a non-empty account Id are needed: a WeChat login with no
            // bound phone succeeds with an empty Id and leaves LoginedUser as it was.
            if (result?.code == ReturnCode.AllSuccessed && !string.IsNullOrEmpty(result.account?.Id))
            {
                LoginedUser = result.account;
            }
            // The result is returned whatever its code, so callers check it themselves; it may be
            // null.
            return result;
        }

        /// <summary>
        /// 发送短信验证码；type 为 "1" 登录，"2" 绑定
        /// </summary>
        public static Task<ApiResult> GetSMSCode(string phone, string type)
        {
            return PostAsync<ApiResult>("user.smsCode", null, "phone", phone, "type", type);
        }

        public static Task<ApiResult> GetEmailCode(string mail)
        {
            return PostAsync<ApiResult>("user.emailCode", null, "email", mail);
        }

        public static Task<ApiResult> LogOut()
        {
            return PostAsync<ApiResult>("user.logout", null);
        }

        /// <summary>
        /// 名称含 keyword 的单位
        /// </summary>
        public static async Task<List<string>> SearchOrganization(string keyword)
        {
            var result = await PostAsync<ApiResult<List<string>>>("organization.search", null, "keyword", keyword).ConfigureAwait(false);
            // Never returns null: a null result or null data gives an empty list.
            return result?.data ?? new List<string>();
        }

        /// <summary>
        /// 提交升级（试用、演示）申请；已受理时为 true
        /// </summary>
        public static bool ApplyUpgradeForm(string name, string mobile, string company, string province, string industry, string department, string demand,
            UpgradeApplyType applyType, UpgradeCueType cueType, string natureCode = "", string sceneName = "", string productName = "")
        {
            // .Result blocks the calling thread until the request ends; the enums are sent as
            // their integer strings.
            var result = PostAsync<ApiResult>("upgrade.apply", null, "name", name, "mobile", mobile, "company", company, "province", province,
                "industry", industry, "department", department, "demand", demand, "apply_type", applyType.EnumToIntString(),
                "cue_type", cueType.EnumToIntString(), "nature_code", natureCode, "scene_name", sceneName, "product_name", productName).Result;
            // A null result counts as not accepted.
            return result?.IsSuccess() == true;
        }

        /// <summary>
        /// 程序所在目录
        /// </summary>
        public static string GetProgramPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// 启动本机的校对服务（光盘版、离线版，程序目录下的 LocalServer.exe，随本进程结束），其激活接口在 http://localhost:7000/api/
        /// </summary>
        public static void StartLocalCorrectServer()
        {
            if (localCorrectServer is null)
            {
                string exe = Path.Combine(GetProgramPath(), "LocalServer.exe");
                string args = "http://localhost:7000/api/ " + Process.GetCurrentProcess().Id;
                // The type Mono.Runtime exists only under Mono, where the exe is run through the
                // mono command with its path quoted so spaces in it survive.
                localCorrectServer = Type.GetType("Mono.Runtime") is null ? Process.Start(exe, args) : Process.Start("mono", "\"" + exe + "\" " + args);
            }
        }
    }
}
