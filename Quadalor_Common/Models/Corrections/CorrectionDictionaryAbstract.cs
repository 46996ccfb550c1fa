using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// The fragments of the document text in document order. It gives the texts the services get
    /// (Text is the uploaded text) and maps the positions they answer with back to the document.
    /// Upload, format and phonetic positions start where the corrected text starts, like the
    /// article positions, and are counted in StringHelper.GetWordTextLength units. Fragments may be
    /// added while mistakes are relocated on another thread.
    /// </summary>
    public abstract class CorrectionDictionaryAbstract
    {
        /// <summary>
        /// Most characters in one section of GetTextsSections, unless one fragment alone is longer.
        /// </summary>
        public const int SectionLength = 10000;

        private readonly List<CorrectionFragmentAbstract> fragments = new List<CorrectionFragmentAbstract>();

        /// <summary>
        /// Where the next format or phonetic mistake is looked for in that text; every found
        /// mistake moves it past itself.
        /// </summary>
        public int LocateIndex { get; set; }

        public int Count => Snapshot().Count;
        public string Article => string.Concat(Snapshot().Select(x => x.ArticleRange?.Text));
        public string Text => string.Concat(Snapshot().Select(x => x.UploadRange?.Text));
        public string Format => string.Concat(Snapshot().Select(x => x.FormatRange?.Text));
        public string Phonetic => string.Concat(Snapshot().Select(x => x.PhoneticRange?.Text));

        public void Add(CorrectionFragmentAbstract fragment)
        {
            lock (fragments)
            {
                fragments.Add(fragment);
            }
        }

        public void Clear()
        {
            lock (fragments)
            {
                fragments.Clear();
            }
            LocateIndex = 0;
        }

        /// <summary>
        /// The article position of the fragment: where its text starts in Article, counted from the
        /// first fragment's start; -1 when it is not in the dictionary.
        /// </summary>
        public int IndexOf(CorrectionFragmentAbstract fragment)
        {
            List<CorrectionFragmentAbstract> list = Snapshot();
            int position = list.FirstOrDefault()?.ArticleRange?.Start ?? 0;
            foreach (CorrectionFragmentAbstract item in list)
            {
                if (ReferenceEquals(item, fragment))
                {
                    return position;
                }
                position += item.ArticleRange?.Text?.Length ?? 0;
            }
            return -1;
        }

        /// <summary>
        /// The first fragment from the pointer-th one on whose article text is the given text; the
        /// pointer then moves past it. Null, pointer unchanged, when there is none.
        /// </summary>
        public CorrectionFragmentAbstract FindFragmentArticle(string article, ref int pointer)
        {
            List<CorrectionFragmentAbstract> list = Snapshot();
            for (int i = Math.Max(pointer, 0); i < list.Count; i++)
            {
                if (list[i].ArticleRange?.Text == article)
                {
                    pointer = i + 1;
                    return list[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the document positions of a mistake the service found into PositionStart and
        /// PositionEnd (-1 when it cannot be placed). The service's positions count from offset.
        /// Uploaded text (analysis false): the fragment holding offset + PositionStart is searched
        /// for the mistake's word from there. Analysis texts (true): source "Phonetic" means the
        /// phonetic text, otherwise the format text; their positions may count from each request's
        /// own start, so the word is taken where the service says if it is there after
        /// LocateIndex, otherwise at its next place after LocateIndex.
        /// </summary>
        public void Relocate(CorrectionMistake mistake, int offset, bool analysis, string source = null)
        {
            string word = mistake.Word ?? string.Empty;
            int[] location;
            if (!analysis)
            {
                location = RelocateUpload(word, offset + mistake.PositionStart);
            }
            else
            {
                location = RelocateAnalysis(word, offset + mistake.PositionStart, string.Equals(source, "Phonetic", StringComparison.OrdinalIgnoreCase));
            }
            mistake.PositionStart = location[0];
            mistake.PositionEnd = location[1];
        }

        private int[] RelocateUpload(string word, int position)
        {
            CorrectionFragmentAbstract fragment = Snapshot().Find(x => x.UploadRange != null && x.UploadRange.Start <= position && position < x.UploadRange.End);
            if (fragment == null || word.Length == 0)
            {
                return new[] { -1, -1 };
            }
            int index = ToCharIndex(fragment.UploadRange.Text, position - fragment.UploadRange.Start);
            int[] location = RelocateInFragment(fragment, word, index, "upload");
            // A position that is a little off still finds the word in its fragment.
            return location[0] < 0 && index > 0 ? RelocateInFragment(fragment, word, 0, "upload") : location;
        }

        private int[] RelocateAnalysis(string word, int position, bool phonetic)
        {
            List<(CorrectionFragmentAbstract Fragment, int Start)> parts = new List<(CorrectionFragmentAbstract, int)>();
            StringBuilder builder = new StringBuilder();
            foreach (CorrectionFragmentAbstract fragment in Snapshot())
            {
                CorrectionRangeAbstract range = phonetic ? fragment.PhoneticRange : fragment.FormatRange;
                if (range?.Text != null)
                {
                    parts.Add((fragment, builder.Length));
                    builder.Append(range.Text);
                }
            }
            string text = builder.ToString();
            if (parts.Count == 0 || word.Length == 0)
            {
                return new[] { -1, -1 };
            }
            CorrectionRangeAbstract first = phonetic ? parts[0].Fragment.PhoneticRange : parts[0].Fragment.FormatRange;
            int hint = ToCharIndex(text, position - first.Start);
            int from = Math.Min(Math.Max(LocateIndex, 0), text.Length);
            int found = hint >= from && string.CompareOrdinal(text, hint, word, 0, word.Length) == 0 ? hint : text.IndexOf(word, from, StringComparison.Ordinal);
            if (found < 0)
            {
                return new[] { -1, -1 };
            }
            LocateIndex = found + word.Length;
            var part = parts.Last(x => x.Start <= found);
            int index = found - part.Start;
            if (phonetic)
            {
                return RelocateInFragment(part.Fragment, word, index, "phonetic");
            }
            // The format text is not the article text (headings carry placeholders), so the word is
            // placed in the article of its fragment, near the same index if it is there.
            string article = part.Fragment.ArticleRange?.Text ?? string.Empty;
            int inArticle = article.IndexOf(word, Math.Min(index, article.Length), StringComparison.Ordinal);
            inArticle = inArticle < 0 ? Math.Max(article.IndexOf(word, StringComparison.Ordinal), 0) : inArticle;
            int start = part.Fragment.GetFirstStartPosition() + inArticle;
            return new[] { start, start + word.Length };
        }

        /// <summary>
        /// Document {start, end} of text at or after index in the fragment's uploaded ("upload")
        /// or phonetic ("phonetic") text. A host dictionary whose fragments can place phonetic text
        /// overrides this.
        /// </summary>
        protected virtual int[] RelocateInFragment(CorrectionFragmentAbstract fragment, string text, int index, string source)
        {
            return fragment.Relocate(text, index);
        }

        /// <summary>
        /// The uploaded text from position start on, at most totalLength characters of fragments
        /// that begin before the document position end, cut between fragments into sections of
        /// at most SectionLength characters. Always at least one (maybe empty) section.
        /// </summary>
        public List<string> GetTextsSections(int start, int totalLength, int end)
        {
            List<string> sections = new List<string>();
            StringBuilder section = new StringBuilder();
            int taken = 0;
            foreach (CorrectionFragmentAbstract fragment in Snapshot())
            {
                string text = fragment.UploadRange?.Text;
                if (text == null || fragment.UploadRange.Start < start || fragment.GetFirstStartPosition() >= end)
                {
                    continue;
                }
                if (taken >= totalLength)
                {
                    break;
                }
                if (section.Length > 0 && section.Length + text.Length > SectionLength)
                {
                    sections.Add(section.ToString());
                    section.Clear();
                }
                section.Append(text);
                taken += text.Length;
            }
            if (section.Length > 0 || sections.Count == 0)
            {
                sections.Add(section.ToString());
            }
            return sections;
        }

        private List<CorrectionFragmentAbstract> Snapshot()
        {
            lock (fragments)
            {
                return fragments.ToList();
            }
        }

        /// <summary>
        /// The index in text of the position-th character counted as GetWordTextLength counts
        /// (a surrogate pair is one); -1 for a negative position, text.Length past the end.
        /// </summary>
        private static int ToCharIndex(string text, int position)
        {
            if (position < 0)
            {
                return -1;
            }
            int index = 0;
            for (; index < text.Length && position > 0; position--)
            {
                index += char.IsSurrogatePair(text, index) ? 2 : 1;
            }
            return Math.Min(index, text.Length);
        }
    }
}
