/*
 * Code-behind for a save-history page: the constructor creates a view model linked to this control
 * and the host window and makes it the page's DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.ViewModels.Presentations.Page.History;

namespace TortaZa.Views.Presentations.Page.History
{
    /// <summary>
    /// SaveHistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class SaveHistoryView : UserControl
    {
        public SaveHistoryViewModel ViewModel;
        public SaveHistoryView(BaseWindow window)
        {
            InitializeComponent();
            ViewModel = new SaveHistoryViewModel()
            {
                Control = this,
                Host = window
            };
            // Assigned after the initializer, so Control and Host are set before bindings read the
            // view model.
            DataContext = ViewModel;
        }
    }
}
