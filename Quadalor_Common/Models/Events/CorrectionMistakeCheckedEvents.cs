/*
 * Defines an enum with no members, used as the event argument of CheckedHandler.
 */
namespace Quadalor_Common.Models.Events
{
    public enum CorrectionMistakeCheckedEvents
    {
    }
}
