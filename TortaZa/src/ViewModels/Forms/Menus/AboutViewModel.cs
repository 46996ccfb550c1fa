/*
 * Opens the about-system page in a 468 by 320 modal window that cannot be resized. Once the dialog
 * returns with a true or false result, it closes the window and forces a garbage collection.
 */
using System.Windows;
using Quadalor_Common.Core;
using Quadalor_Common.Interfaces.Menus;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Sys;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class AboutViewModel : IInvocable
    {
        public void Invoke()
        {
            MainWindowV00 win = new MainWindowV00();
            win.ResizeMode = ResizeMode.NoResize;
            win.ViewModel.AddContent(new AboutSystemView(), "");
            win.ViewModel.Initialize();
            win.Width = 468;
            win.Height = 320;
            if (win.ShowDialog().HasValue)
            {
                win.Close();
                System.GC.Collect();
            }
            Service.GetProgramPath();
        }
    }
}
