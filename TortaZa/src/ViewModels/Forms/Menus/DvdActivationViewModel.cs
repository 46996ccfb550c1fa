/*
 * Shows the DVD activation page in a modal window with a back button set. Unlike the sibling
 * commands, it calls no Initialize and sets no size.
 */
using Quadalor_Common.Interfaces.Menus;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Offlines;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class DvdActivationViewModel : IInvocable
    {
        public void Invoke()
        {
            MainWindowV00 win = new MainWindowV00();
            DvdActivationView view = new DvdActivationView(win);
            win.ViewModel.AddContent(view, "");
            win.ViewModel.SetBackButton();
            win.ShowDialog();
        }
    }
}
