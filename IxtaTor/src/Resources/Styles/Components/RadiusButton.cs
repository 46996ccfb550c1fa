using System.Windows.Controls;

namespace IxtaTor.Resources.Styles.Components
{
    /// <summary>
    /// 圆角按钮: the XAML of both parts names it; it adds nothing to Button.
    /// </summary>
    public class RadiusButton : Button
    {
    }
}
