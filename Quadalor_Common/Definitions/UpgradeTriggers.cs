namespace Quadalor_Common.Definitions
{
    public enum UpgradeTriggers
    {
        ShutdownAddin
    }
}
