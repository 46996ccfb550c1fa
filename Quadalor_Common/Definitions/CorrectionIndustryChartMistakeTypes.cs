/*
 * An enum with no members; its default value 0 has no name.
 */
namespace Quadalor_Common.Definitions
{
    public enum CorrectionIndustryChartMistakeTypes
    {
    }
}
