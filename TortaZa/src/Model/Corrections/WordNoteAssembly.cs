/*
 * Groups the data for one note: the article text and its Range, the note text and its Range, a
 * location, and whether the note is a footnote or an endnote.
 */
using Microsoft.Office.Interop.Word;
using Quadalor_Common.Definitions;

namespace TortaZa.Model.Corrections
{
    internal class WordNoteAssembly
    {
        private string article; public string Article { get { return this.article; } set { this.article = value; } }
        private Range articleRange; public Range ArticleRange { get { return this.articleRange; } set { this.articleRange = value; } }
        private string note; public string Note { get { return this.note; } set { this.note = value; } }
        private Range noteRange; public Range NoteRange { get { return this.noteRange; } set { this.noteRange = value; } }
        private WordNoteLocations location; public WordNoteLocations Location { get { return this.location; } set { this.location = value; } }
        private NoteTypes type; public NoteTypes Type { get { return this.type; } set { this.type = value; } }

        /// <summary>
        /// Only the note type is set here; the texts, ranges and location keep their defaults until
        /// they are assigned.
        /// </summary>
        public WordNoteAssembly(NoteTypes type)
        {
            this.Type = type;
        }
    }

    /// <summary>
    /// Footnote is the default value of this enum.
    /// </summary>
    internal enum NoteTypes
    {
        Footnote,
        Endnote
    }
}
