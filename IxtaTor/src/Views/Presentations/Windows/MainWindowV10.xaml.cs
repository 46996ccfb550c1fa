/*
 * A window built on BaseWindow that also binds the system close command. A mouse press wired in
 * its XAML drags the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxtaTor.ViewModels.Presentations.Windows;

namespace IxtaTor.Views.Presentations.Windows
{
    public partial class MainWindowV10 : BaseWindow
    {
        public MainWindowV10()
        {
            this.InitializeComponent();
            this.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (_, __) => SystemCommands.CloseWindow(this)));
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is not down. The empty catch ignores such
                // presses.
                DragMove();//左键可拖动
            }
            catch (Exception)
            {
            }
        }

    }
}
