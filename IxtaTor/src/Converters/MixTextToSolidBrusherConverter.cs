/*
 * Picks a brush from three colors in the converter parameter, written as
 * "trueColor,falseColor,otherColor", by parsing the bound value as a bool. The single-value and
 * multi-value forms behave the same way, except that the multi-value form reads only the first
 * value. Each call builds its brushes anew with a BrushConverter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 字符串转换颜色格式转换
    /// </summary>
    public class MixTextToSolidBrusherConverter : IMultiValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            // BrushConverter accepts the usual WPF color text, such as named colors or "#AARRGGBB"
            // hex, and throws on text it cannot parse.
            BrushConverter solidBrus = new BrushConverter();
            if (parameter != null)
            {
                var converterparameters = parameter.ToString().Split(new char[] { ',' });
                if (converterparameters.Length == 3)
                {
                    bool resultBool;
                    // Example with "Green,Red,Gray": "True" gives Green, "False" gives Red, and
                    // "abc" falls to the third color, Gray.
                    if (bool.TryParse(value.ToString(), out resultBool))
                    {
                        Brush trueColor = (Brush)solidBrus.ConvertFromString(converterparameters[0]);
                        Brush falseColor = (Brush)solidBrus.ConvertFromString(converterparameters[1]);
                        return resultBool ? trueColor : falseColor;
                    }

                    return (Brush)solidBrus.ConvertFromString(converterparameters[2]);
                }
            }
            // With no parameter, or a parameter that does not split into exactly three parts, a
            // fixed default brush is returned.
            return (Brush)solidBrus.ConvertFromString("#D9000000");
        }

        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {
            BrushConverter solidBrus = new BrushConverter();
            if (parameter != null)
            {
                var converterparameters = parameter.ToString().Split(new char[] { ',' });
                if (converterparameters.Length == 3)
                {
                    bool resultBool;
                    // Only values[0] decides the color.
                    if (bool.TryParse(values[0].ToString(), out resultBool))
                    {
                        Brush trueColor = (Brush)solidBrus.ConvertFromString(converterparameters[0]);
                        Brush falseColor = (Brush)solidBrus.ConvertFromString(converterparameters[1]);
                        return resultBool ? trueColor : falseColor;
                    }

                    return (Brush)solidBrus.ConvertFromString(converterparameters[2]);
                }
            }
            return (Brush)solidBrus.ConvertFromString("#D9000000");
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
