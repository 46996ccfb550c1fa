/*
 * Batch-add reply. success is computed as code equal to ReturnCode.AllSuccessed, and msg starts as
 * a failure text until deserialization overwrites it.
 */
using Newtonsoft.Json;
using Quadalor_Common.Core.ApiCode.Common;

namespace Quadalor_Common.Models.CustomWords
{
    public class BatchAddWordsResult
    {
        [JsonProperty("msg")]
        public string msg { get; set; } = "操作失败，请重试";
        public bool success => code == ReturnCode.AllSuccessed;
        public int code { get; set; }
        public StatusData data { get; set; }
        public string quadalorTransactionId { get; set; }
    }
}
