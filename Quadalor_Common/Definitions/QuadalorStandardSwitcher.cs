namespace Quadalor_Common.Definitions
{
    public enum QuadalorStandardSwitcher
    {
        Closed,
        OFF,
        ON,
        Switched = ON // SpeechesViewModel saves ON, ProofTaskViewModel tests Switched
    }
}
