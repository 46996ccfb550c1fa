using System.Windows.Controls;

namespace IxtaTor.Resources.Styles.Components
{
    /// <summary>
    /// 圆角复选框: the XAML of both parts names it; it adds nothing to CheckBox.
    /// </summary>
    public class RadiusCheckBox : CheckBox
    {
    }
}
