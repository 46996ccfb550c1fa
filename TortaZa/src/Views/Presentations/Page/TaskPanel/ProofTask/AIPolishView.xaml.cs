/*
 * Code-behind for a WPF user control that loads its XAML and keeps the selected list item scrolled
 * into view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace TortaZa.Views.Presentations.Page.TaskPanel.ProofTask
{
    public partial class AIPolishView : UserControl
    {

        public AIPolishView()
        {
            InitializeComponent();
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs on every selection change, including changes made from code, so the new
            // selection is brought on screen.
            ListBox listBox = sender as ListBox;
            listBox.ScrollIntoView(listBox.SelectedItem);
        }
    }
}
