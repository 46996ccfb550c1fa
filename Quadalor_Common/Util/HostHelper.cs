using System.Linq;
using System.Text;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// Turns host (Word) text into the text sent to the services.
    /// </summary>
    public static class HostHelper
    {
        /// <summary>
        /// Ends every paragraph, cell, line or page ("\r\a", "\r", "\a", "\v", "\f") with one
        /// "\n" and writes the non-breaking hyphen (\x1E) as "-". removeInvisible also drops the
        /// other hidden characters (see RemoveInvisibleCharas), which gives the uploaded text.
        /// </summary>
        public static string ReplaceSpecialChars(this string text, bool removeInvisible)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\a')
                {
                    i++;
                }
                if (c == '\r' || c == '\a' || c == '\v' || c == '\f')
                {
                    builder.Append('\n');
                }
                else if (c == '\x1E')
                {
                    builder.Append('-');
                }
                else if (!removeInvisible || !IsInvisible(c, true))
                {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Drops the characters the host does not show: control characters (field marks, object
        /// anchors, paragraph and line ends) and the optional hyphen; the tab and the non-breaking
        /// hyphen stay. keepLineBreaks keeps "\n".
        /// </summary>
        public static string RemoveInvisibleCharas(this string text, bool keepLineBreaks = false)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : new string(text.Where(c => !IsInvisible(c, keepLineBreaks)).ToArray());
        }

        private static bool IsInvisible(char c, bool keepLineBreaks)
        {
            return (char.IsControl(c) && c != '\t' && c != '\x1E' && !(keepLineBreaks && c == '\n')) || c == '\x1F';
        }
    }
}
