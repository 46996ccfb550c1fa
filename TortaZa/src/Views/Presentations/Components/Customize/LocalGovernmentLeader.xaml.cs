/*
 * Code-behind that only loads this control's XAML; it holds no state or logic.
 */
using System.Windows.Controls;

namespace TortaZa.Views.Presentations.Components.Customize {
    /// <summary>
    /// 行政单位负责人(地方)
    /// </summary>
    public partial class LocalGovernmentLeader : UserControl {
        public LocalGovernmentLeader() {
            InitializeComponent();
        }
    }
}
