/*
 * Opens the polish feature for the active document in a modal window. The document's task panel is
 * hidden first. A StartPolishView is then placed in a new MainWindowV10 sized 480 by 486, and
 * ShowDialog blocks until that window closes. Nothing happens when there is no active document.
 */
using Microsoft.Office.Interop.Word;
using System;
using Quadalor_Common.Interfaces.Menus;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;
using TortaZa.ViewModels.Presentations.Page.TaskPanel;
using TortaZa.Views.Presentations.Page.Polish;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class PolishViewModel : IInvocable
    {
        public void Invoke()
        {
            DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            if (assembly != null)
            {
                assembly.ShowTaskPanel(false);
                MainWindowV10 window = new MainWindowV10();
                StartPolishView control = new StartPolishView(window);
                window.ViewModel.AddContent(control, "", false);
                window.ViewModel.SetWindowInfomation("AI润色", 480, 486);
                if (window.ShowDialog().HasValue)
                {
                    window.Close();
                    // The window and its view are released on close, and the collection is forced
                    // right after.
                    GC.Collect();
                }
            }
        }
    }

}
