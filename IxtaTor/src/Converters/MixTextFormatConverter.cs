/*
 * Maps a boolean-like value to one of two texts given in the converter parameter as
 * "trueText,falseText", and does the same for single and multi bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 数据格式化转换
    /// </summary>
    public class MixTextFormatConverter : IMultiValueConverter
    {
        #region IValueConverter Members
        /// <summary>
        /// Not a member of IMultiValueConverter; it takes a single value and is reached only by a
        /// direct call.
        /// </summary>
        public object Convert(object value, Type targetType,
        object parameter, CultureInfo culture)
        {
            // The value's text is parsed with bool.TryParse, so "True" or "false" in any letter
            // case qualifies; with parameter "Yes,No", true gives "Yes". A parameter without
            // exactly one comma, or a value that does not parse, returns the value unchanged.
            var types = parameter.ToString().Split(new char[] { ',' });
            if (types.Length == 2)
            {
                bool resultBool;
                if (bool.TryParse(value.ToString(), out resultBool))
                {
                    string trueText = types[0];
                    string falseText = types[1];
                    return resultBool ? trueText : falseText;
                }
            }

            return value;
        }
        public object Convert(object[] values, Type targetType,
        object parameter, CultureInfo culture)
        {
            // Only the first bound value is read, and the rest of the multi binding is ignored.
            var types = parameter.ToString().Split(new char[] { ',' });
            if (types.Length == 2)
            {
                bool resultBool;
                if (bool.TryParse(values[0].ToString(), out resultBool))
                {
                    string trueText = types[0];
                    string falseText = types[1];
                    return resultBool ? trueText : falseText;
                }
            }

            return values[0];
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
