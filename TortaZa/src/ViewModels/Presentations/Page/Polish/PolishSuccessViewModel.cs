/*
 * Builds the summary page shown after a successful polish. On construction it reads the debug
 * flag, clears the four time strings and counts the mistakes in the first hosted view model of the
 * active document's proof view model. The polishing page fills the time strings right after
 * creating this page. CorrectTextCommand calls ShowTaskPanel with whether any mistakes were found,
 * then closes the host window with a true dialog result.
 */
using System;
using System.Linq;
using Quadalor_Common.Common;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Polish;
using TortaZa.Views.Forms.TaskPanels;
using Window = System.Windows.Window;

namespace TortaZa.ViewModels.Presentations.Page.Polish
{
    public class PolishSuccessViewModel : NotifyBase
    {
        private BaseWindow host;
        private PolishSuccessView control;
        private bool devMode;
        /// <summary>
        /// Stays 0 when no mistake list is found, and DoCorrectText relies on that to pick the
        /// task-panel argument.
        /// </summary>
        private int mistakesCount;
        /// <summary>
        /// Stays null when there are no mistakes, because the constructor only sets it alongside a
        /// positive count.
        /// </summary>
        private string buttonTitle;
        private string timeSpendTotal;
        private string timeSpendStage1;
        private string timeSpendStage2;
        private string timeSpendStage3;

        public BaseWindow Host
        {
            get => host;
            set => host = value;
        }

        public PolishSuccessView Control
        {
            get => control;
            set => control = value;
        }

        public bool DevMode { get => devMode; set => devMode = value; }

        public int MistakesCount
        {
            get => mistakesCount;
            set
            {
                mistakesCount = value;
                NotifyPropertyChanged("MistakesCount");
            }
        }

        public string ButtonTitle
        {
            get => buttonTitle;
            set
            {
                buttonTitle = value;
                NotifyPropertyChanged("ButtonTitle");
            }
        }

        /// <summary>
        /// These four setters raise no change notification, so the view only sees values assigned
        /// before it reads them.
        /// </summary>
        public string TimeSpendTotal { get => timeSpendTotal; set => timeSpendTotal = value; }
        public string TimeSpendStage1 { get => timeSpendStage1; set => timeSpendStage1 = value; }
        public string TimeSpendStage2 { get => timeSpendStage2; set => timeSpendStage2 = value; }
        public string TimeSpendStage3 { get => timeSpendStage3; set => timeSpendStage3 = value; }

        public CommandBase CorrectTextCommand { get; set; }

        public PolishSuccessViewModel()
        {
            // Read once here; later changes to the setting do not reach this page.
            DevMode = App.Setting.Systemd.DebugMode.GetValue();
            TimeSpendTotal =String.Empty;
            TimeSpendStage1 = String.Empty;
            TimeSpendStage2 = String.Empty;
            TimeSpendStage3 = String.Empty;

            var assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();

            // Any missing link in this null-conditional chain yields null, which skips the block
            // below and leaves the count at 0.
            var mList = assembly?.Proof?.ViewModel?.ViewModelHoster?.FirstOrDefault()?.MistakeList;
            if (mList != null && mList.Any())
            {
                // Count() walks the list again after Any(); for three mistakes MistakesCount
                // becomes 3.
                this.MistakesCount = mList.Count();
                this.ButtonTitle = "开始修改文档";
            }

            CorrectTextCommand = new CommandBase();
            CorrectTextCommand.CommandAction = DoCorrectText;
        }

        private void DoCorrectText()
        {
            var assmble = Globals.ThisAddIn.GetActiveDocumentAssembly();

            // With MistakesCount 3 this passes true to ShowTaskPanel; with 0 it passes false.
            // Either way the window then closes.
            if (MistakesCount > 0)
            {
                assmble.ShowTaskPanel(true);
            }
            else
            {
                assmble.ShowTaskPanel(false);
            }

            ((Window)Host).DialogResult = true;
            ((Window)Host).Close();
        }
    }
}
