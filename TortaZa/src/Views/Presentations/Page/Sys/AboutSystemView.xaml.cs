/*
 * Fills an about panel in its constructor. It loads a PNG logo named after the OEM from the
 * add-in's Resources folder and sizes it against a 300 by 90 target with Images.CalculateScale. It
 * then writes one version line built from the product name, the published version of the selected
 * update branch, and a branch label.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Quadalor_Common.Definitions;
using Quadalor_Common.Util;
using TortaZa.ViewModels.Presentations.Page.Sys;
using Size = System.Drawing.Size;

namespace TortaZa.Views.Presentations.Page.Sys
{
    public partial class AboutSystemView : UserControl
    {
        public AboutSystemView()
        {
            this.InitializeComponent();

            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // The path is AddinPath, then Resources, then the OEM name with ".png" added, so each
            // OEM name needs a matching image file there.
            bitmapImage.UriSource = new System.Uri(Path.Combine(App.AddinPath, "Resources", App.GetOemName(false) + ".png"));
            bitmapImage.EndInit();

            // Width and Height are in device-independent units, and the casts truncate them to
            // whole numbers for the scale calculation.
            var  actual = new Size((int)bitmapImage.Width, (int)bitmapImage.Height);
            var  desired = new Size(300, 90);
            Size fitSized = Images.CalculateScale(actual, desired);

            this.Logo.Source = bitmapImage;
            this.Logo.Height = fitSized.Height;
            this.Logo.Width = fitSized.Width;
            var versions = new List<string>();

            versions.Add(App.Setting.Systemd.ProductName.Values);
            versions.Add(App.Setting.Systemd.Publishment.SelectedUpdateBranch.PublishmentVersion);
            // The branch value picks the label: General gives the general-version text, and any
            // other value gives the publishing-industry text.
            versions.Add(App.Setting.Systemd.Publishment.UpdateBranch.GetValues<UpgradeBranches>() == UpgradeBranches.General ? "通用版本" : "出版行业版本");

            // The parts are joined with single spaces, so name, version and label come out as one
            // line in that order.
            this.txtBlkVersion.Text = string.Join(" ", versions);
        }
    }
}
