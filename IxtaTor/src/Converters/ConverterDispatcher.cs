/*
 * Forwards WPF single-value and multi-value conversions, in both directions, to another converter
 * chosen at run time from the text of the binding's ConverterParameter. Each of the four methods
 * repeats the same steps. It splits the parameter into a class name and the remaining text, passes
 * the name through Converter.UpperCaseFirst and looks up IxtaTor.Converters.<name> by reflection.
 * It then creates a fresh instance and calls the matching method on it, with the remaining text as
 * that converter's parameter. No state is kept between calls; any exception is logged through
 * Serilog and the caller receives null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Quadalor_Common.Util;

namespace IxtaTor.Converters
{
    /// <summary>
    /// Routes a binding to the converter class named in ConverterParameter, e.g.
    /// "errorLevelToBackground,LeftBorder" resolves IxtaTor.Converters.ErrorLevelToBackground and
    /// passes "LeftBorder" on. Any failure is logged and the binding gets null.
    /// </summary>
    public class ConverterDispatcher : IMultiValueConverter, IValueConverter
    {
        /// <summary>
        /// Multi-value variant: the target must implement IMultiValueConverter, and the remaining
        /// text is carried in the separate local ConvertParameter rather than by overwriting
        /// parameter.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays null unless the delegated call completes, so every failure path below hands
            // null back to the binding.
            object result = null;
            string ConvertName = String.Empty;
            string ConvertParameter = String.Empty;
            try
            {
                var parameterArray = new string[] { };

                // A null parameter makes ToString throw here; the catch logs it and null is
                // returned. Example: "a,b,c" splits into three parts, giving the name from "a" and
                // the downstream parameter "b,c".
                if (parameter.ToString().Contains(","))
                {
                    //第一个为转换类型
                    parameterArray = parameter.ToString().Split(',');

                    if (parameterArray.Length > 1)
                    {
                        ConvertName = Converter.UpperCaseFirst(parameterArray[0].ToString());
                        // Skip(1) drops the name and Join puts back any later commas, so a
                        // downstream parameter such as "x,y" arrives intact.
                        ConvertParameter = String.Join(",", parameterArray.Skip(1).ToArray());
                    }
                }
                else
                {
                    // Without a comma the whole parameter is the class name and the target
                    // receives an empty string, not null.
                    ConvertName = parameter.ToString();
                    ConvertParameter = String.Empty;
                }

                ConvertName = Converter.UpperCaseFirst(ConvertName);

                // Type.GetType with a name that is not assembly-qualified searches only the
                // calling assembly and the core library, so the target class must sit in this
                // assembly under exactly this namespace; a miss is turned into an exception so
                // that it reaches the log.
                var type = Type.GetType((String.Format("IxtaTor.Converters.{0}", ConvertName)))
                           ?? throw new NullReferenceException(String.Format("{0} is null!", ConvertName));

                // CreateInstance needs a public parameterless constructor, and a new converter is
                // built on every conversion; a class that does not implement IMultiValueConverter
                // fails the cast with InvalidCastException, which is caught below.
                var converter = (IMultiValueConverter)type.Assembly.CreateInstance(type.FullName)
                                ?? throw new NullReferenceException(String.Format("{0} is null!", ConvertName));

                result = converter.Convert(values, targetType, ConvertParameter, culture);
            }
            catch (Exception e)
            {
                // Exceptions stop here after logging, so a bad parameter shows up only in the log
                // and as a null binding value.
                Serilog.Log.Error(e, e.Message);
            }

            return result;
        }

        /// <summary>
        /// Single-value variant: parameter itself is overwritten with the remaining text before
        /// being handed on, and the target must implement IValueConverter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object result = null;
            string ConvertName = String.Empty;

            try
            {
                var parameterArray = new string[] { };

                if (parameter.ToString().Contains(","))
                {
                    //第一个为转换类型
                    parameterArray = parameter.ToString().Split(',');

                    if (parameterArray.Length > 1)
                    {
                        ConvertName = Converter.UpperCaseFirst(parameterArray[0].ToString());
                        parameter = String.Join(",", parameterArray.Skip(1).ToArray());
                    }
                }
                else
                {
                    ConvertName = parameter.ToString();
                    parameter = String.Empty;
                }

                //首字母大写
                ConvertName = Converter.UpperCaseFirst(ConvertName);

                var type = Type.GetType((String.Format("IxtaTor.Converters.{0}", ConvertName)))
                           ?? throw new NullReferenceException(String.Format("{0} is null!", ConvertName));

                // The IValueConverter cast means a class that implements only IMultiValueConverter
                // fails here when used from a single binding.
                var converter = (IValueConverter)type.Assembly.CreateInstance(type.FullName)
                                ?? throw new NullReferenceException(String.Format("{0} is null!", ConvertName));

                result = converter.Convert(value, targetType, parameter, culture);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }

            return result;
        }

        /// <summary>
        /// Resolves the target the same way and requires IMultiValueConverter; on failure the
        /// binding receives a null array, not an empty one.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            object[] result = null;
            string ConvertName = String.Empty;

            try
            {
                var parameterArray = new string[] { };

                if (parameter.ToString().Contains(","))
                {
                    //第一个为转换类型
                    parameterArray = parameter.ToString().Split(',');

                    if (parameterArray.Length > 1)
                    {
                        ConvertName = Converter.UpperCaseFirst(parameterArray[0].ToString());
                        parameter = String.Join(",", parameterArray.Skip(1).ToArray());
                    }
                }
                else
                {
                    ConvertName = parameter.ToString();
                    parameter = String.Empty;
                }

                //首字母大写
                ConvertName = Converter.UpperCaseFirst(ConvertName);

                var type = Type.GetType((String.Format("IxtaTor.Converters.{0}", ConvertName)))
                           ?? throw new NullReferenceException(String.Format("{0} is null!", ConvertName));

                var converter = (IMultiValueConverter)type.Assembly.CreateInstance(type.FullName)
                                ?? throw new NullReferenceException(String.Format("{0} is null!", ConvertName));

                // The target's own ConvertBack decides the result; a target that throws
                // NotSupportedException there is logged and yields null.
                result = converter.ConvertBack(value, targetTypes, parameter, culture);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }

            return result;
        }

        /// <summary>
        /// Single-value ConvertBack: same parsing and lookup as above, and the target must
        /// implement IValueConverter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object result = null;
            string ConvertName = String.Empty;

            try
            {
                var parameterArray = new string[] { };

                if (parameter.ToString().Contains(","))
                {
                    //第一个为转换类型
                    parameterArray = parameter.ToString().Split(',');

                    if (parameterArray.Length > 1)
                    {
                        ConvertName = Converter.UpperCaseFirst(parameterArray[0].ToString());
                        parameter = String.Join(",", parameterArray.Skip(1).ToArray());
                    }
                }
                else
                {
                    ConvertName = parameter.ToString();
                    parameter = String.Empty;
                }

                //首字母大写
                ConvertName = Converter.UpperCaseFirst(ConvertName);

                var type = Type.GetType((String.Format("IxtaTor.Converters.{0}", ConvertName)))
                           ?? throw new NullReferenceException(String.Format("{0} is null!", ConvertName));

                var converter = (IValueConverter)type.Assembly.CreateInstance(type.FullName)
                                ?? throw new NullReferenceException(String.Format("{0} is null!", ConvertName));

                result = converter.ConvertBack(value, targetType, parameter, culture);
            }
            catch (Exception e)
            {
                Serilog.Log.Error(e, e.Message);
            }

            return result;
        }
    }
}
