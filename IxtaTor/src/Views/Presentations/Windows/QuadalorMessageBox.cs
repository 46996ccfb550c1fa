/*
 * Shows a modal message box. Each call makes a new MainWindowV10, puts a MessageBoxView into it
 * with one or two text lines and at most one icon, and returns the ShowDialog result. Success,
 * Fail and Ask all forward to ShowMessageBox.
 */
using System;
using System.Windows;
using IxtaTor.Views.Presentations.Pages.Sys;

namespace IxtaTor.Views.Presentations.Windows
{
    public sealed class QuadalorMessageBox
    {
        /// <summary>
        /// The private constructor allows no instances, so the type is used only through its static
        /// methods.
        /// </summary>
        private QuadalorMessageBox()
        {
        }

        public static bool? ShowMessageBox(string message, bool iconvisible = true, bool isSuccess = true, string title = "提示", int width = 360, int height = 210)
        {
            MainWindowV10 window = new MainWindowV10();
            MessageBoxView messageBoxView = new MessageBoxView(window);
            window.ViewModel.SetWindowInfomation(title, width, height);
            // Only the first two non-empty CRLF-separated lines are shown; a message with no text
            // shows an empty line.
            var lines = message.Split(new string[] {"\r\n" }, StringSplitOptions.RemoveEmptyEntries);

            messageBoxView.ViewModel.ConText = lines.Length > 0 ? lines[0] : string.Empty;
            messageBoxView.ViewModel.ConTextLine2 = lines.Length > 1 ? lines[1] : string.Empty;
            // The text area is the window size minus fixed margins: the default 360 by 210 gives
            // 290 wide and 120 high.
            messageBoxView.ViewModel.ConHeight = height - 90;
            messageBoxView.ViewModel.ConWidth = width - 70;
            messageBoxView.ViewModel.Line2Visible = lines.Length > 1 ? Visibility.Visible : Visibility.Collapsed;
            // The failure and success icons exclude each other, and iconvisible false hides both.
            messageBoxView.ViewModel.FailIconVisible = iconvisible && !isSuccess ? Visibility.Visible : Visibility.Collapsed;
            messageBoxView.ViewModel.SuccessIconVisible = iconvisible && isSuccess ? Visibility.Visible : Visibility.Collapsed;
            window.ViewModel.AddContent(messageBoxView, "", false);
            // Blocks until the window closes and returns its DialogResult.
            return window.ShowDialog();
        }

        public static bool? Success(string message, bool iconvisible = true, string title = "提示", int width = 360, int height = 210)
        {
            return ShowMessageBox(message, iconvisible, true, title, width, height);
        }

        public static bool? Fail(string message, bool iconvisible = true, string title = "提示", int width = 360, int height = 210)
        {
            return ShowMessageBox(message, iconvisible, false, title, width, height);
        }

        public static bool? Ask(string message, bool iconvisible = false, string title = "提示", int width = 360, int height = 210)
        {
            // isSuccess is false here, so Ask with iconvisible true shows the failure icon. By
            // default it shows no icon.
            return ShowMessageBox(message, iconvisible, false, title, width, height);
        }
    }
}
