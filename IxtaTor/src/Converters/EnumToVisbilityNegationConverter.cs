/*
 * Collapses an element only when the first bound value's text equals the converter parameter, and
 * shows it in every other case. ConvertBack parses a checked state into the parameter's member of
 * the first target type. An unchecked state yields GovernmentLevel.CentralGovernment.
 */
using System;
using System.Windows.Data;
using Quadalor_Common.Definitions;
using Quadalor_Common.Util;

namespace IxtaTor.Converters
{
    //枚举与visibility逆反
    public class EnumToVisbilityNegationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var rep = System.Windows.Visibility.Collapsed;

            object enumItem = values[0];

            // This is the inverse of the plain converter's test: an exact text match is the only
            // case that collapses.
            if (enumItem.ToString() != parameter.ToString())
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
