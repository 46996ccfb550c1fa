// Stand-in for the Miniblink WPF browser control (a native browser engine, not served here): it renders
// nothing; it keeps the address it is sent to and, after LoadUri returns, raises on its dispatcher the events
// the WeChat QR sign-in page raises: the page ready, its QR frame ready, then a confirmed scan's redirect to
// http://127.0.0.1:5500/ with a fresh code, so the code that hosts it runs.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Miniblink
{
    public class UrlChangedEventArgs : EventArgs
    {
        public string Url { get; set; }
    }

    public class DocumentReadyEventArgs : EventArgs
    {
    }

    public class MiniblinkBrowser : ContentControl
    {
        private readonly Stack<string> history = new Stack<string>();

        /// <summary>The object that the page's scripts call.</summary>
        public object GlobalObjectJs { get; set; }

        public string Url { get; private set; }

        public event EventHandler<UrlChangedEventArgs> UrlChanged;

        public event EventHandler<DocumentReadyEventArgs> DocumentReady;

        public void SetCspCheckEnable(bool enable)
        {
        }

        public void LoadUri(string url)
        {
            if (Url != null)
            {
                history.Push(Url);
            }
            Url = url;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                UrlChanged?.Invoke(this, new UrlChangedEventArgs { Url = url });
                DocumentReady?.Invoke(this, new DocumentReadyEventArgs());
                DocumentReady?.Invoke(this, new DocumentReadyEventArgs());
                history.Push(Url);
                Url = "http://127.0.0.1:5500/?code=" + Guid.NewGuid().ToString("N");
                UrlChanged?.Invoke(this, new UrlChangedEventArgs { Url = Url });
            }));
        }

        public void GoBack()
        {
            if (history.Count > 0)
            {
                Url = history.Pop();
                UrlChanged?.Invoke(this, new UrlChangedEventArgs { Url = Url });
            }
        }
    }
}
