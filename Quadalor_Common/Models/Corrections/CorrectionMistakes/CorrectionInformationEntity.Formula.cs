using Quadalor_Common.Models.Services.Entities.Correction;

namespace Quadalor_Common.Models.Corrections.CorrectionMistakes
{
    public partial class CorrectionInformationEntity
    {
        /// <summary>
        /// Spans of the document's tables.
        /// </summary>
        public PictureFormulaCorrectionRequestEntity TableEntity { get; set; }

        /// <summary>
        /// The formula pictures sent for checking.
        /// </summary>
        public PictureFormulaCorrectionRequestEntity PictureFormulaEntity { get; set; }
    }
}
