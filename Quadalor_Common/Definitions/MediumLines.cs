namespace Quadalor_Common.Definitions
{
    /// <summary>
    /// Read from Systemd.MediumLine by name. App.GetOemName drops the line suffix for 0 (Default).
    /// </summary>
    public enum MediumLines
    {
        Default,
        Web,
        Api,
        Cli,
        Dvd,
        OfflineLine,
        ToOfficeV10,
        Local,
        Experimental,
        MicrosoftCloud,
        PublicCloud,
        PrivateServer,
        File,
        远程校对,
        文通平台,
        私有云校对,
        本地内部校对,
        本地公共校对,
        // The editions UserLoginViewModel.CheckToken probes, under the names the rest of the code uses.
        wor = Web,
        none = Api,
        essay = Cli
    }
}
