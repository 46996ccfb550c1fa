using System.Collections.Generic;
using Quadalor_Common.Definitions;

namespace Quadalor_Common.Models.Services.Entities.Correction
{
    /// <summary>
    /// The formula pictures (or table spans) of a document sent to the formula check.
    /// </summary>
    public class PictureFormulaCorrectionRequestEntity
    {
        public string transactionId { get; set; }
        public List<PictureFormulaCorrectionItemEntity> listFormulaCheckItemReqDTO { get; set; }
    }

    /// <summary>
    /// One picture: its image as a data URL, where it stands in the document and its hash.
    /// </summary>
    public class PictureFormulaCorrectionItemEntity
    {
        public string base64Image { get; set; }
        public int StartPosition { get; set; }
        public int EndPosition { get; set; }
        public string hash { get; set; }
        public ImageCorrectionType imageType { get; set; }
        public FormulaImageCorrectionSources Source { get; set; }
    }
}
