/*
 * Three members numbered 0 to 2; the default is Expectation.
 */
namespace Quadalor_Common.Definitions
{
    public enum HighAccuracyOrFullItem
    {
        Expectation,
        HighAccuracy,
        FullItem
    }
}
