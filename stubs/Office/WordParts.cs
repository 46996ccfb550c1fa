// Stand-in for the parts of a Word document (Microsoft.Office.Interop.Word): notes, sections, pictures, fields and the like, as plain holders.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Indexed from 0 like any List, whereas Word's Footnotes and Endnotes collections count from
    /// 1.
    /// </summary>
    public class Footnotes : List<Footnote>
    {
        public WdNumberingRule NumberingRule { get; set; } = WdNumberingRule.wdRestartContinuous;
        public WdNoteNumberStyle NumberStyle { get; set; } = WdNoteNumberStyle.wdNoteNumberStyleArabic;
    }

    public class Endnotes : List<Endnote>
    {
        public WdNumberingRule NumberingRule { get; set; } = WdNumberingRule.wdRestartContinuous;
        public WdNoteNumberStyle NumberStyle { get; set; } = WdNoteNumberStyle.wdNoteNumberStyleArabic;
        public WdEndnoteLocation Location { get; set; } = WdEndnoteLocation.wdEndOfDocument;
    }

    public class Footnote
    {
        public Range Range { get; set; }
        public Range Reference { get; set; }
        public int Index { get; set; }
    }

    public class Endnote
    {
        public Range Range { get; set; }
        public Range Reference { get; set; }
        public int Index { get; set; }
    }

    public class InlineShapes : List<InlineShape>
    {
        /// <summary>
        /// Puts the picture in place of Range's text, as one "/" character that Range then
        /// spans. The file must exist; its content is not read.
        /// </summary>
        public InlineShape AddPicture(string FileName, ref object LinkToFile, ref object SaveWithDocument, ref object Range)
        {
            if (!File.Exists(FileName))
            {
                throw new FileNotFoundException("The picture file does not exist.", FileName);
            }
            // LinkToFile and SaveWithDocument are ignored here, whereas in Word they choose
            // whether the picture is linked to its file or stored in the document.
            var range = (Range)Range;
            range.Text = "/";
            var shape = new InlineShape { Range = range.Document.Range(range.Start, range.End) };
            Add(shape);
            return shape;
        }
    }

    public class InlineShape
    {
        public Range Range { get; set; }
    }

    public class Shape
    {
        public int Type { get; set; }
        public Microsoft.Office.Core.MsoTriState Visible { get; set; } = Microsoft.Office.Core.MsoTriState.msoTrue;
        public Range Anchor { get; set; }
    }

    public class OMath
    {
        public Range Range { get; set; }
    }

    public class Table
    {
        public Range Range { get; set; }
    }

    public class Field
    {
        public Range Code { get; set; }
        public bool ShowCodes { get; set; }
    }

    public class Paragraph
    {
        public Range Range { get; set; }
    }

    /// <summary>
    /// Numbered from 1, as in Word.
    /// </summary>
    public class Sections
    {
        private readonly Section section;

        internal Sections(Section section)
        {
            this.section = section;
        }

        /// <summary>
        /// Any index but 1 throws, as the stub holds a single section spanning the whole content,
        /// whereas a Word document can have several sections.
        /// </summary>
        public Section this[int Index] => Index == 1 ? section : throw new ArgumentOutOfRangeException(nameof(Index));
    }

    public class Section
    {
        private readonly Document document;
        private HeaderFooters headers;

        internal Section(Document document)
        {
            this.document = document;
        }

        public Range Range => document.Content;
        public PageSetup PageSetup { get; } = new PageSetup();

        /// <summary>
        /// Each header has its own text, empty at first, apart from the document's.
        /// </summary>
        public HeaderFooters Headers => headers ??= new HeaderFooters(new HeaderFooter(new Document(null, "", "")));
    }

    public class PageSetup
    {
        public int OddAndEvenPagesHeaderFooter { get; set; }
    }

    /// <summary>
    /// Only the primary header exists.
    /// </summary>
    public class HeaderFooters
    {
        private readonly HeaderFooter primary;

        internal HeaderFooters(HeaderFooter primary)
        {
            this.primary = primary;
        }

        public HeaderFooter this[WdHeaderFooterIndex Index] => Index == WdHeaderFooterIndex.wdHeaderFooterPrimary ? primary : throw new ArgumentOutOfRangeException(nameof(Index));
    }

    public class HeaderFooter
    {
        private readonly Document story;

        internal HeaderFooter(Document story)
        {
            this.story = story;
        }

        public Range Range => story.Content;
    }
}
