/*
 * Strips every whitespace character from the text of a bound value.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 去除不可见字符
    /// </summary>
    public class RemoveInvisibleConverter : IMultiValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            string source = value.ToString();
            // \s* matches spaces, tabs and line breaks, so "a b\n c" becomes "abc"; its empty
            // matches between characters are replaced with nothing and leave the text as it is. A
            // new Regex is built on each call.
            Regex regex = new Regex(@"\s*");
            return regex.Replace(source, "");
        }

        public object Convert(object[] values, Type targetType,
                              object parameter, CultureInfo culture)
        {
            // Only the first bound value is cleaned.
            string source = values[0].ToString();
            Regex regex = new Regex(@"\s*");
            return regex.Replace(source, "");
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
