/*
 * Shows or hides an element by comparing an integer from the first bound value with a range
 * written in the converter parameter as "min|max". The word "nagation" may be added to the
 * parameter to invert the outcome.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 长度数值转换为显示/隐藏
    /// </summary>
    public class ListLengthToVisibilityConverter : IMultiValueConverter
    {
        #region IValueConverter Members


        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // An unset binding is treated as no value, and no value counts as zero further down.
            string str = values[0].ToString() == "{DependencyProperty.UnsetValue}" ? null : values[0].ToString();
            // 范围参数
            int[] rangeData = new int[2];
            // 当前判断操作设置为：true时符合区间要求，显示；false时符合区间要求时，隐藏
            string paramStr = parameter?.ToString().ToLower() ?? string.Empty;
            bool isInvisible = false;

            // 检测是否包含反选符号  
            if (paramStr.Contains("nagation"))
            {
                // Removing the word leaves only the numbers: "nagation|0" becomes "|0", which the
                // split below reads as a single 0.
                paramStr = paramStr.Replace("nagation", "");
                isInvisible = true;
            }

            // 解析规则数据
            if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()))
            {
                string[] rangePars = paramStr.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < rangePars.Length; i++)
                {
                    // Each part must be an integer for Int32.Parse. A single part leaves the
                    // second slot at 0.
                    rangeData[i] = Int32.Parse(rangePars[i]);
                }
            }

            // 获取长度数值
            int subLength = string.IsNullOrEmpty(str) ? 0 : Int32.Parse(str);

            bool isVisible = false;
            // 范围只有一个数据时，转换为显示/隐藏
            if (rangeData[0] == rangeData[1] || rangeData[1] < rangeData[0])
            {
                // A single number, or a second number below the first, means strictly greater:
                // with parameter "0", a count of 0 is collapsed and a count of 1 is visible.
                isVisible = subLength > rangeData[0];
            }
            else
            {
                // Both ends are inclusive: for "1|3", the counts 1, 2 and 3 are visible.
                isVisible = subLength >= rangeData[0] && subLength <= rangeData[1];
            }

            if (isInvisible) isVisible = !isVisible;
            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public Object ConvertBack(Object value, Type targetType,
        Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
