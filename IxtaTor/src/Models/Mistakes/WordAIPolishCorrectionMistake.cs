/*
 * Represents one AI polish mistake tied to a single Word Range, with a list of suggestions that
 * the user steps through using SelectIndex. SetRanges must run first, because InitRange and the
 * painting methods read the range it stores. InitRange records the range's original shading and
 * underline in StyleDic. MarkMistake repaints the range with theme colours, and UnmarkMistake
 * writes the recorded style back. Modify and Ignore toggle between the original word and the
 * chosen outcome, then publish a modified event. ContentInitialized renders a coloured diff of the
 * word against the selected suggestion; the constructor's commands and the SelectIndex setter
 * route UI actions to these methods.
 */
using Microsoft.Office.Interop.Word;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using Quadalor_Common.Common;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Util;
using Quadalor_Common.UI;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Corrections;
using Path = System.IO.Path;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Models.Events;
using Color = System.Drawing.Color;
using Colors = Quadalor_Common.UI.Colors;

namespace IxtaTor.Models.Mistakes
{
    /// <summary>
    /// Word批注或修订修改差错模型 
    /// </summary>
    public class WordAIPolishCorrectionMistake : CorrectionMistake
    {
        /// <summary>
        /// The Word Range this mistake covers. Only SetRanges assigns it, and GetRanges,
        /// GetFirstRange and GetLastRange all return this same object.
        /// </summary>
        private Range range;

        /// <summary>
        /// 当前差错的区域 Start, End
        /// </summary>
        public override string Range { get; set; }

        /// <summary>
        /// ScoreText
        /// </summary>
        private double scoreText;
        /// <summary>
        /// Holds the Score of the suggestion at SelectIndex, copied in by SetScoreText, and raises
        /// a change notification on every set.
        /// </summary>
        public double ScoreText
        {
            get { return scoreText; }
            set
            {
                scoreText = value;
                NotifyPropertyChanged("ScoreText");
            }
        }

        /// <summary>
        /// 启用
        /// </summary>
        private bool enabled = true;
        /// <summary>
        /// A flag that starts as true and raises a change notification whenever it is set.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                NotifyPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Every set repaints the range at once, with IsCorrect passed as isFix. Checking applies
        /// the highlight colours; unchecking makes MarkMistake fall through to the recorded
        /// original style.
        /// </summary>
        public override bool IsChecked
        {
            get => base.IsChecked;
            set
            {
                base.IsChecked = value;
                MarkMistake(IsCorrect, AddinHost.None);
            }
        }

        /// <summary>
        /// SuggestionLabel
        /// </summary>
        private System.Windows.FrameworkElement suggestionLabel;
        /// <summary>
        /// The element that ContentInitialized last filled: the TextBlock itself, or the
        /// ContentControl that wraps a generated TextBlock. SetSuggestionText re-renders into it
        /// whenever the selection changes.
        /// </summary>
        public System.Windows.FrameworkElement SuggestionLabel
        {
            get { return suggestionLabel; }
            set
            {
                suggestionLabel = value;
            }
        }

        /// <summary>
        /// Only a real change refreshes the score and the diff view. Assigning the current value
        /// does nothing, so clamping to an unchanged index causes no redraw.
        /// </summary>
        public override int SelectIndex
        {
            get => base.SelectIndex;
            set
            {
                if (base.SelectIndex != value)
                {
                    base.SelectIndex = value;
                    this.SetScoreText();
                    this.SetSuggestionText();
                }
            }
        }

        /// <summary>
        /// 上一个差错
        /// </summary>
        private CommandBase<SelectMistakeSource> prevMistakeCommand;
        public CommandBase<SelectMistakeSource> PrevMistakeCommand
        {
            get { return prevMistakeCommand; }
            set
            {
                prevMistakeCommand = value;
            }
        }

        /// <summary>
        /// 下一个差错
        /// </summary>
        private CommandBase<SelectMistakeSource> nextMistakeCommand;
        public CommandBase<SelectMistakeSource> NextMistakeCommand
        {
            get { return nextMistakeCommand; }
            set
            {
                nextMistakeCommand = value;
            }
        }

