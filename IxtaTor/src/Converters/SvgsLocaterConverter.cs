/*
 * Declares a converter class that has no members and implements no interface.
 */
namespace IxtaTor.Converters
{
    public class SvgsLocaterConverter
    {
    }
}
