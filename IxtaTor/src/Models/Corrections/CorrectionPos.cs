/*
 * Holds where a text piece starts in its source, where it starts in the combined task text, and
 * its length, printed as "start, length | taskStart".
 */
namespace IxtaTor.Models.Corrections
{
    public class CorrectionPos
    {
        public int StartInWord { get; }
        public int StartInTask { get; }
        public int Length { get; }

        public CorrectionPos(int startInWord, int startInTask, int length)
        {
            StartInWord = startInWord;
            StartInTask = startInTask;
            Length = length;
        }

        /// <summary>
        /// All three values stay 0.
        /// </summary>
        public CorrectionPos()
        {
        }

        public override string ToString()
        {
            return $"{StartInWord}, {Length} | {StartInTask}";
        }
    }
}
