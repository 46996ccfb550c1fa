/*
 * View model for the page shown when a polish run fails. It shows ErrorMessage and offers a retry
 * command that puts a new PolishingView, built for the same host, into the host window's content.
 * Host must be assigned before the command runs.
 */
using Serilog;
using System;
using Quadalor_Common.Common;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Polish;

namespace TortaZa.ViewModels.Presentations.Page.Polish
{
    public class PolishFailedViewModel : NotifyBase
    {
        private BaseWindow host;
        public BaseWindow Host
        {
            get { return this.host; }
            set { this.host = value; }
        }

        private PolishFailedView control;
        public PolishFailedView Control
        {
            get { return this.control; }
            set { this.control = value; }
        }
        private string errorMessage;
        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
            set
            {
                // A change notification is raised only when the text actually changes, so setting
                // the same message again updates no bindings.
                if (value != this.errorMessage)
                {
                    this.errorMessage = value;
                    this.NotifyPropertyChanged();
                }
            }
        }
        public PolishFailedViewModel()
        {
            this.RePolishCommand = new CommandBase();
            RePolishCommand.CommandAction = new Action(DoRepolish);
        }

        public CommandBase RePolishCommand { get; set; }

        private void DoRepolish()
        {
            
            // A new PolishingView is built for each retry, so the run starts over from a fresh
            // view and does not reuse the failed page.
            this.Host.ViewModel.AddContent(new PolishingView(this.Host), "", true);
        }
    }
}
