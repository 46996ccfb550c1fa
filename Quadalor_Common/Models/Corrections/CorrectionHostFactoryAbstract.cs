namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// Creates the host's dictionary, fragments, ranges and mistakes for the shared correction code.
    /// </summary>
    public abstract class CorrectionHostFactoryAbstract
    {
        public abstract CorrectionDictionaryAbstract CreateCorrectionDictionary();
        public abstract CorrectionFragmentAbstract CreateCorrectionFragment();
        public abstract CorrectionMistake CreateCorrectionMistake();

        /// <summary>
        /// A range of text from start; end -1 means start plus the text's length. start is moved
        /// to the range's end.
        /// </summary>
        public abstract CorrectionRangeAbstract CreateCorrectionRange(string text, ref int start, int end = -1);
    }
}
