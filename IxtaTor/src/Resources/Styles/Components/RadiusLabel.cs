using System.Windows.Controls;

namespace IxtaTor.Resources.Styles.Components
{
    /// <summary>
    /// 圆角标签: the XAML of both parts names it; it adds nothing to Label.
    /// </summary>
    public class RadiusLabel : Label
    {
    }
}
