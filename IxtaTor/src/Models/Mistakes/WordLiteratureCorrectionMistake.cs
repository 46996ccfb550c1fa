/*
 * Represents a literature finding in a Word document that records its Word range and selects it on
 * request, with no fix or ignore behaviour of its own.
 */
using System;
using System.Linq;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections;
using Group = System.Text.RegularExpressions.Group;
using Quadalor_Common.Definitions;
using System.Windows;

using Microsoft.Office.Interop.Word;
using Quadalor_Common.Models.Events;
using Range = Microsoft.Office.Interop.Word.Range;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace IxtaTor.Models.Mistakes
{
    public class WordLiteratureCorrectionMistake : CorrectionMistake
    {
        Range range = null;
        public override string Range { get; set; }
        public override void SetRanges(Type[] types, object[] _ranges)
        {
            // Only one type with a non-null first range is accepted; the range is stored live and
            // as "Start,End" text.
            if (types != null && types.Length == 1 && _ranges[0] != null)
            {
                range = (Microsoft.Office.Interop.Word.Range)_ranges[0];
                Range = $"{range.Start},{range.End}";
            }
        }

        public override bool SelectMistake(CorrectionMistake mistake = null, SelectMistakeSource source = SelectMistakeSource.Internal)
        {
            var didSelect = false;
            base.SelectMistake(mistake, source);
            // The Word selection moves after the base selection, and only once a range has been
            // set.
            range?.Select();
            return didSelect;
        }

        #region 构造函数

        public WordLiteratureCorrectionMistake()
        {
        }
        #endregion
    }
    
}
