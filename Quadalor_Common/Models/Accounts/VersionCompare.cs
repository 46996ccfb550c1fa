namespace Quadalor_Common.Models.Accounts
{
    /// <summary>
    /// One row of the edition comparison: what the lowest, trial and formal editions offer ("True"/"False" or a text).
    /// </summary>
    public class VersionCompare
    {
        public string Title { get; set; }

        public string Lowest { get; set; }

        public string Trial { get; set; }

        public string Formal { get; set; }
    }
}
