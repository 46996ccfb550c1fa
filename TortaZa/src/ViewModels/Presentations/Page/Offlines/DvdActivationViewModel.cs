
/*
 * Handles offline activation with a CD key bound to this machine. The constructor derives a
 * 20-character machine code from hardware identifiers. Unless init is true, it then shows the
 * unactivated state and checks any stored key against the activation service. ActiveCommand sends
 * the entered key and machine code to the same service, and on success writes the returned key to
 * key.txt so later checks can reuse it. Three status setters switch which panel is visible and
 * enable or disable the ribbon buttons, and ScanMachineCodeCommand opens a QR code view of the
 * machine code.
 */
using Microsoft.Office.Core;

using Newtonsoft.Json;

using QRCoder;

using Serilog;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Quadalor_Common.Common;
using Quadalor_Common.Util;
using IxtaTor.Models.Offlines.Activations;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Offlines;
using Bitmap = System.Drawing.Bitmap;
using Image = System.Windows.Controls.Image;
using Path = System.IO.Path;

namespace TortaZa.ViewModels.Presentations.Page.Offlines
{
    public class DvdActivationViewModel : NotifyBase
    {
        /// <summary>
        /// Window must be set before ScanMachineCodeCommand runs, because DoScanMachineCode uses it
        /// without a null check.
        /// </summary>
        private BaseWindow window;

        public BaseWindow Window
        {
            get { return window; }
            set { window = value; }
        }

        private DvdActivationView control;

        public DvdActivationView Control
        {
            get { return control; }
            set { control = value; }
        }

        private string machineCode;

        public string MachineCode
        {
            get { return machineCode; }
            set
            {
                if (value != this.machineCode)
                {
                    this.machineCode = value;
                    NotifyPropertyChanged("MachineCode");
                }
            }
        }
        private string keyCode;

        public string KeyCode
        {
            get { return keyCode; }
            set
            {
                if (value != this.keyCode)
                {
                    this.keyCode = value;
                    NotifyPropertyChanged("KeyCode");
                }
            }
        }
        /// <summary>
        /// The three visibility properties act as one state: each status setter below makes exactly
        /// one of them Visible.
        /// </summary>
        private Visibility activeFailedVisibility;

        public Visibility ActiveFailedVisibility
        {
            get { return activeFailedVisibility; }
            set
            {
                if (value != this.activeFailedVisibility)
                {
                    this.activeFailedVisibility = value;
                    NotifyPropertyChanged("ActiveFailedVisibility");
                }
            }
        }
        private Visibility activedVisibility;

        public Visibility ActivedVisibility
        {
            get { return activedVisibility; }
            set
            {
                if (value != this.activedVisibility)
                {
                    this.activedVisibility = value;
                    NotifyPropertyChanged("ActivedVisibility");
                }
            }
        }

        private Visibility unActiveVisibility;

        public Visibility UnActiveVisibility
        {
            get { return unActiveVisibility; }
            set
            {
                if (value != this.unActiveVisibility)
                {
                    this.unActiveVisibility = value;
                    NotifyPropertyChanged("UnActiveVisibility");
                }
            }
        }


        /// <summary>
        /// Each read builds a new command. Nothing happens unless both the machine code and the
        /// entered key are non-empty.
        /// </summary>
        public ICommand ActiveCommand
        {
            get
            {
                return (new CommandBase
                {

                    //执行方法
                    CommandAction = async () =>
                    {
                        if (!string.IsNullOrEmpty(machineCode) && !string.IsNullOrEmpty(this.KeyCode))
                        {

                            HttpRequest requestParam = new HttpRequest { Url = "http://localhost:7000/api/v5/client_cd/activation" };
                            ActiveRequestModel activeRequestModel = new ActiveRequestModel { CDKEY = this.KeyCode, machineCode = this.MachineCode };
                            // The request body is the JSON form of ActiveRequestModel, carrying
                            // CDKEY and machineCode.
                            requestParam.Body = JsonConvert.SerializeObject(activeRequestModel);
                            HttpClient httpClient = new HttpClient();
                            var content = new StringContent(requestParam.Body, Encoding.UTF8, "application/json");
                            try
                            {
                                // Task.Run starts the send off the UI thread. When the command is
                                // invoked from the UI, the code after the await resumes there, so
                                // the status setters run on the UI thread.
                                HttpResponseMessage response = await Task.Run(() => httpClient.PostAsync(requestParam.Url, content));
                                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                                {
                                    string respondResult = await response.Content.ReadAsStringAsync();
                                    ActiveResultModel activeResult = JsonConvert.DeserializeObject<ActiveResultModel>(respondResult);
                                    // Only code 20000 counts as success; the key the service
                                    // returns, not the typed one, is then saved.
                                    if (activeResult.code == 20000)
                                    {
                                        File.WriteAllText(this.KeyFilePath, activeResult.data.CDKEY);
                                        this.setStatus();
                                    }
                                    else
                                    {
                                        // Any other code shows the service's message and the
                                        // failed panel.
                                        StatusText = activeResult.message;
                                        setActiveFailedStatus();
                                    }
                                }
                                else
                                {
                                    // A non-OK HTTP status or an exception shows the failed panel
                                    // but leaves StatusText unchanged.
                                    setActiveFailedStatus();
                                }
                            }
                            catch (Exception ex)
                            {
                                setActiveFailedStatus();
                            }

                        }

                    }
                });

            }
        }

