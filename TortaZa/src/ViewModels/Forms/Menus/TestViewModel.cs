/*
 * Shows the active document's task pane by calling ShowTaskPanel(true). The Control property only
 * stores a ProofTaskView and is not read by Invoke.
 */
using Quadalor_Common.Common;
using Quadalor_Common.Interfaces.Menus;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Presentations.Page.TaskPanel;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class TestViewModel : NotifyBase, IInvocable
    {
        private ProofTaskView control;
        public ProofTaskView Control { get { return control;} set { control = value; } }

        public void Invoke()
        {
            DocumentAssembly documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            documentAssembly.ShowTaskPanel(true);
        }
    }
}
