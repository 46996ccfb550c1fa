// Plays Word's part for the add-in, and no more: a stand-in Word with one document, the add-in created and
// started the way VSTO does it, its ribbon loaded, and one button clicked by name (the first argument,
// btnLogin by default), against the service stand-in on the ApiEndPoint of the shipped settings. Its pages
// are WPF, which Mono lacks: here it runs until the first WPF type is needed, and says where it stopped.
using System;
using System.IO;
using Microsoft.Office.Tools;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Util;
using Stubs.Server;
using TortaZa;
using Word = Microsoft.Office.Interop.Word;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string button = args.Length > 0 ? args[0] : "btnLogin";
            SettingHelper.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Addin.setting"), typeof(SettingRoot), false);
            string endPoint = ((SettingRoot)SettingHelper.setting).Systemd.Network.ApiEndPoint.Values;
            using (var server = new QuadalorServer(endPoint))
            {
                server.MistakeTypes = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "mistakeTypes.json"));
                server.Start();
                Console.WriteLine("Service stand-in listening on " + endPoint);
                var word = new Word.Application();
                word.Documents.Add("这是一篇需要校对的文档。");
                var addIn = new ThisAddIn(word, new CustomTaskPaneCollection());
                try
                {
                    addIn.OnStartup();
                    Console.WriteLine("Add-in started, ribbon \"" + Globals.Ribbons.Quadalor_Menu.tabQuadalor.Label + "\" loaded");
                    Globals.Ribbons.Quadalor_Menu.PerformClick(button);
                    Console.WriteLine(button + " clicked");
                    addIn.OnShutdown();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Stopped in " + ex.TargetSite?.Name + ": " + ex.Message);
                    return 1;
                }
            }
            return 0;
        }
    }
}
