using System;
using Quadalor_Common.Interfaces.Menus;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;
using TortaZa.Views.Presentations.Page.Correct;

namespace TortaZa.ViewModels.Forms.Menus
{
    /// <summary>
    /// Menu action that creates the task panel (CorrectNew fills it) and shows the proofread dialog modally.
    /// </summary>
    public class CorrectViewModel : IInvocable
    {
        public void Invoke()
        {
            DocumentAssembly assembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            if (assembly != null)
            {
                // The mistake types a saved sign-in has not loaded yet are what CorrectNew checks for.
                App.LoadMistakeType(false);
                assembly.ShowTaskPanel(false);
                MainWindowV10 window = new MainWindowV10();
                StartCorrectView control = new StartCorrectView(window);
                window.ViewModel.AddContent(control, "", false);
                window.ViewModel.SetWindowInfomation("校对", 480, 486);
                if (window.ShowDialog().HasValue)
                {
                    window.Close();
                    GC.Collect();
                }
            }
        }
    }
}
