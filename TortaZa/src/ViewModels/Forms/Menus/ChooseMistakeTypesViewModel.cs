/*
 * Shows the mistake-type selection dialog. After reloading mistake types, it picks one of two
 * window-and-page pairs according to App.UseCorrectionType, then hosts the chosen page in a 760 by
 * 640 modal window.
 */
using Quadalor_Common.Core;
using Quadalor_Common.Interfaces.Menus;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Correct;
using System;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class ChooseMistakeTypesViewModel : IInvocable
    {
        public void Invoke()
        {
            App.LoadMistakeType(false);
            BaseWindow window = null;
            System.Windows.FrameworkElement view = null;
            // Each page is constructed with the window created in the same branch, so the page
            // always pairs with the window type chosen here.
            if (App.UseCorrectionType)
            {
                window = new MainWindowV10();
                view = new ChooseCorrectionTypesView(window);
            }
            else
            {
                window = new MainWindowV00();
                view = new ChooseMistakeTypesView(window);
            }

            window.ViewModel.AddContent(view, "");
            window.ViewModel.SetWindowInfomation("错误类型", 760, 640);
            window.ViewModel.Initialize();
            if (window.ShowDialog().HasValue)
            {
                window.Close();
                GC.Collect();
            }
        }
    }
}
