/*
 * Shows a machine code as a QR code and turns the host window's close action into a way back. The
 * constructor renders the code into QRCodeImage, which raises no change notification and so must
 * be set before the view binds to it. ViewLoadedCommand runs when the view loads; it adds a back
 * button and redirects the window's closing command to call ViewModel.Reset.
 */
using NPOI.SS.Formula.Functions;
using QRCoder;
using Serilog.Filters;
using System.Drawing;
using System.IO;
using Quadalor_Common.Common;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Offlines;
using Bitmap = System.Drawing.Bitmap;

namespace TortaZa.ViewModels.Presentations.Page.Offlines
{
    public class ScanMachineCodeViewModel
    {
        private BaseWindow window;

        public BaseWindow Window
        {
            get { return window; }
            set { window = value; }
        }

        private ScanMachineCodeView control;

        public ScanMachineCodeView Control
        {
            get { return control; }
            set { control = value; }
        }
        CommandBase viewLoadedCommand = new CommandBase();

        public CommandBase ViewLoadedCommand
        {
            get
            {
                return this.viewLoadedCommand;
            }
            set
            {
                this.viewLoadedCommand = value;
            }
        }
        public System.Windows.Media.Imaging.BitmapImage QRCodeImage { get; set; }

        public ScanMachineCodeViewModel(string machineCode)
        {
            this.createQRCode(machineCode);
            ViewLoadedCommand.CommandAction = new System.Action(DoViewLoaded);
        }
        private void DoViewLoaded()
        {
            // Only a MainWindowV00 gets the back button and the redirected close action; a null or
            // other window is left untouched.
            if (this.window is MainWindowV00 mainWindowV00)
            {
                this.window.ViewModel.SetBackButton("Arrow-Left", 12, 16);
                // After this runs, the window's close action calls DoBackToactivationView instead
                // of its earlier action.
                this.window.ViewModel.WindowClosingCommand.CommandAction = new System.Action(DoBackToactivationView);

            }            
        }
        private void DoBackToactivationView()
        {
            this.window.ViewModel.Reset();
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
            // Save leaves the stream positioned at its end, so rewinding is needed for BitmapImage
            // to read the PNG from the start.
            ms.Position = 0;

            var image = new System.Windows.Media.Imaging.BitmapImage();
            image.BeginInit();
            image.StreamSource = ms;
            image.EndInit();

            return image;
        }
        private void createQRCode(string machineCode)
        {
            var qrGenerator = new QRCodeGenerator();
            // ECC level Q lets the code still be read with roughly a quarter of it damaged.
            // GetGraphic(20) draws each module as 20 by 20 pixels.
            var qrCodeData = qrGenerator.CreateQrCode(machineCode, QRCodeGenerator.ECCLevel.Q);
            var qrCode = new QRCode(qrCodeData);
            var qrCodeImage = qrCode.GetGraphic(20);

            this.QRCodeImage = BitmapToBitmapImage(qrCodeImage);
        }
    }
}
