using System.Windows;
using System.Windows.Controls;
using Quadalor_Common.Common;
using Quadalor_Common.Logger;
using Quadalor_Common.Model.Correction;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Common;
using TortaZa.ViewModels.Presentations.Page.Edit;
using TortaZa.Views.Presentations.Page.Edit;

namespace TortaZa.Views.Presentations.Components {
    /// <summary>
    /// MistaktypeSelectorUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class MistakTypeSelectorUserControl : UserControl {
        /// <summary>
        /// Only loads the XAML and attaches no view model.
        /// </summary>
        public MistakTypeSelectorUserControl() {
            InitializeComponent();
        }
    }
}
