/*
 * WPF page whose code-behind only loads its XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaTor.Resources.Sample
{
    /// <summary>
    /// RadioButtonSamples.xaml 的交互逻辑
    /// </summary>
    public partial class RadioButtonSamples : Page
    {
        public RadioButtonSamples()
        {
            InitializeComponent();
        }
    }
}
