using System.Collections.Generic;
using System.Linq;

namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// A text with its start and end in one coordinate of the document (article, upload, format
    /// or phonetic text).
    /// </summary>
    public abstract class CorrectionRangeAbstract
    {
        protected List<char> chars = new List<char>();

        protected CorrectionRangeAbstract()
        {
        }

        protected CorrectionRangeAbstract(string text, int start, int end)
        {
            chars = (text ?? string.Empty).ToList();
        }

        public abstract string Text { get; set; }
        public abstract int Start { get; set; }
        public abstract int End { get; set; }
        public abstract int Count { get; }

        public abstract int GetStartPosition(bool containUnvisibleCharacter);
        public abstract int GetEndPosition(bool containUnvisibleCharacter);
    }
}
