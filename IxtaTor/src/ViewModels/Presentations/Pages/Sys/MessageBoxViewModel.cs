/*
 * Holds what a message box displays: one or two lines of text, sizes, and which icon and which
 * second line are visible. It also closes the hosting window through a command. The class
 * implements no change notification, so a WPF binding reads each value once and does not see later
 * assignments. Host and Control are set from outside, and Host must be set before the close
 * command runs.
 */
using System.Windows;
using Quadalor_Common.Common;
using IxtaTor.Views.Presentations.Pages.Sys;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.ViewModels.Presentations.Pages.Sys
{
    public class MessageBoxViewModel
    {
        private BaseWindow host;

        public BaseWindow Host
        {
            get { return host; }
            set { host = value; }
        }

        private MessageBoxView control;

        public MessageBoxView Control
        {
            get { return control; }
            set { control = value; }
        }

        /// <summary>
        /// Created with the field so the constructor can attach its action before anything binds to
        /// the command.
        /// </summary>
        private CommandBase closeWindowCommand = new CommandBase();

        public CommandBase CloseWindowCommand
        {
            get { return closeWindowCommand; }
            set { closeWindowCommand = value; }
        }

        private int conHeight;

        public int ConHeight
        {
            get => conHeight;
            set => conHeight = value;
        }

        private int conWidth;

        public int ConWidth
        {
            get => conWidth;
            set => conWidth = value;
        }

        /// <summary>
        /// default(Visibility) is Visible, so both icons and the second line start visible until a
        /// caller sets them otherwise.
        /// </summary>
        private Visibility failIconVisible;

        public Visibility FailIconVisible
        {
            get => failIconVisible;
            set
            {
                failIconVisible = value;
            }
        }

        private Visibility successIconVisible;

        public Visibility SuccessIconVisible
        {
            get => successIconVisible;
            set
            {
                successIconVisible = value;
            }
        }

        private Visibility line2Visible;

        public Visibility Line2Visible
        {
            get => line2Visible;
            set
            {
                line2Visible = value;
            }
        }

        private string conText;

        public string ConText
        {
            get => conText;
            set => conText = value;
        }

        private string conTextLine2;

        public string ConTextLine2
        {
            get => conTextLine2;
            set => conTextLine2 = value;
        }

        public MessageBoxViewModel()
        {
            // Executing CloseWindowCommand calls Close, which is the only way this class ends the
            // dialog.
            CloseWindowCommand.CommandAction = new System.Action(Close);
        }

        /// <summary>
        /// Host must be assigned first; a null Host throws here.
        /// </summary>
        public void Close()
        {
            // In WPF, setting DialogResult returns true to the caller of ShowDialog. Setting it
            // throws if the window was not opened with ShowDialog.
            Host.DialogResult = true;
            Host.Close();
        }

    }
}
