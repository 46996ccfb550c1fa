/*
 * Opens the save-history page in a 480 by 486 modal window. Once ShowDialog returns a true or
 * false result, it closes the window and forces a garbage collection.
 */
using System;
using Quadalor_Common.Core;
using Quadalor_Common.Interfaces.Menus;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.History;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class SaveHistoryViewModel : IInvocable
    {
        public async void Invoke()
        {
            var startSaveHistoryWindow = new MainWindowV10();
            SaveHistoryView startSaveHistoryView = new SaveHistoryView(startSaveHistoryWindow);
            startSaveHistoryWindow.ViewModel.AddContent(startSaveHistoryView, "");
            startSaveHistoryWindow.ViewModel.SetWindowInfomation("保存历史结果", 480, 486);
            if (startSaveHistoryWindow.ShowDialog().HasValue)
            {
                startSaveHistoryWindow.Close();
                GC.Collect();
            }
        }
    }
}
