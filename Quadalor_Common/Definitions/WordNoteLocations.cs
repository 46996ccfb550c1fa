/*
 * Names the two note locations a caller can choose: NoteAtEnd and NoteAtNext.
 */
namespace Quadalor_Common.Definitions
{
    public enum WordNoteLocations
    {
        NoteAtEnd,
        NoteAtNext
    }
}
