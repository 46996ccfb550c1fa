using System.Collections.Generic;

namespace IxtaTor.Models.Corrections
{
    /// <summary>
    /// The text sent for one correction, joined from the host's text fragments.
    /// </summary>
    public abstract class CorrectionTask
    {
        protected List<TextFregment> fregments = new List<TextFregment>();

        public string Text { get; protected set; } = string.Empty;

        public int Length { get; protected set; }
    }
}
