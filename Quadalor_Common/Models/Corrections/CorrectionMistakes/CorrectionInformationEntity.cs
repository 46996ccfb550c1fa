using System.Collections.Generic;
using Quadalor_Common.Definitions;

namespace Quadalor_Common.Models.Corrections.CorrectionMistakes
{
    /// <summary>
    /// What the add-in keeps of one corrected document: its mistakes, the dictionary of its text,
    /// and where its tables and formula pictures are.
    /// </summary>
    public partial class CorrectionInformationEntity
    {
        public string FullPath { get; set; }
        public HostProducts HostProduct { get; set; }
        public List<CorrectionMistake> CorrectionMistakes { get; set; } = new List<CorrectionMistake>();

        public CorrectionDictionaryAbstract CorrectionDictionary { get; set; }
    }
}
