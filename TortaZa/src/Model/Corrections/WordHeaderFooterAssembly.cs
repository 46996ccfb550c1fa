/*
 * Holds the text and Word Range of a header and of a footer, plus a start and an end page number,
 * as plain read/write properties. Nothing here computes or checks these values: callers fill them
 * and read them back, and the constructor leaves all six at their defaults.
 */
using Microsoft.Office.Interop.Word;

namespace TortaZa.Model.Corrections
{
    public class WordHeaderFooterAssembly
    {
        private string headerText; public string HeaderText { get { return this.headerText; } set { this.headerText = value; } }
        private Range headerRange; public Range HeaderRange { get { return this.headerRange; } set { this.headerRange = value; } }
        private string footerText; public string FooterText { get { return this.footerText; } set { this.footerText = value; } }
        private Range footerRange; public Range FooterRange { get { return this.footerRange; } set { this.footerRange = value; } }
        private int startPageNumber; public int StartPageNumber { get { return this.startPageNumber; } set { this.startPageNumber = value; } }
        private int endPageNumber; public int EndPageNumber { get { return this.endPageNumber; } set { this.endPageNumber = value; } }

        public WordHeaderFooterAssembly()
        {
        }
    }
}
