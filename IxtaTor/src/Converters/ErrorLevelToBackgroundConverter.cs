/*
 * Picks a background brush for a correction mistake from its confidence category, for a WPF
 * multi-binding. The first CorrectionMistake among the bound values supplies the confidence; when
 * there is none, the first MistakeCategoryTypes value is used instead. A mistake already marked
 * correct gets the corrected colour when the parameter is "LeftBorder", overriding its confidence.
 * Each call builds a new SolidColorBrush by copying the A, R, G and B channels of a colour from
 * Quadalor_Common.UI.Colors.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Corrections;
using Colors = Quadalor_Common.UI.Colors;

namespace IxtaTor.Converters
{
    public class ErrorLevelToBackgroundConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null values array is returned as is, so the binding gets null rather than a brush.
            if (values == null)
            {
                return values;
            }

            var model = values.OfType<CorrectionMistake>().FirstOrDefault();

            // If the values hold neither type, FirstOrDefault yields the type's default value,
            // which the switch below maps like any other value.
            var confidence = model?.Confidence ?? values.OfType<MistakeCategoryTypes>().FirstOrDefault();

            // Only this exact, case-sensitive string triggers the override; any other parameter,
            // including null, sends even a corrected mistake to the confidence colours.
            if (model != null && model.IsCorrect && parameter != null && parameter.ToString() == "LeftBorder")
            {
                var lightColor = Colors.CorrectedColor;

                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(lightColor.A, lightColor.R,
                    lightColor.G,
                    lightColor.B));
            }

            switch (confidence)
            {
                case MistakeCategoryTypes.High:
                    var lightColorHigh = Colors.CONFIDENCE_HIGH_COLOR;

                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(lightColorHigh.A, lightColorHigh.R,
                        lightColorHigh.G,
                        lightColorHigh.B));
                case MistakeCategoryTypes.Normal:
                    var lightColormid = Colors.CONFIDENCE_NORMAL_COLOR;

                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(lightColormid.A, lightColormid.R,
                        lightColormid.G,
                        lightColormid.B));
                case MistakeCategoryTypes.Low:
                    var lightColorlow = Colors.CONFIDENCE_LOW_COLOR;

                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(lightColorlow.A, lightColorlow.R,
                        lightColorlow.G,
                        lightColorlow.B));
                case MistakeCategoryTypes.Custom:
                    var lightColorcustom = Colors.CONFIDENCE_CUSTOM_COLOR;

                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(lightColorcustom.A,
                        lightColorcustom.R, lightColorcustom.G,
                        lightColorcustom.B));

                // Highlight-only entries reuse the high-confidence colour.
                case MistakeCategoryTypes.HIGHTLIGHT_ONLY:
                    var lightColorHighlight = Colors.CONFIDENCE_HIGH_COLOR;

                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(lightColorHighlight.A,
                        lightColorHighlight.R,
                        lightColorHighlight.G,
                        lightColorHighlight.B));
                // Unmatched categories get a transparent brush rather than null, so the element
                // stays bound but shows no colour.
                default:
                    return new SolidColorBrush(System.Windows.Media.Colors.Transparent);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Conversion runs one way only; binding back throws.
            throw new NotSupportedException();
        }
    }
}
