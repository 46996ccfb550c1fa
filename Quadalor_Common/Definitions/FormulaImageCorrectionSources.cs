/*
 * Four sources numbered 0 to 3; the default is OMath.
 */
namespace Quadalor_Common.Definitions
{
    public enum FormulaImageCorrectionSources
    {
        OMath,
        Shape,
        InlineShape,
        Table
    }
}
