/*
 * A single member, Note, which is also the default value 0.
 */
namespace Quadalor_Common.Definitions.Corrections
{
    public enum JobMistakeCheckType
    {
        Note
    }
}
