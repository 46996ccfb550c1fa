namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// One character of the document text: visible ones were uploaded, hidden ones (field codes,
    /// marks) were not. Position is the document position.
    /// </summary>
    public class CorrectionCharacter
    {
        public char C { get; set; }
        public bool Visible { get; set; }
        public int Position { get; set; }

        public CorrectionCharacter(char c, bool visible, int position)
        {
            C = c;
            Visible = visible;
            Position = position;
        }
    }
}
