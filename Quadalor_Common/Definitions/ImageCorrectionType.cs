/*
 * Formula is 0 and ExportedImage is 1; the default is Formula.
 */
namespace Quadalor_Common.Definitions
{
    public enum ImageCorrectionType
    {
        Formula,
        ExportedImage
    }
}