        /// <summary>
        /// 修改差错
        /// </summary>
        private CommandBase modifyMistakeCommand;
        public CommandBase ModifyMistakeCommand
        {
            get { return modifyMistakeCommand; }
            set
            {
                modifyMistakeCommand = value;
            }
        }

        /// <summary>
        /// 忽略差错
        /// </summary>
        private CommandBase ignoreMistakeCommand;
        public CommandBase IgnoreMistakeCommand
        {
            get { return ignoreMistakeCommand; }
            set
            {
                ignoreMistakeCommand = value;
            }
        }

        /// <summary>
        /// Bound to the view's load of the suggestion element; it passes that element to
        /// ContentInitialized.
        /// </summary>
        private CommandBase<FrameworkElement> contentInitializedCommand;
        public CommandBase<FrameworkElement> ContentInitializedCommand
        {
            get { return contentInitializedCommand; }
            set { contentInitializedCommand = value; }
        }

        /// <summary>
        /// Indexes Suggestions directly after the non-empty check, so SelectIndex must already lie
        /// within 0..Count-1.
        /// </summary>
        public void SetScoreText()
        {
            if (Suggestions != null && Suggestions.Any())
            {
                ScoreText = Suggestions[SelectIndex].Score;
            }
        }

        public void SetSuggestionText()
        {
            if (SuggestionLabel != null)
            {
                this.ContentInitialized(SuggestionLabel);
            }
        }

        /// <summary>
        /// Creates the five commands and wires each to its action. Prev and Next also get enable
        /// tests.
        /// </summary>
        public WordAIPolishCorrectionMistake() : base()
        {
            PrevMistakeCommand = new CommandBase<SelectMistakeSource>();
            NextMistakeCommand = new CommandBase<SelectMistakeSource>();
            ModifyMistakeCommand = new CommandBase();
            IgnoreMistakeCommand = new CommandBase();
            ContentInitializedCommand = new CommandBase<FrameworkElement>();

            // Prev is enabled above index 0 and Next below the last index. With 3 suggestions,
            // Next is enabled at 0 and 1 but not at 2. Next reads Suggestions.Count, so
            // Suggestions must be set before the command is queried.
            PrevMistakeCommand.CanExecuteFunc = () => SelectIndex > 0;
            PrevMistakeCommand.CommandAction = this.PrevMistake;
            NextMistakeCommand.CanExecuteFunc = () => SelectIndex < Suggestions.Count - 1;
            NextMistakeCommand.CommandAction = this.NextMistake;
            ModifyMistakeCommand.CommandAction = FixMistakes;
            IgnoreMistakeCommand.CommandAction = IgnoreMistakes;

            this.ContentInitializedCommand.CommandAction = this.ContentInitialized;
        }

        /// <summary>
        /// 初始化范围
        /// </summary>
        /// <param name="host"></param>
        public override void InitRange(AddinHost host)
        {       
            // The capture happens only once a Range string exists, and before any painting. This
            // way StyleDic holds the text's own formatting, which UnmarkMistake and the unchecked
            // branch of MarkMistake restore later.
            if(Range != null)
            {
                base.InitRange(host);

                Range range = this.GetFirstRange() as Range;
                // Goes through SetBackgroundColor, so an automatic shading is recorded as white.
                this.SetBackgroundColor(range.Font.Shading.BackgroundPatternColor);
                this.SetUnderlineColor(range.Font.UnderlineColor);
                this.SetUnderLine(range.Font.Underline);
            }

            if (Type.belongId == Converter.EnumToInt(MistakeTypeAbilities.智能润色))
            {
            }
        }

        /// <summary>
        /// 同一规则的整段差错标记，将会分发历史修无可修的情况
        /// </summary>
        /// <param name="_confidence"></param>
        /// <param name="_belongIds"></param>
        /// <param name="_isCorrect"></param>
        public override void DispatchMarkMistake(MistakeCategoryTypes _confidence, string[] _belongIds, bool? _isCorrect
            , AddinHost host)
        {
            // Paints the range when the dispatched state matches this mistake's IsCorrect, and
            // otherwise restores the recorded style. For example, IsCorrect false with _isCorrect
            // true leads to UnmarkMistake.
            if (_isCorrect == IsCorrect)
            {
                MarkMistake(this.IsCorrect, host);
            }
            else
            {
                UnmarkMistake(host);
            }
        }

