using System.Collections.Generic;
using Quadalor_Common.Models.Services.Entities;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// Splits a wrong word and its suggestion into the pieces a report shows, the differing middle
    /// highlighted.
    /// </summary>
    public static class DiffHelper
    {
        /// <summary>
        /// Fills wrongWords with the word's pieces and returns the suggestion's. The common start and
        /// end are plain; e.g. "已经经" against "已经" gives 已经 + [经] and 已经.
        /// </summary>
        public static List<DisplayWords> GetDisplayWords(string word, string suggestion, ref List<DisplayWords> wrongWords)
        {
            word ??= "";
            int prefix = 0;
            while (prefix < word.Length && prefix < suggestion.Length && word[prefix] == suggestion[prefix])
            {
                prefix++;
            }
            int suffix = 0;
            while (suffix < word.Length - prefix && suffix < suggestion.Length - prefix
                && word[word.Length - 1 - suffix] == suggestion[suggestion.Length - 1 - suffix])
            {
                suffix++;
            }
            wrongWords = Split(word, prefix, suffix);
            return Split(suggestion, prefix, suffix);
        }

        private static List<DisplayWords> Split(string text, int prefix, int suffix)
        {
            var words = new List<DisplayWords>();
            var pieces = new[] { text.Substring(0, prefix), text.Substring(prefix, text.Length - prefix - suffix), text.Substring(text.Length - suffix) };
            for (int i = 0; i < pieces.Length; i++)
            {
                if (pieces[i].Length > 0)
                {
                    words.Add(new DisplayWords { text = pieces[i], highlight = i == 1 });
                }
            }
            return words;
        }
    }
}
