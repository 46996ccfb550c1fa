/*
 * Converts to Visibility in two ways within one class. The single-value form shows text whose
 * length fits a bound given as "min|max". The multi-value form shows an element unless the bound
 * item's id converts to 1, with a boolean input that can force it visible. Both return only
 * Visible or Collapsed.
 */
using System;
using System.Windows.Data;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Util;

namespace IxtaTor.Converters
{
    public class DeleteDisplayConverter : IMultiValueConverter
    {
        /// <summary>
        /// 控制隐藏内容的可见性，隐藏显示的结果不会隐藏
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var rep = false;
            if (value != null)
            {
                String text = value.ToString();
                // Without a parameter both bounds stay 0, so any non-empty text is shown.
                int[] parameters = new int[2];
                if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()))
                {
                    string parameterText = parameter.ToString(); //解析塞进 [6,6]
                    var bounds = parameterText.Split('|');
                    // Only the first two "|"-separated numbers are read. A parameter with fewer
                    // parts, or one that is not a number, makes this throw.
                    for(int i = 0; i <2; i++)
                        parameters[i] = int.Parse(bounds[i]);
                }
                int length = (string.IsNullOrEmpty(text)) ? 0 : text.Length;
                // Equal bounds act as a minimum: "6|6" shows text longer than 6 characters.
                // Different bounds form an inclusive range: "2|6" shows lengths 2 through 6.
                if (parameters[0] == parameters[1])
                {
                    rep = length > parameters[0];
                } else
                {
                    rep = (length >= parameters[0] && length <= parameters[1]);
                }
            }
            return rep? System.Windows.Visibility.Visible :  System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 被选中的要素是不能删除的 设置不可见
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string value = values[0] != null && !string.IsNullOrEmpty(values[0].ToString()) ? values[0].ToString() : "";
            // values[1] must be a CommProDto and values[2] a bool, or these casts throw.
            var pro = (CommProDto)values[1]; //取里面的id ==1 的成员
            var forceVisible = (bool)values[2];       //一个开关量 控制可见性

            // The non-short-circuit | evaluates both sides. The element collapses only when the id
            // converts to 1 through EnumToInt and forceVisible is false.
            return (pro.id.EnumToInt() != 1 | forceVisible) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
