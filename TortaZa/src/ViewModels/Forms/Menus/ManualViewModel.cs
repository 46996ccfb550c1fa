/*
 * Hands a fixed manual address to Web.OpenInBrowser when the menu item is invoked, keeping no
 * state between calls.
 */
using Microsoft.Office.Core;
using Newtonsoft.Json;
using Serilog;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Menus;
using Quadalor_Common.Models;
using Quadalor_Common.Util;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;

namespace TortaZa.ViewModels.Forms.Menus
{
    /// <summary>
    /// Menu action that opens the online manual in the default browser.
    /// </summary>
    public class ManualViewModel : IInvocable
    {
        public void Invoke()
        {
            // The address is fixed in code, so moving the manual means editing this line.
            string url = "https://docs.qq.com/doc/p/6f12222aee9561c0f1dac8e47ae80c09f0b118f9";
            // Nothing here checks whether the page actually opened.
            Web.OpenInBrowser(url); 
        }
    }
}