        public override void MarkMistake(bool isFix, AddinHost host = AddinHost.None)
        {
            base.MarkMistake(isFix);

            // Picks the MistakeList entry at SelectIndex when the list is long enough, and this
            // object otherwise. That choice only decides whether painting happens; the range
            // painted is always this object's own.
            CorrectionMistake mark = null;
            if (MistakeList?.Count > SelectIndex)
            {
                mark = MistakeList[SelectIndex];
            }
            else
            {
                mark = this;
            }

            if (mark?.Range != null)
            {
                SettingRoot setting = SettingHelper.setting as SettingRoot;
                // Theme colours apply only when settings load as SettingRoot and the mistake is
                // checked. In every other case the range gets back its recorded shading and
                // underline.
                if (setting != null && this.IsChecked)
                {
                    // Starting values are the corrected-level background blended over white, the
                    // corrected underline colour, a thick underline, and an underline that is
                    // shown. A fixed Delete keeps these starting values unchanged.
                    WdColor background = ToWdColor(setting.Custom.Theme.CorrectedistakeLevelColor.GetSelectColor("")
                       , System.Drawing.Color.White);
                    WdColor ulColor = ToWdColor(Colors.CorrectedColor, false);
                    WdUnderline underlineType = WdUnderline.wdUnderlineThick;
                    bool isShowUnderline = true;

                    // A fixed non-Delete mistake uses the corrected colours. It shows the
                    // underline only while the corrected level colour is still the default, so a
                    // customised background is not also underlined.
                    if (isFix)
                    {
                        if (this.CorrectType != MistakeCorrectTypes.Delete)
                        {
                            background = ToWdColor(setting.Custom.Theme.CorrectedistakeLevelColor.GetSelectColor(""), System.Drawing.Color.White);
                            ulColor = ToWdColor(Colors.CorrectedColor, false);
                            isShowUnderline = setting.Custom.Theme.CorrectedistakeLevelColor.IsDefault();
                        }
                    }
                    else
                    {
                        // An unfixed mistake takes its colour from its confidence level. Risk
                        // reuses the high underline colour, and any other value falls back to the
                        // corrected background with the delete-selected underline.
                        switch (Confidence)
                        {
                            case MistakeCategoryTypes.high:
                                background = ToWdColor(setting.Custom.Theme.HighMistakeLevelColor.GetSelectColor(""), Color.White);
                                ulColor = ToWdColor(Colors.CONFIDENCE_HIGH_COLOR, false);
                                isShowUnderline = setting.Custom.Theme.HighMistakeLevelColor.IsDefault();
                                break;
                            case MistakeCategoryTypes.normal:
                                background = ToWdColor(setting.Custom.Theme.NormalMistakeLevelColor.GetSelectColor(""), Color.White);
                                ulColor = ToWdColor(Colors.CONFIDENCE_NORMAL_COLOR, false);
                                isShowUnderline = setting.Custom.Theme.NormalMistakeLevelColor.IsDefault();
                                break;
                            case MistakeCategoryTypes.low:
                                background = ToWdColor(setting.Custom.Theme.LowMistakeLevelColor.GetSelectColor(""), Color.White);
                                ulColor = ToWdColor(Colors.CONFIDENCE_LOW_COLOR, false);
                                isShowUnderline = setting.Custom.Theme.LowMistakeLevelColor.IsDefault();
                                break;
                            case MistakeCategoryTypes.custom:
                                background = ToWdColor(setting.Custom.Theme.CustomMistakeLevelColor.GetSelectColor(""), Color.White);
                                ulColor = ToWdColor(Colors.CONFIDENCE_CUSTOM_COLOR, false);
                                isShowUnderline = setting.Custom.Theme.CustomMistakeLevelColor.IsDefault();
                                break;
                            case MistakeCategoryTypes.risk:
                                background = ToWdColor(setting.Custom.Theme.RiskMistakeLevelColor.GetSelectColor(""), Color.White);
                                ulColor = ToWdColor(Colors.CONFIDENCE_HIGH_COLOR, false);
                                isShowUnderline = setting.Custom.Theme.RiskMistakeLevelColor.IsDefault();
                                break;
                            default:
                                background = ToWdColor(setting.Custom.Theme.CorrectedistakeLevelColor.GetSelectColor(""), Color.White);
                                ulColor = ToWdColor(Colors.yccColorDeleteSelected, false);
                                isShowUnderline = setting.Custom.Theme.CorrectedistakeLevelColor.IsDefault();
                                break;
                        }
                    }

                    Range range = this.GetFirstRange() as Range;
                    // When isShowUnderline is false, only the shading is written and any existing
                    // underline in the range stays as it was.
                    this.SetRangeStyle(range, background, ulColor, underlineType, isShowUnderline);
                }
                else
                {
                    Range range = this.GetFirstRange() as Range;
                    var backgroundColor = this.GetBackgroundColor();
                    var underlineColor = this.GetUnderLineColor();
                    var underLine = this.GetUnderLine();
                    // Restores the recorded values with the underline always written, so a mistake
                    // that was never initialised gets automatic shading and no underline.
                    this.SetRangeStyle(range, backgroundColor, underlineColor, underLine, true);
                }
            }
        }

