using System.Collections.Generic;

namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// One paragraph-like piece of the document, held as parallel ranges of the article text (as
    /// in the document), the uploaded text (visible characters), the format and the phonetic
    /// text, with the article's characters and their document positions.
    /// </summary>
    public abstract class CorrectionFragmentAbstract
    {
        public List<CorrectionCharacter> Characters { get; set; } = new List<CorrectionCharacter>();

        public abstract CorrectionRangeAbstract UploadRange { get; set; }
        public abstract CorrectionRangeAbstract ArticleRange { get; set; }
        public abstract CorrectionRangeAbstract FormatRange { get; set; }
        public abstract CorrectionRangeAbstract PhoneticRange { get; set; }

        public abstract int GetFirstStartPosition(bool containUnvisibleCharacter = false);
        public abstract int GetLastEndPosition(bool containUnvisibleCharacter = false);
        public abstract void AddCorrectionRange(CorrectionRangeAbstract article, CorrectionRangeAbstract upload, CorrectionRangeAbstract format, CorrectionRangeAbstract phonetic);
        public abstract void RemoveCorrectionRange();
        public abstract void ClearAll();

        /// <summary>
        /// Moves the article and upload ranges to {start, end}; returns their new ends.
        /// </summary>
        public abstract int[] SetCorrectionRange(int[] article, int[] upload);

        /// <summary>
        /// Document {start, end} of the text found at or after offset in the fragment's uploaded
        /// text, {-1, -1} when not found.
        /// </summary>
        public abstract int[] Relocate(string upload, int offset);
    }
}
