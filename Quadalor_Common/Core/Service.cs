/*
 * Sends form-encoded POSTs for every Service call. An API key is resolved to a URL through
 * ApiMapping. The form starts with the account's token and id and AppStatus.ApiFrom, followed by
 * the caller's name/value pairs, and the response text is returned. The typed overload
 * deserializes that text and turns any exception into a logged null. ApiMapping and LoginedUser
 * are shared static state, so they must be filled before the first call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Models.Products;
using Quadalor_Common.Util;
using Serilog;

namespace Quadalor_Common.Core
{
    /// <summary>
    /// 服务端接口。地址取自设置的 Systemd.Network：ApiMaps 把接口名映射到相对 ApiEndPoint 的路径（或完整地址）。
    /// 请求以表单 POST 发送，带上登录用户的 token 与客户端来源 AppStatus.ApiFrom。
    /// </summary>
    public static partial class Service
    {
        /// <summary>
        /// A single HttpClient is shared by all requests and also by the download in
        /// ExportMistakeListExcel.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        public static Dictionary<string, string> ApiMapping { get; set; } = new Dictionary<string, string>();

        public static Account LoginedUser { get; set; }

        public static string GetUrl(string key)
        {
            if (!ApiMapping.TryGetValue(key, out var path))
            {
                // An unmapped key throws; through PostAsync<T> this becomes a logged null.
                throw new KeyNotFoundException("Api not mapped: " + key);
            }
            // A path starting with "http", in any case, is a full address and skips the endpoint.
            if (path.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }
            var endPoint = (SettingHelper.setting as SettingRoot)?.Systemd.Network.ApiEndPoint.Values ?? "";
            // Slashes are trimmed on both sides of the join, so endpoint "a/" and path "/b" give
            // "a/b". When there is no setting, the result is "/b".
            return endPoint.TrimEnd('/') + "/" + path.TrimStart('/');
        }

        /// <summary>
        /// POST 表单到接口 key 并返回响应文本；account 为空时用登录用户
        /// </summary>
        private static async Task<string> PostAsync(string key, Account account, params string[] pairs)
        {
            // A null account falls back to LoginedUser; if that is also null, token and id are
            // sent empty.
            account ??= LoginedUser;
            var form = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("token", account?.Token ?? ""),
                new KeyValuePair<string, string>("midu_user_id", account?.Id ?? ""),
                new KeyValuePair<string, string>("from", AppStatus.ApiFrom),
            };
            // Reads pairs two at a time; an odd trailing element is dropped.
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                form.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
            }
            // FormUrlEncodedContent on .NET Framework refuses values over 65,519 characters; this is the same body without that limit.
            var body = string.Join("&", form.Select(x => WebUtility.UrlEncode(x.Key) + "=" + WebUtility.UrlEncode(x.Value)));
            var response = await httpClient.PostAsync(GetUrl(key), new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).ConfigureAwait(false);
            // The body is read without checking the status code, so an error response comes back
            // as text.
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// POST 并把响应读成 T；请求失败时记日志并返回 null
        /// </summary>
        private static async Task<T> PostAsync<T>(string key, Account account, params string[] pairs) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(await PostAsync(key, account, pairs).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Api {0} failed", key);
                return null;
            }
        }
    }
}
