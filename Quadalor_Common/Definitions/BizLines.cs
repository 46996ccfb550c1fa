/*
 * Six members without explicit values, numbered 0 to 5 as declared.
 */
namespace Quadalor_Common.Definitions
{
    public enum BizLines
    {
        Campus,
        Press,
        QuadalorMaster,
        QuadalorElder,
        WordPlus,
        WordVersion
    }
}
