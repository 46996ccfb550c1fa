/*
 * WPF page whose code-behind only calls InitializeComponent to load its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxtaTor.Resources.Sample
{
    /// <summary>
    /// SvgSamples.xaml 的交互逻辑
    /// </summary>
    public partial class SvgSamples : Page
    {
        public SvgSamples()
        {
            InitializeComponent();
        }
    }
}
