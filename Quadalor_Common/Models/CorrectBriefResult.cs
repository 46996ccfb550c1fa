using System.Collections.Generic;
using Quadalor_Common.Models.Corrections;

namespace Quadalor_Common.Models
{
    /// <summary>
    /// The answer of a correction or polish: the mistakes found in the text sent (positions in that
    /// text), or, for a polish run on the server, its task id.
    /// </summary>
    public class CorrectBriefResult : ApiResult
    {
        public List<CorrectionMistake> checklist { get; set; } = new List<CorrectionMistake>();
        public List<CorrectionMistake> importantnote { get; set; } = new List<CorrectionMistake>();
        public bool? async { get; set; }
        public string task_id { get; set; }
    }
}
