/*
 * Clears the mistakes recorded for the active Word document by calling ClearMistakes on its
 * document assembly.
 */
using Quadalor_Common.Interfaces.Menus;
using TortaZa.Model.HostApplications;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class ClearMarkViewModel : IInvocable
    {
        public void Invoke()
        {
            DocumentAssembly documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            documentAssembly.ClearMistakes();
        }
    }
}
