using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Quadalor_Common.Util
{
    public static class Images
    {
        /// <summary>
        /// Saves a copy of the image, creating the folder, so the source image (or its stream) may
        /// be disposed or locked.
        /// </summary>
        public static void SafetySave(Image image, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var copy = new Bitmap(image))
            {
                copy.Save(path, ImageFormat.Png);
            }
        }

        /// <summary>
        /// Loads the image without keeping the file open; null when there is no such file.
        /// </summary>
        public static Image LoadImage(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
        }

        /// <summary>
        /// Decodes base64 image data, with or without its "data:image/...;base64," prefix.
        /// </summary>
        public static Image Base64StringToImage(string base64, ImageFormat format)
        {
            int comma = base64.IndexOf(',');
            var image = Image.FromStream(new MemoryStream(Convert.FromBase64String(comma >= 0 ? base64.Substring(comma + 1) : base64)));
            var stream = new MemoryStream();
            image.Save(stream, format);
            return Image.FromStream(stream);
        }

        /// <summary>
        /// Scales actual, keeping its proportions, to just fit inside desired.
        /// </summary>
        public static Size CalculateScale(Size actual, Size desired)
        {
            double scale = Math.Min((double)desired.Width / actual.Width, (double)desired.Height / actual.Height);
            return new Size((int)(actual.Width * scale), (int)(actual.Height * scale));
        }
    }
}
