/*
 * Provides extension helpers that turn enums into integers, integer strings and name lists, step
 * to the next enum value, and capitalise a string's first letter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// 枚举与字符串的转换
    /// </summary>
    public static class Converter
    {
        public static int EnumToInt(this Enum value)
        {
            // Convert.ToInt32 takes the underlying value, and an enum whose value lies outside the
            // int range throws an OverflowException.
            return Convert.ToInt32(value);
        }

        public static string EnumToIntString(this Enum value)
        {
            return EnumToInt(value).ToString();
        }

        public static string UpperCaseFirst(string value)
        {
            // Null or empty input comes back unchanged, and "abc" gives "Abc".
            return string.IsNullOrEmpty(value) ? value : char.ToUpper(value[0]) + value.Substring(1);
        }

        /// <summary>
        /// 枚举的下一个值，末尾回到第一个
        /// </summary>
        public static Enum Next(this Enum value)
        {
            var values = Enum.GetValues(value.GetType()).Cast<Enum>().ToList();
            // For values A, B and C, C is at index 2, so (2+1)%3 = 0 gives A.
            return values[(values.IndexOf(value) + 1) % values.Count];
        }

        public static List<string> EnumToStringList(this Enum value)
        {
            // Only the value's type is used, so every name of the enum is returned.
            return Enum.GetNames(value.GetType()).ToList();
        }
    }
}
