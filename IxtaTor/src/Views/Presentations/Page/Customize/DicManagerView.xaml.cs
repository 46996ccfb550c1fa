/*
 * Code-behind for the dictionary-manager control. It builds its view model from the given list of
 * custom word types, links that view model to this control and its host window, and makes it the
 * data context for the XAML bindings.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Quadalor_Common.Models.CustomWords;
using IxtaTor.ViewModels.Presentations.Pages.Customize;
using IxtaTor.Views.Presentations.Windows;

namespace IxtaTor.Views.Presentations.Page.Customize
{
    /// <summary>
    /// DicManagerView.xaml 的交互逻辑
    /// </summary>
    public partial class DicManagerView : UserControl
    {
        public DicManagerViewModel ViewModel { get; set; }
        public DicManagerView(BaseWindow window, List<CustomWordTypeModel> customWordTypeModels)
        {
            InitializeComponent();
            this.ViewModel = new DicManagerViewModel(customWordTypeModels)
            {
                Control = this,
                Host = window,
            };
            this.DataContext = this.ViewModel;
        }
    }
}
