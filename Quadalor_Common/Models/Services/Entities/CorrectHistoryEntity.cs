namespace Quadalor_Common.Models.Services.Entities
{
    /// <summary>
    /// One saved proofreading result: the document's name and MD5, and its mistakes as JSON. A lookup
    /// sends only the MD5, or only the name.
    /// </summary>
    public class CorrectHistoryEntity
    {
        public string fileName { get; set; }
        public string fileMd5 { get; set; }
        public string sourceJson { get; set; }
    }
}
