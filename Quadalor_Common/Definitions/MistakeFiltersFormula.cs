/*
 * INCORRECT is 0 and CORRECT is 1, so the default is INCORRECT.
 */
namespace Quadalor_Common.Definitions
{
    public enum MistakeFiltersFormula
    {
        INCORRECT,
        CORRECT
    }
}
