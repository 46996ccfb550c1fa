/*
 * Code-behind for a WPF user control that loads its XAML and scrolls each newly selected list item
 * into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TortaZa.Views.Presentations.Page.TaskPanel.ProofTask
{
    public partial class StandardCheckView : UserControl
    {

        public StandardCheckView()
        {
            InitializeComponent();
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender is the list whose selection changed, so the scroll acts on that list's
            // own selected item.
            ListBox listBox = sender as ListBox;
            listBox.ScrollIntoView(listBox.SelectedItem);
        }
    }
}
