/*
 * A text range with start and end offsets; the full constructor also fills the inherited character
 * list and works out End.
 */
using System.Linq;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Util;

namespace IxtaTor.Models.Corrections
{
    public class WordCorrectionRange : CorrectionRangeAbstract
    {
        private string text = string.Empty;
        private int start;
        private int end;
        private int count;


        public override string Text { get => text; set => text = value; }
        public override int Start { get => start; set => start = value; }
        public override int End { get => end; set => end = value; }
        public override int Count => count;



        public WordCorrectionRange() : base()
        {
        }

        public WordCorrectionRange(string text, int start, int  end = -1) : base(text, start, end)
        {
            Text = text;
            Start = start;
            chars = Text.ToCharArray().ToList();
            // Example: start 5 and text "abc" with no end gives End 8. Any other end argument is
            // not stored; End then becomes start plus StringHelper.GetWordTextLength of the text.
            End = end == -1 ? start + text.Length : start+StringHelper.GetWordTextLength(text);
        }
        /// <summary>
        /// Both position getters throw NotSupportedException whatever the flag.
        /// </summary>
        public override int GetStartPosition(bool containUnvisibleCharacter)
        {
            throw new System.NotSupportedException();
        }

        public override int GetEndPosition(bool containUnvisibleCharacter)
        {
            throw new System.NotSupportedException();
        }
    }
}