        /// <summary>
        /// Holds the scan command, whose action is attached in the constructor only when init is
        /// false.
        /// </summary>
        CommandBase scanMachineCodeCommand = new CommandBase();
        /// <summary>
        /// 扫码功能
        /// </summary>
        /// 
        public CommandBase ScanMachineCodeCommand
        {
            get
            {
                return this.scanMachineCodeCommand;
            }
            set
            {
                this.scanMachineCodeCommand = value;
            }
        }
        /// <summary>
        /// 复制机器码
        /// </summary>
        public ICommand CopyCommmand
        {
            get
            {
                return (new CommandBase
                {
                    //执行方法
                    CommandAction = () =>
                    {
                        try
                        {
                            // Clipboard access can throw, for example when another process holds
                            // the clipboard; that case shows the failure text instead.
                            Clipboard.SetText(machineCode);
                            StatusText = "复制成功!";
                        }
                        catch (Exception e)
                        {
                            StatusText = "复制失败!";
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 状态显示
        /// </summary>
        public string StatusText
        {
            get { return statusText; }
            set { if (value != statusText) { statusText = value; NotifyPropertyChanged("StatusText"); } }
        }
        private string statusText;
        

        public System.Windows.Media.Imaging.BitmapImage QRCodeImage { get; set; }
        /// <summary>
        /// 激活状态
        /// </summary>
        public bool IsActive { get; set; } = false;
        /// <summary>
        /// 秘钥文件路径
        /// </summary>
        string KeyFilePath = System.IO.Path.Combine(App.AppPath, "key.txt");
        /// <summary>
        /// When init is true, the constructor computes only the machine code and skips the status
        /// reset, the key check and the scan command.
        /// </summary>
        public DvdActivationViewModel(bool init = false)
        {
            string machinecode = this.getMachineCode();
            var code = this.CreateMD5(machinecode);
            var codelength = code.ToString();
            // Example: the MD5 hex string has 32 characters, so Remove(19, 12) deletes indices 19
            // to 30. That keeps the first 19 characters plus the last one, giving 20.
            this.MachineCode = code.Remove(19,codelength.Length-20);
            if (!init)
            {
                // Starts in the unactivated state so the UI has a defined state while the check
                // runs. The check is not awaited and its result is discarded; it updates the state
                // itself when it finishes.
                setUnActiveStatus();
                checkActiveStatusAsync();
                ScanMachineCodeCommand.CommandAction = new Action(DoScanMachineCode);
            }
        }
        /// <summary>
        /// 打开扫码界面
        /// </summary>
        private void DoScanMachineCode()
        {
            // Places the scan view in this window's content, passing the shortened machine code so
            // the QR code matches the code shown here.
            ScanMachineCodeView scanMachineCodeView = new ScanMachineCodeView(this.window, this.MachineCode);
            this.window.ViewModel.AddContent(scanMachineCodeView,"");
        }
        /// <summary>
        /// Bitmap转BitmapImage
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        private System.Windows.Media.Imaging.BitmapImage BitmapToBitmapImage(Bitmap bitmap)
        {
            var ms = new MemoryStream();
            bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

            var image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            image.StreamSource = ms;
            image.EndInit();

            return image;
        }
        /// <summary>
        /// 获取机器码
        /// </summary>
        /// <returns></returns>
        private string getMachineCode()
        {
            // The same hardware always gives the same string, so the derived machine code is
            // stable across runs on one machine. The fixed suffix is part of the hash input, so
            // changing it changes every machine code.
            string machinecode = HardwareInfo.GetCPUNumber() + HardwareInfo.GetHardDiskNumber() + HardwareInfo.GetMemoryNumber() + "QuadalorCorrect2021";
          
            return machinecode;
        }
        /// MD5 32bit Encryption
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public string CreateMD5(string input)
        {
            // Use input string to calculate MD5 hash
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                // Encoding.ASCII turns each non-ASCII character into '?', so any such characters
                // in the hardware identifiers all hash alike.
                byte[] inputBytes = System.Text.Encoding.ASCII.GetBytes(input);
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // Convert the byte array to hexadecimal string
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // X2 writes each byte as two uppercase hex digits, for example 10 becomes 0A,
                    // so the 16 hash bytes give 32 characters.
                    sb.Append(hashBytes[i].ToString("X2"));
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// 设置未激活状态
        /// </summary>
        private void setUnActiveStatus()
        {
            // The unactivated and failed states set the same ribbon label and disable the same
            // buttons; only the visible panel differs.
            UnActiveVisibility = Visibility.Visible;
            ActivedVisibility = Visibility.Collapsed;
            ActiveFailedVisibility = Visibility.Collapsed;
            Globals.Ribbons.Quadalor_Menu.SetButtonsLoginState(false);
            Globals.Ribbons.Quadalor_Menu.btnDvdActivation.Label = "未激活,点击激活\r\n";
        }
        /// <summary>
        /// 设置激活失败状态
        /// </summary>
        private void setActiveFailedStatus()
        {
            UnActiveVisibility = Visibility.Collapsed;
            ActivedVisibility = Visibility.Collapsed;
            ActiveFailedVisibility = Visibility.Visible;
            Globals.Ribbons.Quadalor_Menu.SetButtonsLoginState(false);
            Globals.Ribbons.Quadalor_Menu.btnDvdActivation.Label = "未激活,点击激活\r\n";


        }
        /// <summary>
        /// 设置激活状态
        /// </summary>
        public void setStatus()
        {
            UnActiveVisibility = Visibility.Collapsed;
            ActivedVisibility = Visibility.Visible;
            ActiveFailedVisibility = Visibility.Collapsed;
            // Passing true enables the ribbon buttons that the other two states disable.
            Globals.Ribbons.Quadalor_Menu.SetButtonsLoginState(true);
            Globals.Ribbons.Quadalor_Menu.btnDvdActivation.Label = "已激活\r\n";
        }

        /// <summary>
        /// 检查激活状态
        /// </summary>
        public async Task<bool> checkActiveStatusAsync()
        {
            try
            {
                // Invoke runs synchronously on the UI dispatcher, so the label update reaches the
                // ribbon even when this method is running off the UI thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    Globals.Ribbons.Quadalor_Menu.btnDvdActivation.Label = "检查激活状态..\r\n";
                }));
                // A missing or empty key file means there was no earlier activation, so the
                // service is not contacted.
                if (!File.Exists(KeyFilePath))
                {
                    setUnActiveStatus();
                    return false;
                }
                string keyCode = File.ReadAllText(KeyFilePath);
                if (string.IsNullOrEmpty(keyCode))
                {
                    setUnActiveStatus();
                    return false;
                }
                HttpRequest requestParam = new HttpRequest { Url = "http://localhost:7000/api/v5/client_cd/activation" };
                ActiveRequestModel activeRequestModel = new ActiveRequestModel { CDKEY = keyCode, machineCode = this.MachineCode };
                requestParam.Body = JsonConvert.SerializeObject(activeRequestModel);
                HttpClient httpClient = new HttpClient();
                var content = new StringContent(requestParam.Body, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await Task.Run(() => httpClient.PostAsync(requestParam.Url, content));
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    string respondResult = await response.Content.ReadAsStringAsync();
                    ActiveResultModel activeResult = JsonConvert.DeserializeObject<ActiveResultModel>(respondResult);
                    // On success the stored key is replaced by the service's copy, and IsActive
                    // and KeyCode are set so the view shows the active key.
                    if (activeResult.code == 20000)
                    {
                        File.WriteAllText(this.KeyFilePath, activeResult.data.CDKEY);
                        this.setStatus();
                        this.IsActive = true;
                        this.KeyCode = activeResult.data.CDKEY;
                        return true;
                    }
                    else
                    {
                        // A rejected key is deleted, so the next check finds no file and reports
                        // the unactivated state instead of sending the key again.
                        File.Delete(this.KeyFilePath);
                        setActiveFailedStatus();
                        return false;
                    }


                }


            }
            catch (Exception ex)
            {
                // Network, file and parse errors are logged and shown as the failed state.
                Log.Error(ex, ex.Message);
                setActiveFailedStatus();
                return false;
            }
            // Reached when the service answers with a non-OK status; neither the panels nor the
            // ribbon label change, and the result is false.
            return false;
        }
    }
}
