using Miniblink;

namespace TortaZa.Model.Login
{
    /// <summary>
    /// The code that the WeChat QR page hands back, with the browser it came from.
    /// </summary>
    public class WxLoginModel
    {
        public WxLoginModel(MiniblinkBrowser browser, string wxCode)
        {
            Browser = browser;
            WxCode = wxCode;
        }

        public MiniblinkBrowser Browser { get; }

        public string WxCode { get; }
    }
}