        public override void UnmarkMistake(AddinHost host = AddinHost.None)
        {
            // The MistakeList entry is cast to this class, so every entry in that list must be a
            // WordAIPolishCorrectionMistake or the cast throws.
            base.UnmarkMistake();

            WordAIPolishCorrectionMistake mark = null;
            if (MistakeList?.Count > SelectIndex)
            {
                mark = (WordAIPolishCorrectionMistake)MistakeList[SelectIndex];
            }
            else
            {
                mark = this;
            }

            // Like MarkMistake, this checks only the selected entry's Range string but restores
            // this object's own range.
            if (mark.Range != null)
            {
                Range range = this.GetFirstRange() as Range;
                var backgroundColor = this.GetBackgroundColor();
                var underlineColor = this.GetUnderLineColor();
                var underLine = this.GetUnderLine();
                this.SetRangeStyle(range, backgroundColor, underlineColor, underLine, true);
            }
        }

        /// <summary>
        /// 设置IsShow
        /// </summary>
        public override void SetIsShow(object[] conditions = null)
        {
            bool condition;
            // The first condition's text is parsed as a bool, and only mistakes whose IsCorrect
            // equals it become visible. For example, "True" shows corrected mistakes. If the list
            // is missing or empty, or the text does not parse, IsShow is left unchanged.
            if (conditions != null && conditions.Length > 0 && bool.TryParse(conditions[0].ToString(), out condition))
            {
                this.IsShow = condition == IsCorrect;
            }
        }

        /// <summary>
        /// 对应差错类型判定是否执行为正确的执行序列
        /// </summary>
        /// <returns></returns>
        public override void SetIsCorrect(object[] conditions = null)
        {
            // Copies the first entry's state. An empty list leaves IsCorrect unchanged, but
            // MistakeList itself must not be null.
            if (MistakeList.Count > 0)
            {
                this.IsCorrect = MistakeList[0].IsCorrect;
            }
        }

        /// <summary>
        /// 将颜色 🔁 字符串颜色
        /// </summary>
        /// <param name="colorObj"></param>
        /// <returns></returns>
        private WdColor toWdColor(object colorObj)
        {
            // Parses the text as a packed ARGB integer and converts it to the OLE colour order
            // that Word expects.
            int codeInt = int.Parse(colorObj.ToString());
            Color c = Color.FromArgb(codeInt);
            return (WdColor)ColorTranslator.ToOle(c);
        }

        /// <summary>
        /// 获取当前图层的背景色
        /// </summary>
        /// <returns></returns>
        public WdColor GetBackgroundColor()
        {
            object c = null;
            // A boxed long cannot be unboxed directly as this int-based enum, so it is reparsed as
            // an int first. A missing key returns automatic.
            if (this.StyleDic.TryGetValue("Word.BackgroundColor", out c))
            {
                if (c != null || (c.GetType() == typeof(long) && (long)c > 0))
                {
                    var t = c.GetType();
                    if (t == typeof(long))
                    {
                        c = int.Parse(c.ToString());
                    }

                    return (WdColor)c;
                }
            }

            return WdColor.wdColorAutomatic;
        }

