using System.Collections.Generic;
using System.Linq;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// Text measures and searches of the correction code.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// The length as the correction service counts it: characters, a surrogate pair being one.
        /// </summary>
        public static int GetWordTextLength(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            int length = text.Length;
            for (int i = 0; i + 1 < text.Length; i++)
            {
                if (char.IsSurrogatePair(text[i], text[i + 1]))
                {
                    length--;
                    i++;
                }
            }
            return length;
        }

        /// <summary>
        /// Each place of sub in text, left to right without overlapping, as {start, end} (end
        /// exclusive).
        /// </summary>
        public static List<List<int>> ListSubStrings(string text, string sub)
        {
            List<List<int>> result = new List<List<int>>();
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(sub))
            {
                return result;
            }
            for (int index = text.IndexOf(sub, System.StringComparison.Ordinal); index >= 0; index = text.IndexOf(sub, index + sub.Length, System.StringComparison.Ordinal))
            {
                result.Add(new List<int> { index, index + sub.Length });
            }
            return result;
        }

        /// <summary>
        /// 1 when the text is Chinese characters only (CJK ideographs), otherwise 0.
        /// </summary>
        public static int IsChinese(string text)
        {
            return !string.IsNullOrEmpty(text) && text.All(c => (c >= '\u4E00' && c <= '\u9FFF') || (c >= '\u3400' && c <= '\u4DBF') || (c >= '\uF900' && c <= '\uFAFF')) ? 1 : 0;
        }

        /// <summary>
        /// Whether the text has a letter or digit, not just marks and spaces.
        /// </summary>
        public static bool HasValidCharacters(this string text)
        {
            return !string.IsNullOrEmpty(text) && text.Any(char.IsLetterOrDigit);
        }
    }
}
