using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quadalor_Common.Core.ApiCode.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Services.Entities.Correction;
using Serilog;

namespace Quadalor_Common.Core
{
    /// <summary>
    /// Correction, polish and their reports. Positions in the answers count in the text sent.
    /// </summary>
    public static partial class Service
    {
        /// <summary>
        /// How many times the current correction request has been sent again after failing.
        /// </summary>
        public static int retryTime { get; set; }

        private const int MaxRetryTime = 3;

        /// <summary>
        /// Refreshes the signed-in user's residues before a correction.
        /// </summary>
        public static Task PostEquities()
        {
            return SetUserEquities();
        }

        /// <summary>
        /// Corrects one segment (part index of a run taskId); the answer's text is appended to
        /// cacheFile. A request that fails is sent again up to MaxRetryTime times.
        /// </summary>
        public static async Task<ApiResult> CorrectAsync(string text, string ability, string options, string taskId, string index, string cacheFile, string fullName, string minimal)
        {
            while (true)
            {
                try
                {
                    string json = await PostAsync("correct.text", null, "text", text, "ability", ability ?? "", "options", options ?? "", "task_id", taskId, "index", index, "file_name", Path.GetFileName(fullName ?? ""), "minimal", minimal ?? "").ConfigureAwait(false);
                    File.AppendAllText(cacheFile, json);
                    return JsonConvert.DeserializeObject<CorrectBriefResult>(json);
                }
                catch (Exception ex) when (retryTime < MaxRetryTime)
                {
                    retryTime++;
                    Log.Warning(ex, "correct.text failed, retry {0}", retryTime);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, "correct.text failed");
                    return null;
                }
            }
        }

        public static async Task<ApiResult> PhoneticCorrectAsync(string text)
        {
            return await PostAsync<CorrectBriefResult>("correct.phonetic", null, "text", text).ConfigureAwait(false);
        }

        /// <summary>
        /// Checks the formula pictures; null when the request fails.
        /// </summary>
        public static async Task<List<CorrectionMistake>> FormulaPictureCorrectAsync(PictureFormulaCorrectionRequestEntity entity)
        {
            return (await PostAsync<ApiResult<List<CorrectionMistake>>>("correct.formula", null, "data", JsonConvert.SerializeObject(entity)).ConfigureAwait(false))?.data;
        }

        /// <summary>
        /// Checks the format text (the document text with its placeholders); null when the request fails.
        /// </summary>
        public static async Task<List<CorrectionMistake>> FormatCorrectAsync(string text, string ability)
        {
            return (await PostAsync<ApiResult<List<CorrectionMistake>>>("correct.format", null, "text", text, "ability", ability ?? "").ConfigureAwait(false))?.data;
        }

        /// <summary>
        /// Reports a mistake the user accepted or ignored.
        /// </summary>
        public static Task IgnoreReport(CorrectionMistake mistake)
        {
            return PostAsync<ApiResult>("correct.ignoreReport", null, "word", mistake.Word ?? "", "type_id", ((int)mistake.Type.id).ToString(), "correct_type", mistake.CorrectType.ToString());
        }

        /// <summary>
        /// Switches the important-note check for the user; true when the service took it.
        /// </summary>
        public static async Task<bool> SetImportantNoteSwitch(QuadalorStandardSwitcher switcher)
        {
            return (await PostAsync<ApiResult>("correct.importantNote", null, "status", switcher.ToString()).ConfigureAwait(false))?.code == ReturnCode.AllSuccessed;
        }

        /// <summary>
        /// Starts polishing the text. The answer is the polished mistakes, or (async) a task id to
        /// follow with GetPolishProgressAsync; the answer's text is appended to cacheFile.
        /// </summary>
        public static async Task<ApiResult> PolishAsync(string text, string cacheFile)
        {
            try
            {
                string json = await PostAsync("polish.start", null, "text", text).ConfigureAwait(false);
                File.AppendAllText(cacheFile, json);
                return JsonConvert.DeserializeObject<CorrectBriefResult>(json);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "polish.start failed");
                return null;
            }
        }

        /// <summary>
        /// The progress of a polish task as a number while it runs, its CorrectBriefResult once it
        /// is done, null when it failed or is unknown.
        /// </summary>
        public static async Task<object> GetPolishProgressAsync(string taskId)
        {
            var result = await PostAsync<ApiResult<JToken>>("polish.progress", null, "task_id", taskId ?? "").ConfigureAwait(false);
            if (result is null || result.code != ReturnCode.AllSuccessed)
            {
                return null;
            }
            if (result.data?.Type == JTokenType.Integer || result.data?.Type == JTokenType.Float)
            {
                return result.data.Value<double>();
            }
            return result.data?.ToObject<CorrectBriefResult>();
        }

        public static Task StopPolishAsync(string taskId)
        {
            return PostAsync<ApiResult>("polish.stop", null, "task_id", taskId ?? "");
        }
    }
}