        /// <summary>
        /// 设置当前图层的背景色
        /// </summary>
        /// <param name="c"></param>
        public void SetBackgroundColor(WdColor c)
        {
            // Automatic is replaced with white before storing, so a restore writes explicit white
            // shading.
            if (c == WdColor.wdColorAutomatic)
            {
                c = WdColor.wdColorWhite;
            }

            this.StyleDic["Word.BackgroundColor"] = c;
        }

        /// <summary>
        /// 获取当前图层的下划线颜色
        /// </summary>
        /// <returns></returns>
        public WdColor GetUnderLineColor()
        {
            object c = null;
            if (this.StyleDic.TryGetValue("Word.UnderlineColor", out c))
            {
                if (c != null || (c.GetType() == typeof(long) && (long)c > 0))
                {
                    var t = c.GetType();
                    if (t == typeof(long))
                    {
                        c = int.Parse(c.ToString());
                    }

                    return (WdColor)c;
                }
            }

            return WdColor.wdColorAutomatic;
        }

        /// <summary>
        /// 设当前图层的下划线颜色
        /// </summary>
        /// <param name="c"></param>
        public void SetUnderlineColor(WdColor c)
        {
            // Stored as given, with no substitution for automatic.
            this.StyleDic["Word.UnderlineColor"] = c;
        }

        /// <summary>
        /// 获取当前图层的下划线
        /// </summary>
        /// <returns></returns>
        public WdUnderline GetUnderLine()
        {
            // Same retrieval rule as GetBackgroundColor: a long is turned into an int before the
            // cast, and a missing key gives no underline.
            object c = null;
            if (this.StyleDic.TryGetValue("Word.UnderlineType", out c))
            {
                if (c != null || (c.GetType() == typeof(long) && (long)c > 0))
                {
                    var t = c.GetType();
                    if (t == typeof(long))
                    {
                        c = int.Parse(c.ToString());
                    }

                    return (WdUnderline)c;
                }
            }

            return WdUnderline.wdUnderlineNone;
        }

        /// <summary>
        /// 设置当前图层的下划线
        /// </summary>
        /// <param name="u"></param>
        public void SetUnderLine(WdUnderline u)
        {
            this.StyleDic["Word.UnderlineType"] = u;
        }

        /// <summary>
        /// 获取Ranges
        /// </summary>
        /// <param name="types"></param>
        /// <returns></returns>
        public override object[] GetRanges(Type[] types)
        {
            // Returns the single stored range whatever types are requested.
            return new object[] { this.range };
        }

        /// <summary>
        /// 获取第一个Range
        /// </summary>
        public override object GetFirstRange()
        {
            return this.range;
        }

        /// <summary>
        /// 获取最后一个Range
        /// </summary>
        public override object GetLastRange()
        {
            return this.range;
        }

        /// <summary>
        /// 设置Ranges
        /// </summary>
        /// <param name="_ranges"></param>
        public override void SetRanges(Type[] types, object[] _ranges)
        {
            // Runs only for exactly one requested type. It records the range, its "start,end" text
            // and both positions; for example, a range from 10 to 25 becomes "10,25". The Range
            // string it sets is the non-null check that InitRange, MarkMistake, Modify and Ignore
            // rely on.
            if (types != null && types.Length == 1)
            {
                this.range = (Range)_ranges[0];
                this.Range = string.Format("{0},{1}", this.range.Start, this.range.End);
                this.PositionEnd = this.range.End;
                this.PositionStart = this.range.Start;
            }
        }

        /// <summary>
        /// 设置范围样式
        /// </summary>
        /// <param name="range"></param>
        private void SetRangeStyle(Range range, WdColor background, WdColor underlineColor, WdUnderline underline, bool isShowUnderline = true)
        {
            // A null range is skipped. The shading is always written, while the underline colour
            // and type are written only when asked for.
            if (range != null)
            {
                range.Font.Shading.BackgroundPatternColor = background;
                if (isShowUnderline)
                {
                    range.Font.UnderlineColor = underlineColor;
                    range.Font.Underline = underline;
                }
            }
        }

