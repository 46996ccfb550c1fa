/*
 * Five filters numbered 0 to 4; the default is Show.
 */
namespace Quadalor_Common.Definitions
{
    public enum MistakeFiltersChart
    {
        Show,
        ShowProof,
        Ignored,
        Wrong,
        Manual
    }
}
