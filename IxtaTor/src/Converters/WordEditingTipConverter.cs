/*
 * Supplies a placeholder hint for WPF bindings. When the bound value is null or its string form is
 * empty, the fixed Chinese hint text is returned instead; otherwise the value passes through
 * unchanged. Converting back is not supported in either direction.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace IxtaTor.Converters
{
    public class WordEditingTipConverter : IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
          if(value ==null || string.IsNullOrEmpty(value.ToString()))
                return "请输入2-10个字，不含特殊字符";
          else
                return value;
        
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only values[0] is checked and returned, so any further bindings in the MultiBinding
            // have no effect on the result.
            if (values[0] == null || string.IsNullOrEmpty(values[0].ToString()))
                return "请输入2-10个字，不含特殊字符";
            else
                return values[0];
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
