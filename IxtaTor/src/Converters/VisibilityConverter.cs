/*
 * Decides Visible or Collapsed from the first bound value and a text parameter, branching on the
 * value's type. An int is tested against a "min|max" range, or, without "|", for being positive. A
 * bool is combined with a bool or number in the parameter. An enum must equal the parameter parsed
 * as its type. A "|negation" suffix inverts the result, and values of other types start from false
 * before that inversion.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Quadalor_Common.Definitions;
using Quadalor_Common.Util;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 将int bool enum 进行分类 设置可见性 | 隐藏  
    /// 使用traget类型为依据 的不同分else className
    /// 清晰度高 适合使用 非同类型多输入 并且返回类型一致为visibility
    /// 当设置参数 negation 的时候 结果取反
    /// </summary>
    public class VisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var rep = false;
            string value = values[0] != null && !string.IsNullOrEmpty(values[0].ToString()) ? values[0].ToString() : "";
            int[] parameters = new int[] { 0, 0 };
            string parameterText = parameter != null ? parameter.ToString() : string.Empty;
            var negation = false;


            // A value whose text matches DependencyProperty.UnsetValue's skips every test,
            // including negation, so it always collapses.
            if (value != null && value != System.Windows.DependencyProperty.UnsetValue.ToString())
            {
                

                // The suffix is stripped first so that the rest parses as a range, a flag or an
                // enum name. For example, "1|5|negation" becomes "1|5" and its result is inverted.
                if(parameterText.Contains("|negation"))
                {
                    negation = true;
                    parameterText = parameterText.Replace("|negation", "");
                }

                if (values[0] is int)           //第一个值匹配了element
                {
                    //当有使用竖线分割的时候 是int类型 否则 0+非0 正值 true ,0 & 负值 false非0
                    if (parameterText.Contains("|"))
                    {
                        //进入范围准化阶段
                        if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()))
                        {
                            // Only the first two numbers are read. Any further parts are ignored,
                            // and a part that is not a number makes int.Parse throw.
                            var paras = parameterText.Split('|');
                            for (int i = 0; i < 2; i++)
                                parameters[i] = int.Parse(paras[i]);
                        }

                        //进行step2 true false判定
                        int length;
                        int.TryParse(value, out length);
                        // Equal bounds act as a lower limit: "3|3" shows 4 and up. Otherwise both
                        // ends count: "1|5" shows 1 through 5.
                        if (parameters[0] == parameters[1])
                        {
                            rep = length > parameters[0];
                        }
                        else
                        {
                            rep = (length >= parameters[0] && length <= parameters[1]);
                        }
                    }
                    else
                    {
                        int number;
                        if (int.TryParse(values[0].ToString(), out number))
                        {
                            // Without a range only positive numbers show, so 0 and negatives
                            // collapse.
                            rep = (number > 0);
                        }
                    }
                }
                else if (values[0] is bool)
                {
                    //判定parameter = null 只有一个输入
                    //判定是否解析 量为1的输入
                    if (Boolean.TryParse(values[0].ToString(), out rep))
                    {
                        // A parameter can only narrow a true value. "False", or a number of 0 or
                        // less, hides it. Text that is neither bool nor int leaves it as it is.
                        if(parameter != null)
                        {
                            bool param;
                            if (Boolean.TryParse(parameter.ToString(),out param))
                            {
                                rep &= param;
                            }
                            else
                            {
                                int paramNumber;
                                if (int.TryParse(parameter.ToString(), out paramNumber))
                                {
                                    rep = rep && paramNumber > 0;
                                }
                            }
                        }

                    }
                }
                else if (values[0] is System.Enum)
                {
                    Console.WriteLine(11);
                    Type type = values[0].GetType();
                    // After the suffix is removed, the parameter must name a member of the value's
                    // own enum type, or Enum.Parse throws.
                    var parsedParameter = Enum.Parse(type, parameterText.ToString());       //parameter强转为type类型
                    if (values[0].Equals(parsedParameter))
                    {
                        rep = true;
                    }
                }
                if (negation)
                {
                    rep = !rep;
                }
            }
            return rep ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
