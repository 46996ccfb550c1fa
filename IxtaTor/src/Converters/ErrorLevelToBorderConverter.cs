/*
 * Supplies a border brush for a WPF multi-binding. A null values array comes back as null; any
 * other input gets a new light grey SolidColorBrush of RGB 228, 228, 228, whatever mistake or
 * confidence the values hold.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Corrections;

namespace IxtaTor.Converters
{
    public class ErrorLevelToBorderConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return values;
            }

            var model = values.OfType<CorrectionMistake>().FirstOrDefault();

            var confidence = model?.Confidence ?? values.OfType<MistakeCategoryTypes>().FirstOrDefault();

            return new SolidColorBrush(Color.FromRgb(228, 228, 228));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only; binding back throws.
            throw new NotSupportedException();
        }
    }
}
