/*
 * View model for the page that shows progress while an assembly update runs. It holds the host
 * window, the view and ProgressValue, which starts at 0. The constructor does no work, so callers
 * set all the fields.
 */
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Sys;

namespace TortaZa.ViewModels.Presentations.Page.Sys
{
    public class UpdateAssemblyViewModel : NotifyBase
    {
        private BaseWindow host;
        public BaseWindow Host
        {
            get { return this.host; }
            set { this.host = value; }
        }
        private UpdateAssemblyView control;

        public UpdateAssemblyView Control
        {
            get { return this.control; }
            set { this.control = value; }
        }

        private double progressValue = 0;
        public double ProgressValue
        {
            get => this.progressValue;
            // A notification is raised on every set, so a bound progress bar follows each update.
            set { this.progressValue = value; this.NotifyPropertyChanged(); }
        }

        public UpdateAssemblyViewModel()
        {

        }
    }



}
