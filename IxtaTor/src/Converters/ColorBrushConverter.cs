/*
 * Turns an integer index from a multi-binding into a Brush chosen from a comma-separated list in
 * the converter parameter. If the first value is already a Brush, it is passed through. The
 * parameter either names resources after a "StaticResource:" prefix, which are looked up through
 * the running application, or lists colour strings that BrushConverter parses. Any other first
 * value gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 将int 进行分类 转为不同的颜色
    /// </summary>
    public class ColorBrushConverter : IMultiValueConverter
    {
        /// <summary>
        /// Prefix that marks the parameter as a list of resource keys. It is detected whatever its
        /// casing, but Replace removes it only in this exact casing.
        /// </summary>
        public const string StaticResourceMark = "StaticResource:";
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Brush rep = values[0] as Brush;
            string para = parameter as string;

            if (rep != null)
            {
                // 转到下一步
            }
            else if (values.Length !=0 )
            {
                if (values[0] is int)
                {
                    int type = (int)values[0];

                    // Example: parameter "StaticResource:A,B" with value 1 strips the prefix,
                    // splits into A and B, and looks up the resource keyed B.
                    if (para.ToLower().Contains(StaticResourceMark.ToLower()))
                    {
                        para = para.Replace(StaticResourceMark, "");
                        var items = para.Split(',');
                        rep = (Brush)System.Windows.Application.Current.FindResource(items[type]);
                    }
                    else
                    {
                        // Every entry is parsed into a brush before the index is applied. So
                        // "Red,Green" with value 1 returns the Green brush.
                        var items = para.Split(',');
                        var brushes = new List<Brush>();
                        BrushConverter codeToHtmlColor = new BrushConverter(); //color code convert
                        foreach (var item in items)
                        {
                            brushes.Add((Brush)codeToHtmlColor.ConvertFromString(item));
                        }
                        rep = brushes[type];
                    }
                }
            }
            return rep;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
