namespace Quadalor_Common.Definitions
{
    public enum UpgradeTriggers
    {
        ShutdownAddin,

        /// <summary>
        /// The user checks for updates with the check-update button.
        /// </summary>
        Manual
    }
}
