namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// One segment of the upload text waiting to be sent for correction.
    /// </summary>
    public class SegmentQueue
    {
        public bool IsLast { get; set; }
        public string TextSegment { get; set; }
    }
}
