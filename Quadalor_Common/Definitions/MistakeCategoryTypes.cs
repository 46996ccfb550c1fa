/*
 * Seventeen distinct values, from None 0 to HIGHTLIGHT_ONLY 16. The remaining names alias High,
 * Normal, Low, Custom or Risk, so parsing an alias gives the base value, and ToString on a base
 * value may return any of its names.
 */
namespace Quadalor_Common.Definitions
{
    public enum MistakeCategoryTypes
    {
        None,
        High,
        Normal,
        Low,
        Custom,
        Risk,
        Ignore,
        AllMistakes,
        ProveadIt,
        ALL,
        UNMARK,
        ALL_LEVELS,
        CORRECT,
        INDUSTRY,
        Chart,
        GENERAL_STYLE,
        HIGHTLIGHT_ONLY,
        HighLevel = High, // one server confidence, spelled per mistake class and category list
        high = High,
        HIGH = High,
        MidLevel = Normal,
        normal = Normal,
        NORMAL = Normal,
        LowLevel = Low,
        low = Low,
        LOW = Low,
        custom = Custom,
        CUSTOM = Custom,
        RiskText = Risk,
        risk = Risk,
        RISK = Risk
    }
}
