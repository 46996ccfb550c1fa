/*
 * Shows an element when the first bound value's text equals the converter parameter, and collapses
 * it otherwise. ConvertBack parses a checked state into the parameter's member of the first target
 * type. An unchecked state yields GovernmentLevel.CentralGovernment.
 */
using System;
using System.Windows.Data;
using Quadalor_Common.Definitions;
using Quadalor_Common.Util;

namespace IxtaTor.Converters
{
    //枚举与visibility转换 需要使用用UI界面来控制元素的展开与折叠
    public class EnumToVisbilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var rep = System.Windows.Visibility.Collapsed;

            object enumItem = values[0];

            // Matching is by string form. An enum value matches the parameter that names it, and
            // an int 2 matches "2".
            if (enumItem.ToString() == parameter.ToString())
            {
                rep = System.Windows.Visibility.Visible;
            }
            return rep;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Default result, returned unchanged when the state is unchecked.
            object[] rep = { GovernmentLevel.CentralGovernment };
            bool isChecked = (bool)value;
            if (isChecked == true)
            {
                Type enumType = targetTypes[0];                   //取出第一个
                Object enumValue = Enum.Parse(enumType, parameter.ToString());
                rep[0] = enumValue;
            }
            return rep;
        }
    }
}
