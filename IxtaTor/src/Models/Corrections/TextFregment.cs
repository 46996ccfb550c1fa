/*
 * Holds a piece of text with its start and end offsets; Length comes from the text itself, not
 * from End minus Start.
 */
namespace IxtaTor.Models.Corrections
{
    public class TextFregment
    {
        public int Start { get; }
        public int End { get; set; }
        public int Length { get; }
        public string Text { get; }

        public TextFregment(int start, int end, string text)
        {
            Start = start;
            End = end;
            Length = text.Length;
            Text = text;
        }

        /// <summary>
        /// Text stays null and the numbers stay 0.
        /// </summary>
        public TextFregment()
        {
        }
    }
}
