using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Core;
using Quadalor_Common.Models.Corrections.CorrectionMistakes.ExportExcelEntities;
using Quadalor_Common.Models.Services.Entities;

namespace Quadalor_Common.Core
{
    public static partial class Service
    {
        /// <summary>
        /// Saves a proofreading result; the answer is an ApiResult
        /// </summary>
        public static Task<ApiResult> SaveHistory(CorrectHistoryEntity history)
        {
            return PostAsync<ApiResult>("history.save", null, FormOf(history));
        }

        /// <summary>
        /// The saved result for the MD5 or the name given, as the JSON of a CorrectHistoryResponseEntity
        /// </summary>
        public static Task<string> GetHistory(CorrectHistoryEntity history)
        {
            return PostAsync("history.get", null, FormOf(history));
        }

        /// <summary>
        /// Has the report made; the answer's data is where to download it
        /// </summary>
        public static Task<ReportResult> GenerateReport(CorrectReportEntity report)
        {
            return PostAsync<ReportResult>("report.generate", null, FormOf(report));
        }

        /// <summary>
        /// Has the errata sheet made from the rows and writes it to filePath; returns the (closed) file
        /// </summary>
        public static async Task<Stream> ExportMistakeListExcel(ExportMistakeItem[] items, string filePath)
        {
            var result = await PostAsync<ApiResult<string>>("mistake.exportExcel", null, "list", JsonConvert.SerializeObject(items)).ConfigureAwait(false);
            using (var file = new FileStream(filePath, FileMode.Create))
            {
                await (await httpClient.GetStreamAsync(result.data).ConfigureAwait(false)).CopyToAsync(file).ConfigureAwait(false);
                return file;
            }
        }

        /// <summary>
        /// The answer as TResult, or null when it is not one
        /// </summary>
        public static void CheckResponse<TResult>(object response, out TResult result) where TResult : class
        {
            result = response as TResult;
        }

        /// <summary>
        /// An entity's properties as form pairs: text as it is, lists and objects as JSON, null as ""
        /// </summary>
        private static string[] FormOf(object entity)
        {
            return JObject.FromObject(entity).Properties()
                .SelectMany(p => new[] { p.Name, p.Value is JValue value ? (string)value ?? "" : p.Value.ToString(Formatting.None) })
                .ToArray();
        }
    }
}
