/*
 * Supplies the word-level dictionary, fragment, mistake and range types through the overrides of
 * the abstract factory. Code that holds only the base factory type gets word-specific objects from
 * it.
 */
using Quadalor_Common.Models.Corrections;
using IxtaTor.Models.Corrections;
using IxtaTor.Models.Mistakes;

namespace MelteDex.Models.Corrections
{
    public class WordCorrectionHostFactory : CorrectionHostFactoryAbstract
    {
        public override CorrectionDictionaryAbstract CreateCorrectionDictionary()
        {
            return new WordCorrectionDictionary();
        }

        public override CorrectionFragmentAbstract CreateCorrectionFragment()
        {
            return new WordCorrectionFragment();
        }

        public override CorrectionMistake CreateCorrectionMistake()
        {
            return new WordCorrectionMistake();
        }

        public override CorrectionRangeAbstract CreateCorrectionRange(string text, ref int start, int end)
        {
            WordCorrectionRange wordCorrectionRange = new WordCorrectionRange(text, start, end);
            // The new end goes back through the ref start. A caller can then ask for the next
            // range from where this one stopped.
            start = wordCorrectionRange.End;
            return wordCorrectionRange;
        }
    }
}
