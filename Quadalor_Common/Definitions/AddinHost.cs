namespace Quadalor_Common.Definitions
{
    /// <summary>
    /// The name is also the ribbon image folder (Resources/Images/&lt;host&gt;).
    /// </summary>
    public enum AddinHost
    {
        None,
        Word,
        WORD,
        Words,
        MsOffice,
        WPS,
        PPT,
        Powerpoint
    }
}
