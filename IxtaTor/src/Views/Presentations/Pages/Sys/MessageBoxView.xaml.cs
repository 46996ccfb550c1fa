using Serilog;
using System.Windows;
using System.Windows.Controls;
using Quadalor_Common.Core;
using IxtaTor.ViewModels.Presentations.Pages.Sys;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.Views.Presentations.Pages.Sys
{
    public partial class MessageBoxView : UserControl
    {
        public MessageBoxViewModel ViewModel;

        /// <summary>
        /// The view model starts empty; QuadalorMessageBox fills its text, size and icon fields
        /// after construction.
        /// </summary>
        public MessageBoxView(BaseWindow window)
        {
            InitializeComponent();

            this.ViewModel = new MessageBoxViewModel()
            {
                Control = this,
                Host = window,
            };

            this.DataContext = this.ViewModel;
        }
    }
}
