// Stand-in for Word's object model (Microsoft.Office.Interop.Word): the application, its documents and their events, over in-memory documents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
    public delegate void ApplicationEvents4_DocumentOpenEventHandler(Document Doc);

    public delegate void ApplicationEvents4_NewDocumentEventHandler(Document Doc);

    public delegate void ApplicationEvents4_DocumentBeforeCloseEventHandler(Document Doc, ref bool Cancel);

    public delegate void ApplicationEvents4_WindowActivateEventHandler(Document Doc, Window Wn);

    public delegate void ApplicationEvents4_WindowSelectionChangeEventHandler(Selection Sel);

    /// <summary>
    /// Word itself. The host opens documents through Documents, and activates, selects in and
    /// closes them through Document and Range; each raises the event Word would.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        public event ApplicationEvents4_DocumentOpenEventHandler DocumentOpen;
        public event ApplicationEvents4_NewDocumentEventHandler NewDocument;
        public event ApplicationEvents4_DocumentBeforeCloseEventHandler DocumentBeforeClose;
        public event ApplicationEvents4_WindowActivateEventHandler WindowActivate;
        public event ApplicationEvents4_WindowSelectionChangeEventHandler WindowSelectionChange;

        public Documents Documents { get; }

        /// <summary>
        /// The document activated last, or null once every document is closed.
        /// </summary>
        public Document ActiveDocument { get; private set; }

        internal void Opened(Document doc, bool isNew)
        {
            ActiveDocument = doc;
            if (isNew)
            {
                NewDocument?.Invoke(doc);
            }
            else
            {
                DocumentOpen?.Invoke(doc);
            }
            doc.Activate();
        }

        internal void Activated(Document doc)
        {
            ActiveDocument = doc;
            WindowActivate?.Invoke(doc, doc.ActiveWindow);
        }

        internal void Closing(Document doc)
        {
            bool cancel = false;
            DocumentBeforeClose?.Invoke(doc, ref cancel);
            if (!cancel)
            {
                Documents.Items.Remove(doc);
                if (ActiveDocument == doc)
                {
                    ActiveDocument = null;
                    Documents.Items.LastOrDefault()?.Activate();
                }
            }
        }

        internal void SelectionChanged(Selection selection)
        {
            WindowSelectionChange?.Invoke(selection);
        }
    }

    public class Documents : IEnumerable<Document>
    {
        private readonly Application application;
        internal readonly List<Document> Items = new List<Document>();
        private int created;

        internal Documents(Application application)
        {
            this.application = application;
        }

        public int Count => Items.Count;

        /// <summary>
        /// Opens a document named FileName whose text is Text (the file itself is not read), makes
        /// it active and raises DocumentOpen, then WindowActivate.
        /// </summary>
        public Document Open(string FileName, string Text)
        {
            return Add(new Document(application, FileName, Text), false);
        }

        /// <summary>
        /// Creates an unsaved document "DocumentN", makes it active and raises NewDocument, then
        /// WindowActivate.
        /// </summary>
        public Document Add(string Text = "")
        {
            return Add(new Document(application, "Document" + ++created, Text), true);
        }

        private Document Add(Document doc, bool isNew)
        {
            Items.Add(doc);
            application.Opened(doc, isNew);
            return doc;
        }

        public IEnumerator<Document> GetEnumerator()
        {
            return Items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public interface _Document
    {
        string FullName { get; }
        string Name { get; }
    }

    /// <summary>
    /// A document held as plain text that always ends with a paragraph mark ("\r"), with the
    /// shading and underline of each character. Its ranges are offsets into that text, and
    /// every range still alive moves with edits made through any other one.
    /// </summary>
    public class Document : _Document
    {
        internal readonly Application Application;
        internal readonly StringBuilder Text = new StringBuilder();
        internal readonly List<CharacterFormat> Formats = new List<CharacterFormat>();
        private readonly List<WeakReference<Range>> ranges = new List<WeakReference<Range>>();
        private int pruneAt = 64;
        private Sections sections;

        internal Document(Application application, string fullName, string text)
        {
            Application = application;
            FullName = fullName;
            text = text ?? "";
            Text.Append(text.EndsWith("\r") ? text : text + "\r");
            Formats.AddRange(Enumerable.Range(0, Text.Length).Select(i => new CharacterFormat()));
            ActiveWindow = new Window(new Selection(this));
        }

        public string FullName { get; }
        public string Name => Path.GetFileName(FullName);
        public Window ActiveWindow { get; }
        public Range Content => new Range(this, 0, Text.Length);

        /// <summary>
        /// These hold what the host puts in them; a text-only document starts with none.
        /// </summary>
        public List<OMath> OMaths { get; } = new List<OMath>();
        public List<Shape> Shapes { get; } = new List<Shape>();
        public InlineShapes InlineShapes { get; } = new InlineShapes();
        public List<Table> Tables { get; } = new List<Table>();
        public Footnotes Footnotes { get; } = new Footnotes();
        public Endnotes Endnotes { get; } = new Endnotes();

        /// <summary>
        /// A single section spans the whole document.
        /// </summary>
        public Sections Sections => sections ??= new Sections(new Section(this));

        public Range Range(int Start, int End)
        {
            return new Range(this, Start, End);
        }

        public Range Range(ref object Start, ref object End)
        {
            return new Range(this, (int)Start, (int)End);
        }

        /// <summary>
        /// Makes this the active document and raises WindowActivate.
        /// </summary>
        public void Activate()
        {
            Application.Activated(this);
        }

        /// <summary>
        /// Raises DocumentBeforeClose and, unless a handler cancels, removes the document and
        /// activates the one opened last.
        /// </summary>
        public void Close()
        {
            Application.Closing(this);
        }

        internal void Track(Range range)
        {
            lock (ranges)
            {
                if (ranges.Count >= pruneAt)
                {
                    ranges.RemoveAll(r => !r.TryGetTarget(out _));
                    pruneAt = ranges.Count * 2 + 64;
                }
                ranges.Add(new WeakReference<Range>(range));
            }
        }

        /// <summary>
        /// Replaces the text of target, short of the final paragraph mark, and target then spans
        /// the new text. New characters take the format of the first one replaced. Other ranges
        /// keep their place in the text around it.
        /// </summary>
        internal void Replace(Range target, string value)
        {
            value ??= "";
            lock (ranges)
            {
                int start = Math.Min(target.Start, Text.Length - 1), end = Math.Min(target.End, Text.Length - 1);
                int delta = value.Length - (end - start);
                CharacterFormat format = Formats[start];
                Text.Remove(start, end - start).Insert(start, value);
                Formats.RemoveRange(start, end - start);
                Formats.InsertRange(start, value.Select(c => format.Copy()));
                int Map(int p) => p <= start ? p : p >= end ? p + delta : Math.Min(p, start + value.Length);
                foreach (var reference in ranges)
                {
                    if (reference.TryGetTarget(out Range range) && range != target)
                    {
                        range.Move(Map(range.Start), Map(range.End));
                    }
                }
                target.Move(start, start + value.Length);
            }
        }
    }

    public class Window
    {
        internal Window(Selection selection)
        {
            Selection = selection;
        }

        public Selection Selection { get; }
    }
}
