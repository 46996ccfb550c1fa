using System;
using System.Drawing;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// 图片尺寸
    /// </summary>
    public static class Images
    {
        /// <summary>
        /// 按比例缩放 actual，使其恰好放进 desired
        /// </summary>
        public static Size CalculateScale(Size actual, Size desired)
        {
            double scale = Math.Min((double)desired.Width / actual.Width, (double)desired.Height / actual.Height);
            return new Size((int)(actual.Width * scale), (int)(actual.Height * scale));
        }
    }
}
