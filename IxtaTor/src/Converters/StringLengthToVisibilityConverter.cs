/*
 * Shows or hides an element by the length of a bound string, compared with a "min|max" range in
 * the converter parameter. The multi-value form also accepts a "|negation" suffix that inverts the
 * result. With a third bound CommProDto, that suffix can force the element hidden for one document
 * type before any length check.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Util;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 字符串长度数据转换
    /// </summary>
    public class StringLengthToVisibilityConverter : IMultiValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isVisible = false;
            // A null value stays collapsed whatever the range.
            if (value != null)
            {
                var source = value.ToString();
                // 范围参数
                int[] rangeData = new int[2];

                // 解析规则数据
                if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()))
                {
                    string parameterStr = parameter.ToString();
                    // Exactly two parts are parsed, so the parameter needs at least two parts and
                    // both must be integers.
                    var rangePars = parameterStr.Split(new char[] { '|' });
                    for (int i = 0; i < 2; i++)
                    {
                        rangeData[i] = Int32.Parse(rangePars[i]);
                    }
                }

                // 获取字符串长度
                int subLength = string.IsNullOrEmpty(source) ? 0 : source.Length;

                // 范围只有一个数据时，转换为显示/隐藏
                if (rangeData[0] == rangeData[1])
                {
                    // Equal ends mean strictly longer than that number, so "0|0" shows any
                    // non-empty text. Otherwise both ends are inclusive, so "1|5" shows lengths 1
                    // to 5.
                    isVisible = subLength > rangeData[0];
                }
                else
                {
                    isVisible = subLength >= rangeData[0] && subLength <= rangeData[1];
                }
            }

            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            bool isVisible = false;
            // Null and empty both become "", so the check below always passes and an empty value
            // is measured as length 0.
            string value = values[0] != null && !string.IsNullOrEmpty(values[0].ToString()) ? values[0].ToString() : "";
            if (value != null)
            {
                // 范围参数
                int[] rangeData = new int[2];
                // Lower-casing lets the suffix match in any letter case.
                string paramStr = parameter?.ToString().ToLower() ?? string.Empty;
                bool isInvisible = false;

                // 检测是否包含反选符号  
                if (paramStr.Contains("|negation"))
                {   // 如果有设置取消显示
                    isInvisible = true;
                    // Stripping the suffix leaves the range: "0|0|negation" becomes "0|0", which
                    // with inversion shows only empty text.
                    paramStr = paramStr.Replace("|negation", "");
                    // Only when a third value is bound is it read as a CommProDto. For RedTemple
                    // documents, negated controls are always hidden, before any range check.
                    if (values.Length == 3)
                    {
                        CommProDto dto = values[2] as CommProDto;
                        if (dto != null && Quadalor_Common.Util.Converter.EnumToInt(dto.id) == (int)DocType.RedTemple)
                        {   // 如果当前是红头文件，不能显示任何反选符号限制的控件
                            return Visibility.Collapsed;
                        }
                    }
                }

                // 解析规则数据
                if (paramStr != null && !string.IsNullOrEmpty(paramStr.ToString()))
                {
                    // As in the single-value form, two integer parts are required.
                    string[] rangePars = paramStr.Split(new char[] { '|' });
                    for (int i = 0; i < 2; i++)
                    {
                        rangeData[i] = Int32.Parse(rangePars[i]);
                    }
                }

                // 获取字符串长度
                int subLength = string.IsNullOrEmpty(value) ? 0 : value.Length;

                // 范围只有一个数据时，转换为显示/隐藏
                if (rangeData[0] == rangeData[1])
                {
                    isVisible = subLength > rangeData[0];
                }
                else
                {
                    isVisible = subLength >= rangeData[0] && subLength <= rangeData[1];
                }
                if (isInvisible)
                {
                    // Inversion comes after the range test, so it applies to both the strict and
                    // the inclusive case.
                    isVisible = !isVisible;
                }
            }

            return isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        ///    No need to implement converting back on a one-way binding 
        /// </summary>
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
