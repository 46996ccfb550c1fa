/*
 * Code-behind that only loads the XAML of the mistake-type selector; the imported namespaces are
 * not used by any code here.
 */
using System.Windows;
using System.Windows.Controls;
using Quadalor_Common.Common;
using Quadalor_Common.Logger;
using IxtaTor.Views.Presentations.Windows;

namespace TortaZa.Views.Presentations.Components {
    /// <summary>
    /// MistaktypeSelectorUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class MistakTypeSelectorUserControl : UserControl {
        public MistakTypeSelectorUserControl() {
            InitializeComponent();
        }
    }
}
