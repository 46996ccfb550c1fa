/*
 * Account calls of Service. These fetch the custom word list for an explicit account, merge the
 * equities answer into LoginedUser, and fetch the mistake-type JSON as raw text, returning an
 * empty string when that request throws.
 */
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.CustomWords;
using Quadalor_Common.Util;

namespace Quadalor_Common.Core
{
    public static partial class Service
    {
        /// <summary>
        /// 自定义词列表；也用来检验 account 的 token 是否仍有效
        /// </summary>
        public static Task<CustomWordListResult> GetWordList(CustomizeWordTypes type, string keyword, Account account)
        {
            // A null keyword is sent as an empty string; the given account, not necessarily
            // LoginedUser, supplies the token.
            return PostAsync<CustomWordListResult>("customWord.get", account, "word_type", type.EnumToIntString(), "keyword", keyword ?? "");
        }

        /// <summary>
        /// 读取登录用户的权益（剩余字数等）
        /// </summary>
        public static async Task SetUserEquities()
        {
            var result = await PostAsync<ApiResult<JObject>>("account.equities", null).ConfigureAwait(false);
            // Does nothing when the request failed (PostAsync<T> then gives null) or when no user
            // is logged in.
            if (result?.data != null && LoginedUser != null)
            {
                // PopulateObject overwrites only the fields named in the JSON and keeps the rest
                // of LoginedUser.
                JsonConvert.PopulateObject(result.data.ToString(), LoginedUser);
            }
        }

        /// <summary>
        /// 错误类型的 JSON；失败时为空
        /// </summary>
        public static async Task<string> getMistakeTypesFromServer()
        {
            // The untyped PostAsync does not catch exceptions, so request failures are caught
            // here.
            try
            {
                return await PostAsync("mistakeType.get", null).ConfigureAwait(false);
            }
            catch (System.Exception ex)
            {
                Serilog.Log.Error(ex, "mistakeType.get failed");
                return "";
            }
        }
    }
}
