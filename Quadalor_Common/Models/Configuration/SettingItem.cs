/*
 * Keeps each setting as text and converts it only when read: to a bool, an enum or a color.
 */
using System;
using System.Drawing;

namespace Quadalor_Common.Models.Configuration
{
    /// <summary>
    /// 设置项：值以字符串保存，按需读成布尔或枚举
    /// </summary>
    public class SettingItem
    {
        public string Values { get; set; } = "";

        public bool GetValue()
        {
            // True only for text that bool.TryParse accepts as true, in any letter case; empty,
            // null or other text gives false.
            return bool.TryParse(Values, out var value) && value;
        }

        /// <summary>
        /// 枚举值；未保存的值（如首次登录前、登出后的 LoginType）读作 default
        /// </summary>
        public T GetValues<T>() where T : struct
        {
            // Letter case is ignored, and non-empty text that names no member of T makes
            // Enum.Parse throw.
            return string.IsNullOrEmpty(Values) ? default : (T)Enum.Parse(typeof(T), Values, true);
        }
    }

    /// <summary>
    /// 错误等级的颜色设置：未选颜色时用默认的下划线标记
    /// </summary>
    public class ColorSettingItem : SettingItem
    {
        public bool Enabled { get; set; } = true;

        public Color GetSelectColor(string defaultColor = "")
        {
            var color = IsDefault() ? defaultColor : Values;
            return string.IsNullOrEmpty(color) ? Color.Empty : ColorTranslator.FromHtml(color);
        }

        public bool IsDefault()
        {
            return string.IsNullOrEmpty(Values);
        }
    }
}
