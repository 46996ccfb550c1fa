/*
 * Maps the first bound value to one of the "|"-separated texts in the converter parameter. An int
 * picks the entry at its index. A bool picks the first entry for true and the second for false. An
 * enum picks by the position of its name in EnumToStringList's list, falling back to the name. A
 * parameter without "|", a null value, or any other type gives an empty string.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Quadalor_Common.Util;

namespace IxtaTor.Converters
{
    /// <summary>
    /// 多输入一个输出 根据condition（0）(字符串 bool int) 和 Condition（1）  用竖线进行分割 参数输入的Converter F|“ ” 输入的值是false 只显示空格 传入类型标识了之后 自动转换tostring 再匹配
    /// 没有参数返回空串
    /// 竖线为0的情况根据枚举列表的内容来判定
    /// </summary>
    public class StringConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string rep = string.Empty;
            string value = values[0] != null && !string.IsNullOrEmpty(values[0].ToString()) ? values[0].ToString() : "";

            //根据parameter进行相似项处理
            string[] parameters = new string[] {};            //置空
            // A parameter without "|" leaves the list empty, which makes the result empty for
            // every value.
            var parameterText = parameter != null ? parameter.ToString() : null;
            bool istreansferNegation = false;
            if (parameterText != null && !string.IsNullOrEmpty(parameterText.ToString()) && parameterText.Contains("|"))
            {
                parameters = parameterText.Split('|');              //设置值
            }

            // The value is also skipped when its text equals that of
            // DependencyProperty.UnsetValue, the marker of an unresolved binding.
            if (value != null && value != System.Windows.DependencyProperty.UnsetValue.ToString() && parameters.Length != 0)
            {
                if (values[0] is int)
                {
                    int index;
                    if (int.TryParse(values[0].ToString(), out index))           //values[0]等于数字的时候 读取parameter保存的列表的 竖线按照顺序进行匹配
                    {
                        // Example: value 2 with "A|B|C" gives "C". A negative or too-large index
                        // leaves the result empty.
                        if (index >= 0 && parameters.Length > index)
                        {
                            rep = parameters[index];
                        }
                    }
                }
                else if (values[0] is bool)
                {
                    bool boolValue;
                    if (bool.TryParse(values[0].ToString(), out boolValue))
                    {
                        if (parameters.Length >= 2)
                        {
                            // Example: "Yes|No" gives "Yes" for true and "No" for false.
                            rep = boolValue ? parameters[0] : parameters[1];
                        }
                    }
                }
                else if (values[0] is System.Enum)
                {
                    Type type = values[0].GetType(); //找type
                    System.Enum enumValue = (Enum)values[0];
                    // The position comes from EnumToStringList's order, so the parameter entries
                    // must follow that order. A missing or out-of-range position falls back to the
                    // value's name.
                    var names = enumValue.EnumToStringList();                            //先取出枚举的string列表的字符串
                    var index = names.IndexOf(enumValue.ToString());                     //寻找该值的位置
                    if (index >= 0 && parameters.Length > index)
                    {
                        rep = parameters[index];                                    //取index值放入值中
                    }
                    else
                        rep = enumValue.ToString();                                     //否则直接输出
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
