/*
 * Code-behind for a WPF user control whose content is defined entirely in its XAML.
 */
using System.Windows.Controls;

namespace IxtaTor.Components.Presentation.TextBox
{
    /// <summary>
    /// QuadalorTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class QuadalorTextBox : UserControl
    {
        public QuadalorTextBox()
        {
            InitializeComponent();
        }
    }
}
