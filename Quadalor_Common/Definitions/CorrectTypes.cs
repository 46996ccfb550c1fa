/*
 * Five members numbered 0 to 4; the last two have Chinese identifiers.
 */
namespace Quadalor_Common.Definitions
{
    public enum CorrectTypes
    {
        WholeText,
        Document,
        NormalCorrect,
        标准,
        字词
    }
}
