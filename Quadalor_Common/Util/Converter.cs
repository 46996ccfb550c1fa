using System;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// 枚举与字符串的转换
    /// </summary>
    public static class Converter
    {
        public static int EnumToInt(this Enum value)
        {
            return Convert.ToInt32(value);
        }

        public static string EnumToIntString(this Enum value)
        {
            return EnumToInt(value).ToString();
        }

        public static string UpperCaseFirst(string value)
        {
            return string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0]) + value.Substring(1);
        }
    }
}
