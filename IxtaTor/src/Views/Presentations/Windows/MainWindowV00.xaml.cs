using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxtaTor.ViewModels.Presentations.Windows;

namespace IxtaTor.Views.Presentations.Windows
{
    public partial class MainWindowV00 : BaseWindow
    {
        public MainWindowV00()
        {
            this.InitializeComponent();

            btnCloseWindow.Click += (s, e) =>
            {
                Close();
            };
            // Back runs the closing command (a page may set it to go back); when that leaves the
            // window empty, as the default one does, the window closes.
            btnBackeWindow.Click += (s, e) =>
            {
                this.ViewModel.WindowClosingCommand.CommandAction?.Invoke();
                if (this.ViewModel.ActiveContent == null)
                {
                    Close();
                }
            };
            // This replaces the view model the BaseWindow constructor created, so the window keeps
            // only the MainWindowV00 one.
            this.ViewModel = new MainWindowV00ViewModel();
            this.ViewModel.Host = this;
            this.DataContext = this.ViewModel;
        }


        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // When background close is allowed, any mouse press on the window closes it
                // instead of dragging.
                if (!this.ViewModel.AllowBackgroundClose)
                {
                    DragMove();//左键可拖动
                }
                else
                {
                    Close();//左键直接关闭
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