        /// <summary>
        /// 将颜色转化为 🔁 的Oel颜色
        /// </summary>
        /// <param name="color"></param>
        /// <param name="toWhite"></param>
        /// <returns></returns>
        private WdColor ToWdColor(Color color, bool toWhite = false)
        {
            // With toWhite set, the colour is blended over white using its alpha. Otherwise alpha
            // is ignored and the channels are packed as they are.
            if (toWhite)
            {
                return ToWdColor(color, Color.White);
            }
            else
            {
                // Packs red into the low byte, as Word expects. For example, R=0x12, G=0x34,
                // B=0x56 gives 0x563412.
                int rgbVal = color.R | (color.G << 8) | (color.B << 16);
                // The packed value fits in 24 bits, so the mask leaves it unchanged; it only
                // widens the value before the enum cast.
                return (WdColor)(rgbVal & 0xFFFFFFFF);
            }
        }

        /// <summary>
        /// 将颜色转化为 🔁 的Oel颜色,且转为浅化色
        /// </summary>
        /// <param name="color"></param>
        /// <param name="baseColor"></param>
        /// <returns></returns>
        private WdColor ToWdColor(Color color, Color baseColor)
        {
            int red = ComputeWhiteBase(color.R, baseColor.R, color.A); // click.Red * (click.Alpha / 255.0) + rgb.R * (1 - click.Alpha / 255.0);  
            int green = ComputeWhiteBase(color.G, baseColor.G, color.A);
            int blue = ComputeWhiteBase(color.B, baseColor.B, color.A);

            // Packs the three blended channels in the same red-lowest order as the other overload.
            int rgbVal = red | (green << 8) | (blue << 16);

            return (WdColor)(rgbVal & 0xFFFFFFFF);
        }

        /// <summary>
        /// Computes color + (base - color) * (1 - alpha/255) and truncates the result. Alpha 255
        /// keeps the colour, alpha 0 gives the base, and for example color 200, base 255, alpha 51
        /// gives 200 + 55 * 0.8 = 244.
        /// </summary>
        private int ComputeWhiteBase(byte color, byte baseColor, byte alpha)
        {
            int subC = baseColor - color;
            double a = 1.0 - (alpha / 255.0);
            return (int)(subC * a + color);
        }

        /// <summary>
        /// 上一个差错
        /// </summary>
        /// <param name="source"></param>
        public override void PrevMistake(SelectMistakeSource source = SelectMistakeSource.Button)
        {
            // Only the lower bound is clamped, before the SelectIndex setter refreshes the score
            // and change view.
            SelectIndex = Math.Max(SelectIndex - 1, 0);
            if (SelectIndex < 0)
            {
                SelectIndex = 0;
            }

            // Checking and selecting the range also repaints it, through the IsChecked setter.
            this.SelectMistake();
        }

        /// <summary>
        /// 上一个差错
        /// </summary>
        /// <param name="mistake"></param>
        public void PrevMistake(WordCorrectionMistake mistake)
        {
            // Steps this object's SelectIndex down, clamped, but selects the mistake passed in.
            SelectIndex = Math.Max(SelectIndex - 1, 0);
            CheckSelectIndex();
            mistake.SelectMistake();
        }

        /// <summary>
        /// Setting IsChecked repaints the range before Word moves its selection there. The result
        /// is never set, so this returns false.
        /// </summary>
        public override bool SelectMistake(CorrectionMistake mistake = null, SelectMistakeSource source = SelectMistakeSource.Button)
        {
            bool result = false;
            this.IsChecked = true;
            Range range = this.GetFirstRange() as Range;
            if (range != null)
            {
                range.Select();
            }

            return result;
        }

        /// <summary>
        /// Clamps SelectIndex into 0..Count-1; for example, index 5 with 3 suggestions becomes 2.
        /// Each assignment goes through the setter and so refreshes the score and diff.
        /// </summary>
        private void CheckSelectIndex()
        {
            if (SelectIndex <= 0)
            {
                SelectIndex = 0;
            }
            else if (SelectIndex >= Suggestions.Count)
            {
                SelectIndex = Suggestions.Count - 1;
            }
        }

