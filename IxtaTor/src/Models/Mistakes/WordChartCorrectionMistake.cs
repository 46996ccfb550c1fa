/*
 * Represents one chart finding in a Word document and keeps the Word Range it covers, both as a
 * live interop object and as "start,end" text. SetRanges must run first, because FixMistakes and
 * IgnoreMistakes do nothing while the Range text is still null. Fixing or ignoring toggles
 * IsCorrect and re-dispatches the mark with the previous state. It then records the new
 * CorrectType or drops the finding, and publishes a modified event. MarkMistake and UnmarkMistake
 * call the base class and then set IsShow, so visibility follows each dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Corrections;
using Group = System.Text.RegularExpressions.Group;
using Quadalor_Common.Definitions;
using System.Windows;

using Microsoft.Office.Interop.Word;
using Quadalor_Common.Models.Events;
using Range = Microsoft.Office.Interop.Word.Range;
using Newtonsoft.Json;

namespace IxtaTor.Models.Mistakes
{
    public class WordChartCorrectionMistake : CorrectionMistake
    {
        /// <summary>
        /// The live Word range; the same object is returned as the only, first and last range, so a
        /// chart finding spans exactly one range.
        /// </summary>
        Range range = null;
        /// <summary>
        /// Text form "Start,End" written by SetRanges, for example "120,121"; FixMistakes and
        /// IgnoreMistakes treat null here as not yet located.
        /// </summary>
        public override string Range { get; set; }
        public override object[] GetRanges(Type[] types)
        {
            return new object[] { range };
        }

        public override object GetFirstRange()
        {
            return range;
        }
        public override object GetLastRange()
        {
            return range;
        }
        public override void SetRanges(Type[] types, object[] _ranges)
        {
            // Accepts only a single type with a non-null first range; any other call leaves both
            // range and Range unchanged.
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
            // The base selection runs first, then the Word selection moves to the chart; nothing
            // happens in Word while no range has been set.
            range?.Select();
            return didSelect;
        }

        ///<summary>
        ///错误类型
        ///</summary>
        private CorrectionIndustryChartMistakeTypes hasError;
        /// <summary>
        /// 错误类型
        /// </summary>
        public CorrectionIndustryChartMistakeTypes HasError 
        {
            get 
            {
                return hasError;
            }
            set 
            {
                hasError = value;
            }
        }

        #region 命令
        private CommandBase ignoreMistakeCommand;
        [JsonIgnore]
        public CommandBase IgnoreMistakeCommand
        {
            get { return ignoreMistakeCommand; }
            set { ignoreMistakeCommand = value; }
        }

        #endregion

        #region 构造函数

        public WordChartCorrectionMistake()
        {
            // Only the ignore action gets a command here; FixMistakes is reached by other callers.
            ignoreMistakeCommand = new CommandBase();
            IgnoreMistakeCommand.CommandAction = IgnoreMistakes;
        }
        #endregion

        public override void DispatchMarkMistake(MistakeCategoryTypes _confidence = MistakeCategoryTypes.None,
           string[] _belongIds = null, bool? _isCorrect = null, AddinHost host = AddinHost.Words)
        {
            // Acts when no filter ids are given or the first id matches Type.id; an empty array
            // counts as no filter. With _isCorrect true the finding shows only once corrected,
            // with null only when uncorrected and Type.desc has text, with false whenever
            // uncorrected; every other case unmarks.
            if (_belongIds == null || _belongIds.Length == 0 || Type.id.ToString() == _belongIds[0])
            {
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
            else if(_belongIds != null && _belongIds[0] != Type.id.ToString())
            {
                UnmarkMistake(host);
            }
        }

        /// <summary>
        /// Toggles IsCorrect. Setting it to corrected records it as Origin (the text is kept);
        /// undoing drops it from its own MistakeList, as WordCorrectionMistake's ignore does.
        /// </summary>
        public override void FixMistakes()
        {
            var isCorrected = false;
            var mistake = this;
            if (mistake.Range != null)
            {
                isCorrected = mistake.IsCorrect;
                var isFix = !isCorrected;
                mistake.IsCorrect = !isCorrected;
                // Trace: IsCorrect false becomes true and dispatch gets false, so the false branch
                // unmarks; IsCorrect true becomes false and dispatch gets true, so the true branch
                // unmarks too.
                mistake.DispatchMarkMistake(Confidence, new string[0], isCorrected);

                if (!isFix)
                {
                    MistakeList.Remove(mistake);
                }
                else
                {
                    mistake.CorrectType = MistakeCorrectTypes.Origin;
                }

                // Listeners get NormalWord after a fix and Restored after an undo, which lets them
                // tell the two apart.
                ModifiedEventPublisher(mistake, isFix ? CorrectionMistakeModifiedEvents.NormalWord : CorrectionMistakeModifiedEvents.Restored);
            }
        }

        public override void IgnoreMistakes()
        {
            // Same toggle, dispatch, list change and event as FixMistakes, so the ignore command
            // and a fix have one effect on a chart.
            var isCorrected = false;
            var mistake = this;
            if (mistake.Range != null)
            {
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
        }

        public override void MarkMistake(bool isCorrect, AddinHost host = AddinHost.Words)
        {
            base.MarkMistake(isCorrect, host);
            // IsShow is set after the base call, so it matches the latest mark or unmark.
            IsShow = true;
        }
        public override void UnmarkMistake(AddinHost host = AddinHost.Words)
        {
            base.UnmarkMistake(host);
            IsShow = false;
        }
    }
   
}
