/*
 * Starts the updater executable from the application's base directory without waiting for it, then
 * checks whether a newer release exists for the selected update branch. The latest-version XML is
 * fetched from the update service, saved as latest.xml in the same directory and read back from
 * disk. The version listed for the selected branch is compared with the executing assembly's
 * version, part by part. When the server's version is ahead, the ribbon's check-update button gets
 * a host-specific image, and otherwise it is left unchanged.
 */
using Microsoft.Office.Core;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using System.IO;
using System.Net;
using Serilog;

using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Menus;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Core;
using Quadalor_Common.Util;

using IxtaTor.Views.Presentations.Windows;
using TortaZa.Model.HostApplications;

using Newtonsoft.Json.Linq;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;
using System.Xml.Linq;
using System.Diagnostics;


namespace TortaZa.ViewModels.Forms.Menus
{
    public class CheckUpdateViewModel : IInvocable
    {
        #region 执行算法
        public void Invoke()
        {
            
            // The base directory serves three purposes: finding the updater, holding latest.xml
            // and, further down, locating the button images.
            string assemblyPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // Path.GetFileName below keeps only the file name, so the updater is always taken
            // straight from the base directory.
            string updatePath = "Updater.exe";
            //Updater.exe在bin目录内
            var assemblyStartInfo = new ProcessStartInfo(Path.Combine(assemblyPath, Path.GetFileName(updatePath)));
            assemblyStartInfo.WorkingDirectory = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            // Process.Start returns as soon as the process launches, so the rest of this method
            // runs while the updater is running.
            Process.Start(assemblyStartInfo);
            string oemName = App.GetOemName(true);
            // The URL is the service base, then the OEM name, then /office/Word/latest.xml. No
            // separator is added between the base and the OEM name, so the base has to end with
            // one.
            string updateurl = Service.GetUrl("update") + oemName + "/office/" + "Word" + "/latest.xml";
            Uri url = new Uri(updateurl);
            Log.Information("下载版本文件{0} ", updateurl);
            // Any earlier copy is removed so that a failed download below cannot leave stale data
            // to be parsed. File.Delete does nothing when the file is absent.
            System.IO.File.Delete(assemblyPath + "latest.xml");
            //下载文件
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            // An error status throws here, before latest.xml is created on disk.
            HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            long totalBytes = httpWebResponse.ContentLength;//文件大小
            Stream responseStream = httpWebResponse.GetResponseStream();
            Stream stream = new FileStream(assemblyPath + @"latest.xml", FileMode.Create);
            try
            {
                long totalDownloadedByte = 0;

                // The response is copied in 1024-byte chunks until Read returns 0, which marks the
                // end of the stream.
                byte[] bArr = new byte[1024];
                int size = responseStream.Read(bArr, 0, bArr.Length);
                while (size > 0)
                {
                    totalDownloadedByte = size + totalDownloadedByte;
                    // DoEvents lets the host's message loop run between chunks while the download
                    // blocks this thread.
                    System.Windows.Forms.Application.DoEvents();
                    stream.Write(bArr, 0, size);
                    size = responseStream.Read(bArr, 0, bArr.Length);
                }
            }
            finally
            {
                // Closing in finally releases latest.xml even when a read or write fails, so the
                // file is not left locked.
                stream.Close();
                responseStream.Close();
            }

            XDocument document = XDocument.Load(assemblyPath + "latest.xml");
            XElement latest = document.Element("Latest");
            List<XElement> branches = latest.Elements("Branch").ToList();
            BranchUpdateSetting selectedBranch = App.Setting.Systemd.Publishment.SelectedUpdateBranch;
            // Each Branch element's Tag is matched against the lower-cased alias of the configured
            // branch. For example, an alias of Stable matches Tag="stable".
            XElement selectBranch = branches.FirstOrDefault(x => x.Attribute("Tag").Value == selectedBranch.Alias.ToString().ToLower());
            string latestVersion = selectBranch.Element("Version").Value;
            Log.Information("最新版本{0}", latestVersion);
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

            System.Version v = asm.GetName().Version;
            string[] currentParts = v.ToString().Split('.');
            string[] latestParts = latestVersion.Split('.');
            bool latestIsNewer = false;
            // Compares the parts left to right, with the server version in latestPart. The first
            // difference decides, e.g. 1.2.10 against 1.2.9 is newer. Equal versions stay not
            // newer. Only the server version's parts are walked.
            for (int i = 0; i < latestParts.Length; i++)
            {
                int latestPart = int.Parse(latestParts[i]);
                int currentPart = int.Parse(currentParts[i]);
                if (latestPart > currentPart)
                {
                    latestIsNewer = true;
                    break;
                }
                else if (latestPart < currentPart)
                {
                    latestIsNewer = false;
                    break;
                }
            }
            
            if (latestIsNewer)
            {
                AddinHost hostName = Globals.ThisAddIn.GetHostCollection().Host;
                // The image path is the base directory, then Resources\Images\, then a folder
                // named after the host value, then updateNew.png.
                Globals.Ribbons.Quadalor_Menu.btnCheckUpdate.Image = Image.FromFile(assemblyPath + @"\Resources\Images\" + hostName + "\\updateNew.png");
                Log.Information("更换菜单图片" + assemblyPath + @"\Resources\Images\" + hostName + "\\updateNew.png");
            }
        } 
        #endregion
    }

}
