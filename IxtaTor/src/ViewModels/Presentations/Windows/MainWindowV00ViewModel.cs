/*
 * Main-window specialization that works directly on named elements of MainWindowV00. It stretches
 * the content area across two grid rows from the top, draws the back arrow, and restores the close
 * icon. Each override casts Host to MainWindowV00; any other Host type makes the cast null and the
 * next member access throws.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.ViewModels.Presentations.Windows
{
    internal class MainWindowV00ViewModel : BaseWindowViewModel
    {


        public MainWindowV00ViewModel()
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            var host = Host as MainWindowV00;
            // Row 0 with a span of 2 lets the content area cover both rows.
            host.contentCtrMain.SetValue(Grid.RowProperty, 0);
            host.contentCtrMain.SetValue(Grid.RowSpanProperty, 2);
            host.contentCtrMain.VerticalAlignment = VerticalAlignment.Top;
        }


        /// <summary>
        /// Forwards its arguments to the base, which switches the flags. The arrow geometry and its
        /// 12 by 16 size are then set with fixed values.
        /// </summary>
        public override void SetBackButton(string resources = "Arrow-Left", double width = 12, double height = 16)
        {
            base.SetBackButton(resources, width, height);
            var host = Host as MainWindowV00;
            host.imgBackWindow.Data = Host.FindResource("Arrow-Left") as Geometry;
            host.imgBackWindow.Width = 12;
            host.imgBackWindow.Height = 16;



        }

        /// <summary>
        /// Unlike the base Reset, this does not set ShowClose, ShowBack or ShowIconButton; it only
        /// restores the close icon's geometry and 12 by 12 size.
        /// </summary>
        public override void Reset()
        {

            var host = Host as MainWindowV00;
            host.imgCloseWindow.Width = 12;
            host.imgCloseWindow.Height = 12;
            host.imgCloseWindow.Data = host.FindResource("Close") as Geometry;
        }
    }


}
