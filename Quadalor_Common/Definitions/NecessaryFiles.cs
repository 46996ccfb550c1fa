namespace Quadalor_Common.Definitions
{
    /// <summary>
    /// Each name is a static property of IxtaTor.App holding the file path.
    /// </summary>
    public enum NecessaryFiles
    {
        ConfigFile,
        MistakeTypesFile
    }
}
