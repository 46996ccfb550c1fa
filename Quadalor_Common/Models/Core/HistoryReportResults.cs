using Quadalor_Common.Models.Services.Entities;

namespace Quadalor_Common.Models.Core
{
    /// <summary>
    /// The answer to a report request: data is the address to download the report from.
    /// </summary>
    public class ReportResult : ApiResult<string>
    {
    }

    /// <summary>
    /// The answer to a history lookup: data is the saved result, null when there is none.
    /// </summary>
    public class CorrectHistoryResponseEntity : ApiResult<CorrectHistoryEntity>
    {
    }
}
