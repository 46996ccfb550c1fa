/*
 * Reads the primary screen's working area and DPI afresh on every access; nothing is cached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IxtaTor.Models
{
    /// <summary>
    /// 主屏幕信息: the working area in device pixels and the screen DPI (96 at 100% scaling).
    /// </summary>
    public static class PrimaryScreen
    {
        public static Rectangle WorkingArea
        {
            get { return Screen.PrimaryScreen.WorkingArea; }
        }

        public static int DpiX
        {
            get
            {
                // IntPtr.Zero gives a Graphics for the whole desktop; the using block disposes it
                // before the value is returned, and the float DPI is truncated to int.
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return (int)graphics.DpiX;
                }
            }
        }

        public static int DpiY
        {
            get
            {
                using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return (int)graphics.DpiY;
                }
            }
        }
    }
}
