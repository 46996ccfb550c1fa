using Quadalor_Common.Interfaces.Menus;
using TortaZa.Model.HostApplications;

namespace TortaZa.ViewModels.Forms.Menus
{
    /// <summary>
    /// Selects the next mistake of the task panel's checked view.
    /// </summary>
    public class NextMistakeViewModel : IInvocable
    {
        public void Invoke()
        {
            DocumentAssembly documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            documentAssembly.Proof.ViewModel.NextMistake();
        }
    }
}
