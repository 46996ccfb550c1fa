/*
 * Declares an internal class with no members, no interface and no behavior.
 */
namespace IxtaTor.Converters
{
    class UpdaterWidthConverter
    {
    }
}
