/*
 * Three members numbered 0 to 2; the default is WordAddin.
 */
namespace Quadalor_Common.Definitions
{
    public enum ClientSources
    {
        WordAddin,
        WordAddinPolish,
        CliClient
    }
}
