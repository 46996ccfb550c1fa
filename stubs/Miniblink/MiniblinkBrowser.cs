// Stand-in for the Miniblink WPF browser control (a native browser engine, not served here): it renders
// nothing; it keeps the address it is sent to and raises the events a loaded page raises, so the code that
// hosts it runs.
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
            UrlChanged?.Invoke(this, new UrlChangedEventArgs { Url = url });
            DocumentReady?.Invoke(this, new DocumentReadyEventArgs());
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
