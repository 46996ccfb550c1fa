/*
 * Shows the industry version switching page in a 480 by 330 modal window. When the dialog returns
 * a true or false result, the window is closed and a garbage collection is forced.
 */
using System;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Menus;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Sys;

namespace TortaZa.ViewModels.Forms.Menus
{
    /// <summary>
    /// 版本切换界面
    /// </summary>
    public class SwitchIndustryViewModel : IInvocable
    {
        public void Invoke()
        {
            BaseWindow window = null;
            System.Windows.FrameworkElement view = null;

            window = new MainWindowV10();
            view = new SwitchIndustriesView(window);
            window.ViewModel.AddContent(view, "");
            window.ViewModel.SetWindowInfomation("版本切换", 480, 330);
            if (window.ShowDialog().HasValue)
            {
                window.Close();
                GC.Collect();
            }
        }
    }
}
