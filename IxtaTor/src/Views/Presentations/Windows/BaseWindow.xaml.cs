using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxtaTor.ViewModels.Presentations.Windows;

namespace IxtaTor.Views.Presentations.Windows
{
    public class BaseWindow : Window
    {
        public BaseWindowViewModel ViewModel { get; set; }

        /// <summary>
        /// Both stay 0 until set elsewhere.
        /// </summary>
        public float PixelsPerXLogicalInch = 0;
        public float PixelsPerYLogicalInch = 0;
        public BaseWindow()
        {
            this.CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (_, __) => SystemCommands.CloseWindow(this)));
            this.ViewModel = new BaseWindowViewModel();
            this.ViewModel.Host= this;
            this.DataContext = this.ViewModel;
            // Closing runs the view model's closing command (by default it empties the window;
            // polishing and correcting set it to cancel their work).
            this.Closing += (_, __) => this.ViewModel.WindowClosingCommand?.CommandAction?.Invoke();
        }

        /// <summary>
        /// DragMove throws when the left button is not down, so the exception is swallowed.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();//左键可拖动
            }
            catch (Exception)
            {
            }
        }
    }
}
