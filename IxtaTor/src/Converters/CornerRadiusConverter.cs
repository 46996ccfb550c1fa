/*
 * Builds a Thickness whose chosen sides take a length derived from a control's size. A parameter
 * of "|"-separated key:value pairs steers it. "from" picks the control's ActualHeight or Width,
 * "equation" reworks that length through a formula in x that DataTable.Compute evaluates, and
 * "corner" is a bit mask of the sides that receive it. Sides not selected stay at zero, and so
 * does every side when the first value is not a Control.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quadalor_Common.Definitions;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 设置率为按钮高度一半
    /// </summary>
    public class CornerRadiusConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var thickness = new Thickness(0, 0, 0, 0);
            var control = values[0] as Control;
            var para = parameter.ToString();
            double length = 0;
            int corners = 0;

            if (control != null && control != System.Windows.DependencyProperty.UnsetValue)
            {
                // Example: "from:height|equation:x/2|corner:15" gives the keys from, equation and
                // corner.
                var paras = toKeyValuePairs(para);
                if (paras.Keys.Contains("from"))
                {
                    var from = paras.First(x => x.Key == "from");
                    if (from.Value == "height")
                    {
                        // Height reads the laid-out ActualHeight, while width reads the Width
                        // property. With no from key, length stays 0.
                        length = control.ActualHeight;
                    }
                    else if(from.Value == "width")
                    {
                        length = control.Width;
                    }
                }

                if (paras.Keys.Contains("equation"))
                {
                    var equation = paras.First(x => x.Key == "equation");
                    var formula = equation.Value; 
                    // The formula may hold only digits, x, spaces, parentheses and + - * /, and it
                    // must contain x. Otherwise the converter returns false instead of a
                    // Thickness.
                    if (!IsValidArithmeticExpression(formula) || !formula.ToLower().Contains("x".ToLower()))
                    {
                        return false;
                    }
                    // Example: height 30 with "x/2" computes "30/2" = 15. The value is written with
                    // the invariant decimal point, which the DataTable expression reads.
                    formula = formula.Replace("x", length.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    DataTable dt = new DataTable();
                    // Compute's result is read back through its string form. If that text does not
                    // parse, TryParse sets length to 0.
                    double.TryParse(dt.Compute(formula, "").ToString(),out length);
                }
                if (paras.Keys.Contains("corner"))
                {
                    // corner is a bit mask: 1 is left, 2 top, 4 right, 8 bottom. For example, 5
                    // sets Left and Right, and 15 sets all four sides to length.
                    corners = int.Parse(paras.First(x => x.Key == "corner").Value);
                    if ((corners & 1) > 0)
                    {
                        thickness.Left =  length ;
                    }
                    if ((corners & 2) > 0)
                        thickness.Top = length ;
                    if ((corners & 4) > 0)
                        thickness.Right = length;
                    if ((corners & 8) > 0)
                        thickness.Bottom = length;

                }

            }

            return thickness;

        }

        /// <summary>
        /// Matches only strings made wholly of digits, whitespace, x, parentheses and the four
        /// operators. An empty string fails, since + needs at least one character.
        /// </summary>
        static bool IsValidArithmeticExpression(string str)
        {
            string pattern = @"^[-+*/() x\d\s]+$";
            return Regex.IsMatch(str, pattern);
        }

        /// <summary>
        /// Each "|" item becomes one entry. An item without a colon maps to an empty value, and
        /// text after a second colon is dropped. A repeated key makes Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, string> toKeyValuePairs(string para)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            var paras = para.Split('|');
            for (int i = 0; i < paras.Length; i++)
            {
                var item = paras[i];
                if (item.Contains(':'))
                {
                    var pair = item.Split(':');
                    dic.Add(pair[0], pair[1]);
                } else
                {
                    dic.Add(item, "");
                }
            }
            return dic;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