        /// <summary>
        /// 下一个差错
        /// </summary>
        /// <param name="source"></param>
        public override void NextMistake(SelectMistakeSource source = SelectMistakeSource.Button)
        {
            // With 3 suggestions at index 2, Math.Min keeps 2 and the setter does nothing. With no
            // suggestions the index briefly becomes -1, and CheckSelectIndex then resets it to 0.
            SelectIndex = Math.Min(SelectIndex + 1, Suggestions.Count - 1);
            CheckSelectIndex();
            this.SelectMistake();
        }

        /// <summary>
        /// 下一个差错
        /// </summary>
        /// <param name="mistake"></param>
        public void NextMistake(WordCorrectionMistake mistake)
        {
            // Advances the given mistake's own index and caps it at its last suggestion before
            // selecting it.
            mistake.SelectIndex++;
            if (mistake.SelectIndex >= mistake.Suggestions.Count)
            {
                mistake.SelectIndex = mistake.Suggestions.Count - 1;
            }
            mistake.SelectMistake();
        }

        /// <summary>
        /// 修复错误
        /// </summary>
        public override void FixMistakes( )
        {
            // Acts as a toggle. An uncorrected mistake gets its suggestion applied, and a
            // corrected one is reverted to the original word.
            Modify(this, IsCorrect);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="mistake"></param>
        /// <param name="init"></param>
        public void Modify(CorrectionMistake mistake, bool init)
        {
            if (mistake.Range != null)
            {
                Range range = mistake.GetFirstRange() as Range;

                // The flipped IsCorrect never equals init. For this class, the dispatch that
                // follows therefore always restores the recorded style before the text changes.
                mistake.IsCorrect = !init;
                mistake.DispatchMarkMistake(Confidence, new string[] { }, init, AddinHost.None);
                if (init)
                {
                    // Reverting writes the original word back and sets Fault, which SetIgnoreText
                    // maps to the Fault label.
                    range.Text = mistake.Word;
                    mistake.CorrectType = MistakeCorrectTypes.Fault;
                }
                else
                {
                    // Uses this object's SelectIndex even when another mistake is passed in. With
                    // no suggestions the range is emptied and the type becomes Delete.
                    range.Text = mistake.Suggestions.Count > 0 ? mistake.Suggestions[SelectIndex].Suggestion : "";
                    mistake.CorrectType = mistake.Suggestions.Count > 0 ? MistakeCorrectTypes.Replace : MistakeCorrectTypes.Delete;
                }


                // Publishes Replace when a suggestion is applied and Undo when the mistake is
                // reverted.
                ModifiedEventPublisher.Invoke(mistake, !init ? CorrectionMistakeModifiedEvents.Replace : CorrectionMistakeModifiedEvents.Undo);
            }
        }

        /// <summary>
        /// 忽略错误
        /// </summary>
        public override void IgnoreMistakes()
        {
            // Also a toggle: an uncorrected mistake is ignored, and an already corrected one is
            // undone.
            Ignore(this, IsCorrect);
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        public override void SetIgnoreText()
        {
            // Picks the ignore button label from CorrectType. Any other type leaves IgnoreText
            // unchanged.
            switch (CorrectType)
            {
                case MistakeCorrectTypes.Fault:
                    IgnoreText = "误报";
                    break;
                case MistakeCorrectTypes.Delete:
                    IgnoreText = "撤销删除";
                    break;
                case MistakeCorrectTypes.Replace:
                    IgnoreText = "撤销接受";
                    break;
                case MistakeCorrectTypes.InFault:
                    IgnoreText = "撤销误报";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 忽略
        /// </summary>
        /// <param name="mistake"></param>
        /// <param name="init"></param>
        private void Ignore(CorrectionMistake mistake, bool init)
        {
            if (mistake.Range != null)
            {
                // Flips IsCorrect and restores the style in the same way as Modify. Only the undo
                // branch changes text, and it writes into this object's own range field.
                mistake.IsCorrect = !init;
                mistake.DispatchMarkMistake(Confidence, new string[] { }, init, AddinHost.None);
                if (init)
                {
                    range.Text = mistake.Word;
                    mistake.CorrectType = MistakeCorrectTypes.Fault;
                }
                else
                {
                    // Ignoring leaves the text untouched and records InFault, whose label offers
                    // to undo the false-positive marking.
                    mistake.CorrectType = MistakeCorrectTypes.InFault;
                }

                ModifiedEventPublisher.Invoke(mistake, !init ? CorrectionMistakeModifiedEvents.Ignore : CorrectionMistakeModifiedEvents.Undo);
            }
        }

        #region 数据绑定
        /// <summary>
        /// 加载校审信息控件数据
        /// </summary>
        /// <param name="control"></param>
        public void ContentInitialized(FrameworkElement control)
        {
            CorrectionMistake data = control.DataContext as CorrectionMistake;

            var addBluSolidBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 40, 115, 255));
            var delRedSolidBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 245, 113, 113));
            TextBlock textBlock = null;
            // A TextBlock is filled directly, while a ContentControl gets a new wrapping TextBlock
            // as its content. Other element types are not handled.
            if (control is TextBlock)
            {
                textBlock = control as TextBlock;
                this.SuggestionLabel = textBlock;
            }
            else if (control is System.Windows.Controls.ContentControl)
            {
                System.Windows.Controls.ContentControl contentControl = control as System.Windows.Controls.ContentControl;
                textBlock = new TextBlock();
                textBlock.TextWrapping = TextWrapping.Wrap;
                contentControl.Content = textBlock;
                this.SuggestionLabel = contentControl;
            }

            // Clears earlier runs so that a re-render after a selection change replaces the diff
            // rather than appending to it.
            if (Suggestions != null && Suggestions.Any())
            {
                textBlock.Inlines.Clear();
                // Compares the original word with the selected suggestion, then builds the view
                // from ContentList one item at a time.
                this.DiffContent(Word, Suggestions[SelectIndex].Suggestion, Quadalor_Common.Models.Corrections.CorrectionMistakes.CorrectionMistakeModifiedCategories.Origin);

                foreach (var diffItem in ContentList)
                {
                    // AddRed shows as bold red and Add as blue. Del shows as blue text with a
                    // 2-pixel light red strikethrough, and any other category as plain text.
                    switch (diffItem.Category)
                    {
                        case Quadalor_Common.Models.Corrections.CorrectionMistakes.CorrectionMistakeModifiedCategories.AddRed:
                            textBlock.Inlines.Add(new Run() { Text = diffItem.Content, Foreground = System.Windows.Media.Brushes.Red, FontWeight = FontWeights.Black });
                            break;
                        case Quadalor_Common.Models.Corrections.CorrectionMistakes.CorrectionMistakeModifiedCategories.Add:
                            textBlock.Inlines.Add(new Run() { Text = diffItem.Content, Foreground = addBluSolidBrush });
                            break;
                        case Quadalor_Common.Models.Corrections.CorrectionMistakes.CorrectionMistakeModifiedCategories.Del:
                            System.Windows.Media.Pen redPen = new System.Windows.Media.Pen()
                            {
                                Brush = delRedSolidBrush,
                                Thickness = 2
                            };
                            TextDecoration deleteLine = new TextDecoration()
                            {
                                PenOffsetUnit = System.Windows.TextDecorationUnit.Pixel,
                                PenThicknessUnit = System.Windows.TextDecorationUnit.Pixel,
                                Pen = redPen,
                                Location = TextDecorationLocation.Strikethrough
                            };

                            Run delRun = new Run() { Text = diffItem.Content, Foreground = addBluSolidBrush };
                            delRun.TextDecorations.Add(deleteLine);
                            textBlock.Inlines.Add(delRun);
                            break;
                        default:
                            textBlock.Inlines.Add(new Run() { Text = diffItem.Content });
                            break;
                    }
                }
            }
        }
        #endregion

        #region 按钮状态控制
        /// <summary>
        /// 是否可上一条
        /// </summary>
        /// <returns></returns>
        private bool CanPrevMistake()
        {
            // The same test as the Prev command's CanExecuteFunc.
            return this.SelectIndex > 0;
        }

        /// <summary>
        /// 是否可下一条
        /// </summary>
        /// <returns></returns>
        private bool CanNextMistake()
        {
            // The same test as the Next command's CanExecuteFunc; Suggestions must not be null.
            return this.SelectIndex < (Suggestions.Count - 1) ;
        }
        #endregion
    }
}
