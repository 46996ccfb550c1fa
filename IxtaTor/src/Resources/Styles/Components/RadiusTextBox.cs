using System.Windows.Controls;

namespace IxtaTor.Resources.Styles.Components
{
    /// <summary>
    /// 圆角文本框: the XAML of both parts names it; it adds nothing to TextBox.
    /// </summary>
    public class RadiusTextBox : TextBox
    {
    }
}
