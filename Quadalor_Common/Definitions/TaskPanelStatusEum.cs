/*
 * Twenty-two distinct statuses, 0 to 21. The last four names alias Done (2) or Failed (3). Error
 * equals Failed, but ERROR is a separate value, 15.
 */
namespace Quadalor_Common.Definitions
{
    public enum TaskPanelStatusEum
    {
        Waiting,
        Proofing,
        Done,
        Failed,
        Empty,
        Warning,
        Completed,
        Running,
        CHECK_END,
        EXAMINATION_SUCCESS,
        STAND_BY,
        DISABLE,
        COMMON,
        REVIEWING,
        DONO_ACTIVE_ERROR,
        ERROR,
        NO_MESSAGE,
        NORMAL,
        INITIALIZATION,
        Unusable,
        Prepared,
        NormalMistakes,
        FinishedSuccess = Done, // DocumentAssembly sets Done/Failed; CorrectingViewModel reads these
        FinishedFailed = Failed,
        Success = Done, // ... and PolishingViewModel these
        Error = Failed
    }
}
