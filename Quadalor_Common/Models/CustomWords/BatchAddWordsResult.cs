using Newtonsoft.Json;

namespace Quadalor_Common.Models.CustomWords
{
    public class BatchAddWordsResult
    {
        /// <summary>
        /// msg starts as a failure text, so a default instance returned after a failed request
        /// still reads as failed.
        /// </summary>
        [JsonProperty("msg")]
        public string msg { get; set; } = "操作失败，请重试";
        public bool success => code == 200;
        public int code { get; set; }
        public StatusData data { get; set; }
        public string quadalorTransactionId { get; set; }
    }
}
