using System.Windows.Controls;

namespace IxtaTor.Resources.Styles.Components
{
    /// <summary>
    /// 圆角下拉框: the XAML of both parts names it; it adds nothing to ComboBox.
    /// </summary>
    public class RadiusComboBox : ComboBox
    {
    }
}
