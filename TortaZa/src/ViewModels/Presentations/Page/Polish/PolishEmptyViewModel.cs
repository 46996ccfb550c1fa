/*
 * View model for the page shown when a polish run has nothing to report. It holds the hosting
 * window, its view and a debug-mode flag, and offers a close command. Host must be set before that
 * command runs, because the command sets Host's dialog result to true and then closes it.
 */
using System;
using Quadalor_Common.Common;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Polish;

namespace TortaZa.ViewModels.Presentations.Page.Polish
{
    public class PolishEmptyViewModel : NotifyBase
    {
        private BaseWindow host;
        public BaseWindow Host
        {
            get { return this.host; }
            set { this.host = value; }
        }

        private PolishEmptyView control;
        public PolishEmptyView Control
        {
            get { return this.control; }
            set { this.control = value; }
        }
        /// <summary>
        /// The setting is read once, when the instance is created, so later changes to it are not
        /// seen here. Setting DevMode does not raise a change notification.
        /// </summary>
        private bool devMode = App.Setting.Systemd.DebugMode.GetValue();
        public bool DevMode
        {
            get
            {
                return this.devMode;
            }
            set
            {
                this.devMode = value;
            }
        }

        public PolishEmptyViewModel()
        {
            this.CloseCommand = new CommandBase();
            CloseCommand.CommandAction = new Action(DoClose);
        }

        public CommandBase CloseCommand { get; set; }

        private void DoClose()
        {
            this.Host.DialogResult = true;
            this.Host.Close();
        }
        
    }
}
