using Quadalor_Common.Models.Corrections;

namespace IxtaTor.Models.Corrections
{
    /// <summary>
    /// The dictionary of a Word document; its fragments place phonetic text too.
    /// </summary>
    public class WordCorrectionDictionary : CorrectionDictionaryAbstract
    {
        protected override int[] RelocateInFragment(CorrectionFragmentAbstract fragment, string text, int index, string source)
        {
            return fragment is WordCorrectionFragment wordFragment ? wordFragment.Relocate(text, index, source) : base.RelocateInFragment(fragment, text, index, source);
        }
    }
}
