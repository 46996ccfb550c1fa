using System.Diagnostics;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// 网页
    /// </summary>
    public static class Web
    {
        /// <summary>
        /// 用默认浏览器打开 url
        /// </summary>
        public static void OpenInBrowser(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
