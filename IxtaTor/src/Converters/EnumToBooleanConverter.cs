/*
 * Ties an enum value to a checked state. Convert reports whether the enum's name equals the
 * parameter, or whether it equals a second bound value parsed as the same enum type. ConvertBack
 * writes the parameter's enum value back only when checked.
 */
using System;
using System.Windows.Data;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 枚举列表与bool绑定
    /// </summary>
    public class EnumToBooleanConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool rep = false;

            object enumItem = values[0];

            // The comparison is on text, so a parameter equal to the value's name counts as a
            // match.
            if (parameter != null && enumItem.ToString() == parameter.ToString())
            {
                rep = true;
            }
            else if (values.Length > 1 && Enum.Parse(values[0].GetType(), values[1].ToString()).Equals( values[0])) // 直接匹配
            {
                rep = true;
            }

            return rep;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unchecked boxes leave the source as it is; only a checked one writes its value.
            object[] rep = { Binding.DoNothing };
            bool isChecked = (bool)value;

            if (isChecked == true)
            {
                Type enumType = targetTypes[0];                   //取出第一个
                // The parameter must name a member of the first target type.
                Object enumValue = Enum.Parse(enumType, parameter.ToString());
                rep[0] = enumValue;
            }
            return rep;
        }
    }
}
