/*
 * Holds one Word Range together with outline level, page number, node id and parent id values.
 * SetRanges stores the range and its "start,end" text, and SelectMistake runs the base selection
 * before selecting that range in Word.
 */
using Microsoft.Office.Interop.Word;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections;
using Path = System.IO.Path;

namespace IxtaTor.Models.Mistakes
{
    /// <summary>
    /// Word章节差错模型 
    /// </summary>
    public class WordChapterCorrectionMistake : CorrectionMistake
    {
        private Range range;

        public int outlineLevel { get; set; }
        public int pageNum { get; set; }
        public int nodeId { get; set; }
        public int parentId { get; set; }

        /// <summary>
        /// 当前差错的区域 Start, End
        /// </summary>
        public override string Range { get; set; }

        /// <summary>
        /// 设置Ranges
        /// </summary>
        /// <param name="_ranges"></param>
        public override void SetRanges(System.Type[] types, object[] _ranges)
        {
            // Accepts exactly one non-null range; otherwise both the range and the Range string
            // keep their earlier values.
            if (types != null && types.Length == 1 && _ranges[0] != null)
            {
                this.range = (Range)_ranges[0];
                this.Range = string.Format("{0},{1}", this.range.Start, this.range.End);
            }
        }
       

        /// <summary>
        /// 跳转到文字目录对应的章节 
        /// </summary>
        /// <returns></returns>
        public override bool SelectMistake(CorrectionMistake mistake = null, SelectMistakeSource source = SelectMistakeSource.Button)
        {
            bool result = false;
            // The base result is discarded, so this method always returns false.
            base.SelectMistake(mistake, source);
            if (this.range != null)
            {
                this.range.Select();
            }


            return result;
        }
    }
}
