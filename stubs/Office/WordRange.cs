// Stand-in for Word's ranges, selection and font (Microsoft.Office.Interop.Word): offsets into an in-memory document's text.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// A span [Start, End) of a document's text. Start and End stay inside the text, and End
    /// never comes before Start.
    /// </summary>
    public class Range
    {
        internal readonly Document Document;
        private int start;
        private int end;

        internal Range(Document document, int start, int end)
        {
            Document = document;
            SetRange(start, end);
            document.Track(this);
        }

        public Application Application => Document.Application;

        public int Start
        {
            get => start;
            set
            {
                start = Clamp(value);
                end = Math.Max(start, end);
            }
        }

        public int End
        {
            get => end;
            set
            {
                end = Clamp(value);
                start = Math.Min(start, end);
            }
        }

        /// <summary>
        /// Setting replaces this span of the document's text, and the range then spans the new
        /// text.
        /// </summary>
        public string Text
        {
            get => Document.Text.ToString(start, end - start);
            set => Document.Replace(this, value);
        }

        public Font Font => new Font(this);

        /// <summary>
        /// A text-only document has no fields, no outline levels other than body text and no
        /// list paragraphs.
        /// </summary>
        public List<Field> Fields => new List<Field>();
        public ParagraphFormat ParagraphFormat => new ParagraphFormat();
        public List<Paragraph> ListParagraphs => new List<Paragraph>();
        public ListFormat ListFormat => new ListFormat();

        /// <summary>
        /// Always null: nothing in the text is drawn as a picture.
        /// </summary>
        public object EnhMetaFileBits => null;

        public void SetRange(int Start, int End)
        {
            this.Start = Start;
            this.End = End;
        }

        /// <summary>
        /// Selects this span in the document's window and raises WindowSelectionChange.
        /// </summary>
        public void Select()
        {
            Document.ActiveWindow.Selection.Select(start, end);
        }

        public void Delete()
        {
            Text = "";
        }

        /// <summary>
        /// Pages are separated by page breaks ("\f"), and there is one section.
        /// </summary>
        public object get_Information(WdInformation Type)
        {
            switch (Type)
            {
                case WdInformation.wdActiveEndSectionNumber:
                    return 1;
                case WdInformation.wdNumberOfPagesInDocument:
                    return PageAt(Document.Text.Length);
                case WdInformation.wdWithInTable:
                    return Document.Tables.Exists(t => t.Range.Start <= start && end <= t.Range.End);
                default:
                    return PageAt(end);
            }
        }

        internal List<CharacterFormat> Formats()
        {
            return Document.Formats.GetRange(start, end - start);
        }

        /// <summary>
        /// The format at Start, which a collapsed range reports as its own.
        /// </summary>
        internal CharacterFormat FormatAtStart => Document.Formats[Math.Min(start, Document.Formats.Count - 1)];

        internal void Move(int start, int end)
        {
            this.start = start;
            this.end = end;
        }

        private int PageAt(int position)
        {
            return 1 + Document.Text.ToString(0, position).Count(c => c == '\f');
        }

        private int Clamp(int position)
        {
            return Math.Max(0, Math.Min(position, Document.Text.Length));
        }
    }

    public class Selection
    {
        private readonly Range span;

        internal Selection(Document document)
        {
            span = new Range(document, 0, 0);
        }

        public int Start => span.Start;
        public int End => span.End;
        public Range Range => new Range(span.Document, span.Start, span.End);

        public object get_Information(WdInformation Type)
        {
            return span.get_Information(Type);
        }

        internal void Select(int start, int end)
        {
            span.SetRange(start, end);
            span.Document.Application?.SelectionChanged(this);
        }
    }

    internal class CharacterFormat
    {
        public WdColor Shading = WdColor.wdColorAutomatic;
        public WdColor UnderlineColor = WdColor.wdColorAutomatic;
        public WdUnderline Underline = WdUnderline.wdUnderlineNone;

        public CharacterFormat Copy()
        {
            return (CharacterFormat)MemberwiseClone();
        }
    }

    /// <summary>
    /// The format of a range's characters. Reading gives their common value, or wdUndefined
    /// (9999999) when they differ; setting changes them all.
    /// </summary>
    public class Font
    {
        private readonly Range range;

        internal Font(Range range)
        {
            this.range = range;
        }

        public Shading Shading => new Shading(this);

        public WdColor UnderlineColor
        {
            get => (WdColor)Get(f => (int)f.UnderlineColor);
            set => Set(f => f.UnderlineColor = value);
        }

        public WdUnderline Underline
        {
            get => (WdUnderline)Get(f => (int)f.Underline);
            set => Set(f => f.Underline = value);
        }

        /// <summary>
        /// Always 0 (false): the stand-in has no superscript text.
        /// </summary>
        public int Superscript => 0;

        internal int Get(Func<CharacterFormat, int> value)
        {
            var values = range.Formats().DefaultIfEmpty(range.FormatAtStart).Select(value).Distinct().ToList();
            return values.Count == 1 ? values[0] : 9999999;
        }

        internal void Set(Action<CharacterFormat> change)
        {
            foreach (var format in range.Formats())
            {
                change(format);
            }
        }
    }

    public class Shading
    {
        private readonly Font font;

        internal Shading(Font font)
        {
            this.font = font;
        }

        public WdColor BackgroundPatternColor
        {
            get => (WdColor)font.Get(f => (int)f.Shading);
            set => font.Set(f => f.Shading = value);
        }
    }

    public class ParagraphFormat
    {
        public WdOutlineLevel OutlineLevel => WdOutlineLevel.wdOutlineLevelBodyText;
    }

    public class ListFormat
    {
        public string ListString => "";
    }
}
