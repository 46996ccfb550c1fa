/*
 * Represents a note finding in a Word document and holds its Word range and a page number
 * alongside the base finding state. Fixing and ignoring share one toggle of IsCorrect, followed by
 * a re-dispatch, a CorrectType or list change, and a modified event. DispatchMarkMistake uses the
 * type filter and the requested state to decide whether to mark or unmark. The MarkMistake and
 * UnmarkMistake overrides keep IsShow in step with that decision.
 */
using System;
using System.Collections.Generic;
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

namespace IxtaTor.Models.Mistakes
{
    public class WordNoteCorrectionMistake : CorrectionMistake
    {
        Range range = null;
        /// <summary>
        /// Stored with the finding; no code in this class reads it.
        /// </summary>
        public int pageNum { get; set; }
        public override string Range { get; set; }
        public override void SetRanges(Type[] types, object[] _ranges)
        {
            // Only one type with a non-null first range is accepted; other calls keep the previous
            // range and text.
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
            range?.Select();
            return didSelect;
        }

        /// <summary>
        /// Both navigation overrides only forward to the base class.
        /// </summary>
        public override void PrevMistake(SelectMistakeSource source = SelectMistakeSource.Internal)
        {
            base.PrevMistake(source);
        }
        public override void NextMistake(SelectMistakeSource source = SelectMistakeSource.Internal)
        {
            base.NextMistake(source);
        }

        /// <summary>
        /// There is no Range guard, unlike chart and formula, so this runs even before SetRanges.
        /// Moving to corrected records it as Origin; undoing drops it from its own MistakeList.
        /// </summary>
        public override void FixMistakes()
        {
            var isCorrected = false;
            var mistake = this;
            isCorrected = mistake.IsCorrect;
            var isFix = !isCorrected;
            mistake.IsCorrect = !isCorrected;
            // Passing the old state hides the finding either way, as for a chart: it leaves the
            // filter it was shown under.
            mistake.DispatchMarkMistake(Confidence, new string[0], isCorrected);

            if (!isFix)
            {
                MistakeList.Remove(mistake);
            }
            else
            {
                mistake.CorrectType = MistakeCorrectTypes.Origin;
            }

            // Listeners get NormalWord after a fix and Restored after an undo.
            ModifiedEventPublisher(mistake, isFix ? CorrectionMistakeModifiedEvents.NormalWord : CorrectionMistakeModifiedEvents.Restored);
        }

        /// <summary>
        /// Same steps as FixMistakes, so the two actions have one effect on a note.
        /// </summary>
        public override void IgnoreMistakes()
        {
            var isCorrected = false;
            var mistake = this;
            isCorrected = mistake.IsCorrect;
            var isFix = !isCorrected;
            mistake.IsCorrect = !isCorrected;
            mistake.DispatchMarkMistake(Confidence, new string[0], isCorrected);

            if (!isFix)
            {
                MistakeList.Remove(mistake);
            }
            else
            {
                mistake.CorrectType = MistakeCorrectTypes.Origin;
            }

            ModifiedEventPublisher(mistake, isFix ? CorrectionMistakeModifiedEvents.NormalWord : CorrectionMistakeModifiedEvents.Restored);
        }

        public override void DispatchMarkMistake(MistakeCategoryTypes _confidence = MistakeCategoryTypes.None,
           string[] _belongIds = null, bool? _isCorrect = null, AddinHost host = AddinHost.Words)
        {
            // An empty id array counts as no filter; otherwise only the first id is compared with
            // Type.id.
            if (_belongIds == null || _belongIds.Length == 0 || Type.id.ToString() == _belongIds[0])
            {
                // True shows the finding only once corrected, null only when uncorrected with a
                // non-empty Type.desc, and false whenever uncorrected; all other combinations
                // unmark.
                if (_isCorrect == true)
                {
                    if (IsCorrect)
                    {
                        MarkMistake(true, host);
                    }
                    else
                    {
                        UnmarkMistake(host);
                    }
                }
                else if (_isCorrect == null)
                {
                    if (!IsCorrect && !string.IsNullOrEmpty(Type.desc))
                    {
                        MarkMistake(false, host);
                    }
                    else
                    {
                        UnmarkMistake(host);
                    }
                }
                else
                {
                    if (!IsCorrect)
                    {
                        MarkMistake(false, host);
                    }
                    else
                    {
                        UnmarkMistake(host);
                    }
                }
            }
            else if (_belongIds != null && _belongIds[0] != Type.id.ToString())
            {
                UnmarkMistake(host);
            }
        }

        public override void MarkMistake(bool isCorrect, AddinHost host = AddinHost.Words)
        {
            base.MarkMistake(isCorrect, host);
            // IsShow is set after the base call, so it matches the last mark or unmark.
            IsShow = true;
        }
        public override void UnmarkMistake(AddinHost host = AddinHost.Words)
        {
            base.UnmarkMistake(host);
            IsShow = false;
        }
    }
}
