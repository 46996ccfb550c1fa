/*
 * Produces text for a proofreading mistake item from the first CorrectionMistake among the bound
 * values. With the parameter "correct", it returns the caption of the item's action button, looked
 * up in application resources. With any other parameter, it returns the mistake's first suggestion
 * when that suggestion has text.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Corrections;

namespace IxtaTor.Converters
{
    public class SuggestTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Without a CorrectionMistake, nothing is shown.
            if (values == null || values.OfType<CorrectionMistake>().FirstOrDefault() == null)
                return string.Empty;

            CorrectionMistake mistake = values.OfType<CorrectionMistake>().FirstOrDefault();

            // Only the first suggestion is used, and an empty list leaves it null.
            CorrectionMistakeSuggestion mistakeSuggestion = (mistake as CorrectionMistakeAbstract).Suggestions.Count > 0 ? (mistake as CorrectionMistakeAbstract).Suggestions[0] : null;


            if (parameter != null && parameter.ToString() == "correct")
            {
                string btnCotentStr = string.Empty;
                // 更正文本
                if (mistake.IsCorrect)
                {
                    // An applied correction offers to revoke it, with wording chosen by how it was
                    // applied. Any other CorrectType leaves the caption empty.
                    if (mistake.CorrectType == MistakeCorrectTypes.Deleted)
                        btnCotentStr = (string)Application.Current.FindResource("ProofTaskCorrectionMistakeItemRevokeDeleteTitle");
                    else if (mistake.CorrectType == MistakeCorrectTypes.Ingored)
                        btnCotentStr = (string)Application.Current.FindResource("ProofTaskCorrectionMistakeItemRevokeIgnoreTitle");
                    else if (mistake.CorrectType == MistakeCorrectTypes.Replaced)
                        btnCotentStr = (string)Application.Current.FindResource("ProofTaskCorrectionMistakeItemRevokeReplaceTitle");

                }
                else
                {
                    // Before correction, a suggestion with text means replace; without one, the
                    // mistake is offered for deletion.
                    if (mistakeSuggestion != null && !string.IsNullOrEmpty(mistakeSuggestion.Suggestion))
                        btnCotentStr = (string)Application.Current.FindResource("ProofTaskCorrectionMistakeItemReplaceTitle");
                    else
                        btnCotentStr = (string)Application.Current.FindResource("ProofTaskCorrectionMistakeItemDeleteTitle");
                }
                return btnCotentStr;
            }

            if (mistakeSuggestion != null && !string.IsNullOrEmpty(mistakeSuggestion.Suggestion))
            {
                // Returns the suggestion object itself rather than a string.
                return mistakeSuggestion;
            }

            return string.Empty;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
