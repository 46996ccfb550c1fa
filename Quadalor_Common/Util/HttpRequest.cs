namespace Quadalor_Common.Util
{
    /// <summary>
    /// 一次 HTTP 请求的地址与正文
    /// </summary>
    public class HttpRequest
    {
        public string Url { get; set; }

        public string Body { get; set; }
    }
}
