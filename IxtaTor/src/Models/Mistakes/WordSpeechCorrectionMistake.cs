/*
 * Models one speech-correction unit tied to a single Word Range: it stores that range, keeps a
 * copy of the range's original shading and underline in StyleDic, and repaints the range from the
 * theme settings and confidence level when it is checked, fixed or ignored. SelectIndex picks the
 * active suggestion; changing it refreshes ScoreText and rebuilds a WPF TextBlock that shows a
 * diff between Word and that suggestion. The constructor wires command objects so the UI can step
 * through suggestions, apply or ignore the unit, and hand over the label element. The expected
 * order is SetRanges to store the range, InitRange to save its formatting, then Mark/Unmark and
 * Modify/Ignore, which repaint or rewrite the text and publish modified events.
 */
using System;
using Color = System.Drawing.Color;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Office.Interop.Word;
using Serilog;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;
using Quadalor_Common.Util;
using WColors = Quadalor_Common.UI.Colors;
using System.Windows.Documents;
using System.Windows;
using Quadalor_Common.UI;
using Quadalor_Common.Models.Events;
using Quadalor_Common.Models.Configuration.Entities;

namespace IxtaTor.Models.Mistakes
{
    /// <summary>
    /// 文字语音纠错的错误
    /// </summary>
    public class WordSpeechCorrectionMistake : CorrectionMistake
    {
        /// <summary>
        /// 范围
        /// </summary>
        private Range range;

        /// <summary>
        /// 错误位置
        /// </summary>
        public override string Range { get; set; }

        /// <summary>
        /// Backing field for ScoreText; SetScoreText fills it from the selected suggestion's Score.
        /// </summary>
        private double scoreText;
        /// <summary>
        /// 显示评分文字
        /// </summary>
        public double ScoreText
        {
            get
            {
                return scoreText;
            }
            set
            {
                scoreText = value;
                // The string has to match the property name exactly, or bindings on ScoreText will
                // not refresh.
                NotifyPropertyChanged("ScoreText");
            }
        }
        /// <summary>
        /// 是否可用
        /// </summary>
        private bool enabled;
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                NotifyPropertyChanged("Enabled");
            }
        }
        /// <summary>
        /// Setting this repaints the Word range at once through MarkMistake(IsCorrect). Checked
        /// units get theme colours, and unchecked ones get their saved formatting back.
        /// </summary>
        public override bool IsChecked
        {
            get => base.IsChecked;
            set
            {                
                base.IsChecked = value;
                MarkMistake(IsCorrect);
            }
        }
        /// <summary>
        /// 建议文本标Visual元素
        /// </summary>
        private FrameworkElement suggestionLabel;
        /// <summary>
        /// Holds the element that ContentInitialized last filled: the TextBlock itself, or the
        /// ContentControl that hosts a generated TextBlock. SetSuggestionText uses it to redraw the
        /// diff.
        /// </summary>
        public FrameworkElement SuggestionLabel
        {
            get => suggestionLabel;
            set
            {
                suggestionLabel = value;
            }
        }
        public override int SelectIndex
        {
            get => base.SelectIndex;
            set
            {
                // The refresh runs only on a real change, so assigning the current index again (as
                // CheckSelectIndex can) does not rebuild the score or the label.
                if (base.SelectIndex != value)
                {
                    base.SelectIndex = value;
                    // Both calls read Suggestions[SelectIndex], so the new index must be stored
                    // before they run.
                    SetScoreText();//设值信心度
                    SetSuggestionText();
                }
            }
        }
        /// <summary>
        /// 上一个错误
        /// </summary>
        private CommandBase<SelectMistakeSource> prevMistakeCommand;

        /// <summary>
        /// 下一个错误
        /// </summary>
        private CommandBase<SelectMistakeSource> nextMistakeCommand;
        /// <summary>
        /// 修改错误
        /// </summary>
        private CommandBase modifyMistakeCommand;
        /// <summary>
        /// 忽略错误
        /// </summary>
        private CommandBase ignoreMistakeCommand;
        /// <summary>
        /// 内容加载完成命令
        /// </summary>
        private CommandBase<FrameworkElement> contentInitializedCommand;
        /// <summary>
        /// 上一个错误
        /// </summary>
        public CommandBase<SelectMistakeSource> PrevMistakeCommand
        {
            get => prevMistakeCommand;
            set
            {
                prevMistakeCommand = value;
            }
        }
        /// <summary>
        /// 下一个错误
        /// </summary>
        public CommandBase<SelectMistakeSource> NextMistakeCommand
        {
            get => nextMistakeCommand;
            set
            {
                nextMistakeCommand = value;
            }
        }
        /// <summary>
        /// 应用错误
        /// </summary>
        public CommandBase ModifyMistakeCommand
        {
            get => modifyMistakeCommand;
            set
            {
                modifyMistakeCommand = value;
            }
        }
        /// <summary>
        /// 忽略错误
        /// </summary>
        public CommandBase IgnoreMistakeCommand
        {
            get => ignoreMistakeCommand;
            set
            {
                ignoreMistakeCommand = value;
            }
        }
        /// <summary>
        /// 内容加载完后执行命令
        /// </summary>
        public CommandBase<FrameworkElement> ContentInitializedCommand
        {
            get => contentInitializedCommand;
            set
            {
                contentInitializedCommand = value;
            }
        }
        /// <summary>
        ///修改建议的分数文字
        /// </summary>
        public void SetScoreText()
        {
            // An empty or null list leaves ScoreText as it is. The index itself is not
            // range-checked here, so callers must keep it within Suggestions.
            if (Suggestions != null && Suggestions.Any())
            {
                ScoreText = this.Suggestions[SelectIndex].Score;
            }
        }
        public void SetSuggestionText()
        {
            // This does nothing until ContentInitialized has run once and stored a label element.
            if (SuggestionLabel != null)
            {
                ContentInitialized(SuggestionLabel);
            }
        }
        /// <summary>
        /// enabled is set on the field, so no change notification fires during construction. Prev
        /// and Next get can-execute checks tied to SelectIndex bounds; Modify and Ignore get only
        /// actions.
        /// </summary>
        public WordSpeechCorrectionMistake() : base()
        {
            enabled = true;
            PrevMistakeCommand = new CommandBase<SelectMistakeSource>();
            NextMistakeCommand = new CommandBase<SelectMistakeSource>();
            ModifyMistakeCommand = new CommandBase();
            IgnoreMistakeCommand = new CommandBase();
            ContentInitializedCommand = new CommandBase<FrameworkElement>();
            PrevMistakeCommand.CanExecuteFunc = CanSelectPrevMistake;
            PrevMistakeCommand.CommandAction = PrevMistake;
            NextMistakeCommand.CanExecuteFunc = CanSelectNextMistake;
            NextMistakeCommand.CommandAction = NextMistake;
            ModifyMistakeCommand.CommandAction = FixMistakes;
            IgnoreMistakeCommand.CommandAction = IgnoreMistakes;
            ContentInitializedCommand.CommandAction = ContentInitialized;
        }

        /// <summary>
        /// 初始化范围
        /// </summary>
        /// <param name="host"></param>
        public override void InitRange(AddinHost host)
        {
            // The Range text is filled by SetRanges, so this runs only after a range has been
            // stored. It saves the current formatting before any marking, which lets UnmarkMistake
            // restore it later.
            if(Range!=null)
            {
                base.InitRange(host);
                // GetFirstRange returns the private range field that SetRanges assigned.
                Range range = (Range)GetFirstRange();
                //初始化word颜色属性
                SetBackgroundColor(range.Font.Shading.BackgroundPatternColor);
               // The background is saved through SetBackgroundColor, which turns automatic shading
               // into white; the underline colour and type are saved unchanged.
               SetUnderlineColor(range.Font.UnderlineColor);
                SetUnderLine(range.Font.Underline);
            }
        }
        /// <summary>
        /// 添加错误单元并调用后台方法标亮文本
        /// </summary>
        /// <param name="_confidence">错误置信度</param>
        /// <param name="_belongIds">所属集合Ids</param>
        /// <param name="_IsCorrect">只有单个纠正是是否纠错,如果出现单元有些是错误，有些不是,则改为null</param>
        public override void DispatchMarkMistake(MistakeCategoryTypes _confidence, string[] _belongIds,bool? _isCorrect,AddinHost host)
        {
            // Modify and Ignore set IsCorrect to !init and then pass init. With init false, for
            // example, IsCorrect becomes true and false is passed, so the values differ and the
            // range is unmarked.
            if(_isCorrect==IsCorrect)
            {
                //设置未修改前的错误样式
                MarkMistake(IsCorrect, host);
            }
            else
            {
                //设置修改后的样式，可忽略显示下划线
                UnmarkMistake(host);
            }
            
        }
        /// <summary>
        /// 标亮错误
        /// </summary>
        /// <param name="isFix">是否修正</param>
        /// <param name="host"></param>
        public override void MarkMistake(bool isFix,AddinHost host = AddinHost.Word)
        {
            // The base state is updated first. The entry picked below is used only to decide
            // whether to style; the range that gets painted is this unit's own first range.
            base.MarkMistake(isFix);
            CorrectionMistake mistake;
            // A null MistakeList makes the null-conditional comparison false and falls back to
            // this. With Count 2, SelectIndex 1 picks entry [1], while SelectIndex 2 falls back to
            // this.
            if (MistakeList?.Count > SelectIndex)
            {
                mistake = MistakeList[SelectIndex];
            }
            else
            {
                mistake = this;
            }
            if (mistake?.Range != null)
            {
                // If the settings object is not a SettingRoot, or the unit is unchecked, the else
                // branch restores the saved formatting instead of applying theme colours.
                SettingRoot setting = SettingHelper.setting as SettingRoot;
                //全部设置完之后
                if (setting != null && IsChecked)
                {//选择修改                   
                    // These defaults are the corrected-theme colour blended over white,
                    // CorrectedColor and a thick underline. They stay in effect for a fixed
                    // DELETE-type unit, which skips the block below.
                    WdColor fontColor= ToWdColor(setting.Custom.Theme.CorrectedistakeLevelColor.GetSelectColor(""), Color.White);
                    WdColor backColor= ToWdColor(WColors.CorrectedColor);
                    WdUnderline underline = WdUnderline.wdUnderlineThick;
                    bool isShowLine = true;//自定义颜色反选无下划线

                    //是否修正
                    if (isFix)
                    {
                        if (this.CorrectType != MistakeCorrectTypes.DELETE)
                        {
                            //设置修正样式
                            fontColor = ToWdColor(setting.Custom.Theme.CorrectedistakeLevelColor.GetSelectColor(""), Color.White);
                            backColor = ToWdColor(WColors.CorrectedColor);
                            // IsDefault decides the underline. A default theme colour draws it,
                            // while a custom colour leaves the range's existing underline
                            // untouched.
                            isShowLine = setting.Custom.Theme.CorrectedistakeLevelColor.IsDefault();
                        }
                    }
                    else
                    {
                        // Each confidence level takes its own theme colour. RISK reuses the HIGH
                        // background constant, and any other value falls back to the corrected
                        // colour with the delete-selected constant.
                        switch (Confidence)
                        {
                            case MistakeCategoryTypes.HIGH:
                                fontColor = ToWdColor(setting.Custom.Theme.HighMistakeLevelColor.GetSelectColor(""), Color.White);
                                backColor = ToWdColor(WColors.CONFIDENCE_HIGH_COLOR);
                                isShowLine = setting.Custom.Theme.HighMistakeLevelColor.IsDefault();
                                break;
                            case MistakeCategoryTypes.NORMAL:
                                fontColor = ToWdColor(setting.Custom.Theme.NormalMistakeLevelColor.GetSelectColor(""), Color.White);
                                backColor = ToWdColor(WColors.CONFIDENCE_NORMAL_COLOR);
                                isShowLine = setting.Custom.Theme.NormalMistakeLevelColor.IsDefault();
                                break;
                            case MistakeCategoryTypes.LOW:
                                fontColor = ToWdColor(setting.Custom.Theme.LowMistakeLevelColor.GetSelectColor(""), Color.White);
                                backColor = ToWdColor(WColors.CONFIDENCE_LOW_COLOR);
                                isShowLine = setting.Custom.Theme.LowMistakeLevelColor.IsDefault();
                                break;
                            case MistakeCategoryTypes.CUSTOM:
                                fontColor = ToWdColor(setting.Custom.Theme.CustomMistakeLevelColor.GetSelectColor(""), Color.White);
                                backColor = ToWdColor(WColors.CONFIDENCE_CUSTOM_COLOR);
                                isShowLine = setting.Custom.Theme.CustomMistakeLevelColor.IsDefault();
                                break;
                            case MistakeCategoryTypes.RISK://风险错误
                                fontColor = ToWdColor(setting.Custom.Theme.RiskMistakeLevelColor.GetSelectColor(""), Color.White);
                                backColor = ToWdColor(WColors.CONFIDENCE_HIGH_COLOR);
                                isShowLine = setting.Custom.Theme.RiskMistakeLevelColor.IsDefault();
                                break;
                            default:
                                //反选色
                                fontColor = ToWdColor(setting.Custom.Theme.CorrectedistakeLevelColor.GetSelectColor(""), Color.White);
                                backColor = ToWdColor(WColors.yccColorDeleteSelected);
                                isShowLine = setting.Custom.Theme.CorrectedistakeLevelColor.IsDefault();
                                break;
                        }                        
                    }
                    // SetRangeStyle puts its first colour into shading and its second into
                    // underline colour, so the theme colour here becomes the shading. When
                    // isShowLine is false, only the shading changes.
                    Range range = (Range)GetFirstRange();
                    SetRangeStyle(range, fontColor, backColor, underline, isShowLine);
                }
                else
                {
                    // These are the values InitRange saved. If nothing was saved, the getters
                    // return automatic colour and no underline.
                    Range range = (Range)GetFirstRange();
                    WdColor backColor = GetBackgroundColor();
                    WdColor undlerColor = GetUnderLineColor();
                    WdUnderline underline = GetUnderLine();
                    SetRangeStyle(range, backColor, undlerColor, underline);
                }
            }
        }
        /// <summary>
        /// 取消错误标亮
        /// </summary>
        /// <param name="host"></param>
        public override void UnmarkMistake(AddinHost host = AddinHost.Word)
        {

            // Base state is cleared first. The list entry must be of this type, or the explicit
            // cast throws InvalidCastException.
            base.UnmarkMistake();
            WordSpeechCorrectionMistake mistake = null;
            if (MistakeList?.Count > SelectIndex) mistake = (WordSpeechCorrectionMistake)MistakeList[SelectIndex];
            else mistake = this;
            // Only the null check uses the chosen entry; the saved formatting is written back onto
            // this unit's range.
            if (mistake.Range != null)
            {               
                Range range = (Range)GetFirstRange();
                //取得修改前保存的的样式
                WdColor backColor = GetBackgroundColor();
                WdColor undlerColor = this.GetUnderLineColor();
                WdUnderline underline = this.GetUnderLine();
                SetRangeStyle(range, backColor, undlerColor, underline);
            }
        }
        /// <summary>
        /// 设置树节点是否展示
        /// </summary>
        /// <param name="conditions">{是否正确}</param>
        public override void SetIsShow(object[] conditions = null)
        {
            // Only the first condition counts, parsed from its string form, so true or "True"
            // shows units whose IsCorrect is true. An empty array or an unparsable value leaves
            // IsShow unchanged.
            bool matchCorrect;
            if (conditions.Length > 0 && bool.TryParse(conditions[0].ToString(), out matchCorrect))
            {
                IsShow = matchCorrect == IsCorrect;
            }
        }
        public override void SetIsCorrect(object[] conditions = null)
        {
            // IsCorrect is copied from the first list entry and the conditions are not read. An
            // empty list leaves IsCorrect as it is.
            if (MistakeList.Count > 0)
            {
                IsCorrect = MistakeList[0].IsCorrect;
            }
        }
        /// <summary>
        /// 转WdColor，否则存在设置值错误问题
        /// </summary>
        /// <param name="colorObj"></param>
        /// <returns></returns>
        private WdColor toWdColor(object colorObj)
        {
            // The value is read as a signed ARGB int; for example -65536 is opaque red. ToOle then
            // packs it as R | G<<8 | B<<16, which gives 255 for that red.
            int argb = int.Parse(colorObj.ToString());
            var color = System.Drawing.Color.FromArgb(argb);
            return (WdColor)System.Drawing.ColorTranslator.ToOle(color);
        }
        #region Word专属属性
        /// <summary>
        /// 获取标记的背景颜色
        /// </summary>
        /// <returns></returns>
        public WdColor GetBackgroundColor()
        {
            object color;
            // A missing key yields wdColorAutomatic. A stored long is first turned into an int,
            // because unboxing a boxed long straight to the int-based enum would throw
            // InvalidCastException.
            if (StyleDic.TryGetValue("Word.BackgroundColor", out color))
            {
                if (color != null || color.GetType() == typeof(long) && (long)color > 0L)
                {
                    if (color.GetType() == typeof(long))
                    {
                        color = int.Parse(color.ToString());
                    }
                    return (WdColor)color;

                }
            }
            return WdColor.wdColorAutomatic;
        }
        /// <summary>
        /// 设置标记的背景颜色
        /// </summary>
        /// <returns></returns>
        public void SetBackgroundColor(WdColor c)
        {
            // Automatic shading is stored as white, so restoring a range that had automatic
            // shading paints it explicitly white.
            if (c == WdColor.wdColorAutomatic)
            {
                c = WdColor.wdColorWhite;
            }
            StyleDic["Word.BackgroundColor"] = c;
        }
        /// <summary>
        /// 获取标记的下划线颜色
        /// </summary>
        /// <returns></returns>
        public WdColor GetUnderLineColor()
        {
            object color;
            if (StyleDic.TryGetValue("Word.UnderlineColor", out color))
            {
                if (color != null || color.GetType() == typeof(long) && (long)color > 0L)
                {
                    if (color.GetType() == typeof(long))
                    {
                        color = int.Parse(color.ToString());
                    }
                    return (WdColor)color;
                }
            }
            return WdColor.wdColorAutomatic;
        }
        /// <summary>
        /// 设置标记的下划线颜色
        /// </summary>
        /// <returns></returns>
        public void SetUnderlineColor(WdColor c)
        {
            // Stored as given; unlike the background, automatic is kept as automatic.
            StyleDic["Word.UnderlineColor"] = c;
        }
        /// <summary>
        /// 获取下划线
        /// </summary>
        /// <returns></returns>
        public WdUnderline GetUnderLine()
        {
            object color;
            if (StyleDic.TryGetValue("Word.UnderlineType", out color))
            {
                // The same lookup pattern as the colour getters, with wdUnderlineNone when nothing
                // was saved.
                if (color != null || color.GetType() == typeof(long) && (long)color > 0L)
                {
                    if (color.GetType() == typeof(long))
                    {
                        color = int.Parse(color.ToString());
                    }
                    return (WdUnderline)color;
                }
            }
            return WdUnderline.wdUnderlineNone;
        }
        /// <summary>
        /// 设置下划线
        /// </summary>
        /// <param name="u"></param>
        public void SetUnderLine(WdUnderline u)
        {
            // Stored unchanged; GetUnderLine reads it back under the same key.
            StyleDic["Word.UnderlineType"] = u;
        }
        #endregion
        /// <summary>
        /// 获取单元的所有范围
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override object[] GetRanges(Type[] type)
        {
            // A unit covers exactly one range, so the type argument is not consulted and the
            // one-element array holds the stored range.
            return new object[] { this.range };
        }
        /// <summary>
        /// 获取单元的第一个范围
        /// </summary>
        /// <returns></returns>
        public override object GetFirstRange()
        {
            return this.range;
        }
        /// <summary>
        /// 获取单元的最后一个范围
        /// </summary>
        /// <returns></returns>
        public override object GetLastRange()
        {
            return this.range;
        }
        /// <summary>
        /// 保存范围
        /// </summary>
        /// <param name="type"></param>
        /// <param name="ranges"></param>
        public override void SetRanges(Type[] type, object[] ranges)
        {
            // Only a single-type call stores a range. With Start 10 and End 14, Range becomes
            // "10,14" and the positions become 10 and 14, taken at this moment.
            if (type!=null&&type.Length==1)
            {
                this.range = (Range)ranges[0];
                Range = $"{this.range.Start},{this.range.End}";
                PositionEnd = this.range.End;
                PositionStart = this.range.Start;
            }
        }
        /// <summary>
        /// 高亮范围
        /// </summary>
        /// <param name="range">范围对象</param>
        /// <param name="background">背景色</param>
        /// <param name="underlineColor">下划线色</param>
        /// <param name="underline">下划线样式</param>
        /// <param name="isShowUnderline">是否显示下划线</param>
        private void SetRangeStyle(Range range, WdColor background, WdColor underlineColor, WdUnderline underline, bool isShowUnderline = true)
        {
            // A null range is skipped. Shading is written in every other case, while underline
            // colour and type are written only when isShowUnderline is true.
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
        /// Without toWhite, alpha is ignored and the channels are packed into Word's BGR order; for
        /// example R 255, G 0, B 0 gives 255. The packed value fits in 24 bits, so the mask leaves
        /// it unchanged.
        /// </summary>
        private WdColor ToWdColor(Color color, bool toWhite = false)
        {
            if (toWhite)
            {
                return ToWdColor(color, Color.White);
            }
            else
            {
                return (WdColor)(((int)color.R + ((int)color.G << 8) + ((int)color.B << 16)) & 4294967295);
            }
        }
        /// <summary>
        /// Each channel is blended toward baseColor by the colour's alpha before packing, so a
        /// translucent theme colour is shown as it would look over that base.
        /// </summary>
        private WdColor ToWdColor(Color color, Color baseColor)
        {
            int r = ComputeWhiteBase(color.R, baseColor.R, color.A);
            int g = ComputeWhiteBase(color.G, baseColor.G, color.A);
            int b = ComputeWhiteBase(color.B, baseColor.B, color.A);
            return (WdColor)((r + (g << 8) + (b << 16)) & 4294967295);
        }
        /// <summary>
        /// 计算叠加白色背景部分色值
        /// </summary>
        /// <param name="color"></param>
        /// <param name="baseColor"></param>
        /// <param name="alpha"></param>
        private int ComputeWhiteBase(byte color, byte baseColor, byte alpha)
        {
            // The result is color + (base - color) * (1 - alpha/255), truncated by the int cast.
            // Alpha 255 keeps the channel, alpha 0 gives the base channel, and alpha near 128
            // lands about halfway.
            int delta = baseColor - color;
            double ratio = (1 - alpha / 255.0);
            return (int)(delta * ratio + color);
        }
        /// <summary>
        /// 选择前一个错误
        /// </summary>
        public override void PrevMistake(SelectMistakeSource source = SelectMistakeSource.Tree)
        {
            // The index is clamped to 0 before the setter's score and diff refresh reads it.
            SelectIndex = Math.Max(SelectIndex - 1, 0);
            if (SelectIndex < 0) SelectIndex = 0;
            // SelectMistake then checks the unit, which repaints it, and moves Word's selection to
            // its range.
            SelectMistake();
        }
        /// <summary>
        /// 选择前一个错误
        /// </summary>
        public void PrevMistake(WordCorrectionMistake mistake)
        {
            // This overload steps another unit's index. The decrement can briefly assign -1 before
            // the clamp puts it back to 0.
            mistake.SelectIndex--;
            if (mistake.SelectIndex < 0) mistake.SelectIndex = 0;
            mistake.SelectMistake();
        }
        /// <summary>
        /// 选中错误
        /// </summary>
        public override bool SelectMistake(CorrectionMistake mistake = null, SelectMistakeSource source = SelectMistakeSource.Tree)
        {
            // result is never changed, so this returns false on every path. Setting IsChecked
            // repaints the range before Select moves the cursor onto it.
            bool result = false;
            IsChecked = true;
            Range range = (Range)GetFirstRange();
            if (range != null)
            {
                range.Select();
            }
            return result;
        }
        /// <summary>
        /// 检测选择索引
        /// </summary>
        private void CheckSelectIndex()
        {
            // Clamps SelectIndex into 0..Count-1. Count 3 with index 5 becomes 2; an empty list
            // makes the first branch set 0.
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
        /// 选中下一个错误
        /// </summary>
        public override void NextMistake(SelectMistakeSource source = SelectMistakeSource.Tree)
        {
            // Min keeps the step inside the list. With an empty list this gives -1, which
            // CheckSelectIndex then moves back to 0; the setter's refresh skips empty lists, so
            // the -1 is never used as an index.
            SelectIndex = Math.Min(SelectIndex + 1, Suggestions.Count - 1);
            CheckSelectIndex();
            SelectMistake();
        }

        /// <summary>
        /// 选中下一个错误
        /// </summary>
        public void NextMistake(WordCorrectionMistake mistake)
        {
            // The same clamped step for another unit. An index already at the end is incremented
            // and then set back to Count-1.
            mistake.SelectIndex++;
            if (mistake.SelectIndex >= mistake.Suggestions.Count) mistake.SelectIndex = mistake.Suggestions.Count - 1;
            mistake.SelectMistake();
        }
        /// <summary>
        /// 修改错误
        /// </summary>
        public override void FixMistakes()
        {
            // Passing the current IsCorrect makes this a toggle: an unfixed unit gets its
            // suggestion, and a fixed one gets its original Word back.
            Modify(this, IsCorrect);
        }
        /// <summary>
        /// 修改错误
        /// </summary>
        /// <param name="mistake">错误单元</param>
        /// <param name="init">初始状态</param>
        public void Modify(CorrectionMistake mistake, bool init)
        {
            // The Range text is set only by SetRanges, so a unit without a stored range is left
            // untouched.
            if (mistake.Range != null)
            {
                Range range = (Range)mistake.GetFirstRange();
                // IsCorrect is flipped before DispatchMarkMistake so the restyle runs against the
                // new state, and before the text is replaced.
                mistake.IsCorrect = !init;
                mistake.DispatchMarkMistake(this.Confidence, new string[] { }, init, AddinHost.Word);
                if (init)
                {
                    // Undoing a change writes the original Word text back and resets CorrectType
                    // to NULL.
                    range.Text = mistake.Word;
                    mistake.CorrectType = MistakeCorrectTypes.NULL;
                    //重置修改类型
                }
                else
                {
                    // The suggestion is chosen with this unit's SelectIndex. With no suggestions
                    // the range text is cleared and the type becomes DELETE; otherwise the type
                    // becomes ACCEPT.
                    range.Text = mistake.Suggestions.Count > 0 ? mistake.Suggestions[SelectIndex].Suggestion : "";
                    mistake.CorrectType = mistake.Suggestions.Count > 0 ? MistakeCorrectTypes.ACCEPT : MistakeCorrectTypes.DELETE;
                }
                //更新树节点状态
                ModifiedEventPublisher(mistake, (init ? CorrectionMistakeModifiedEvents.ModifiedInit : CorrectionMistakeModifiedEvents.ModifiedFixed));
            }
        }
        /// <summary>
        /// 忽理错误
        /// </summary>
        public override void IgnoreMistakes()
        {
            // This toggles too: IsCorrect false marks the unit ignored, and true undoes the
            // ignore.
            Ignore(this, IsCorrect);
        }
        /// <summary>
        /// 修改或取消文本时同步修改操作按纽文字
        /// </summary>
        public override void SetIgnoreText()
        {
            // Maps each correction state to the label for the ignore/undo button. Any other
            // CorrectType leaves IgnoreText unchanged.
            switch (CorrectType)
            {
                case MistakeCorrectTypes.NULL:
                    IgnoreText = "误报";
                    break;
                case MistakeCorrectTypes.DELETE:
                    IgnoreText = "撤销删除";
                    break;
                case MistakeCorrectTypes.ACCEPT:
                    IgnoreText = "撤销接受";
                    break;
                case MistakeCorrectTypes.IGNORE:
                    IgnoreText = "撤销误报";
                    break;
            }
        }

        /// <summary>
        /// 忽略错误项
        /// </summary>
        /// <param name="mistake">错误单元</param>
        /// <param name="init">初始状态</param>
        private void Ignore(CorrectionMistake mistake, bool init)
        {
            // Ignoring changes only CorrectType and styling, not the text. Undoing writes Word
            // back into this unit's range and resets the type to NULL.
            if (mistake.Range != null)
            {
                mistake.IsCorrect = !init;
                mistake.DispatchMarkMistake(this.Confidence, new string[] { }, init, AddinHost.Word);
                if (init)
                {
                    this.range.Text = mistake.Word;
                    mistake.CorrectType = MistakeCorrectTypes.NULL;
                    //重置修改类型
                }
                else
                {
                    mistake.CorrectType = MistakeCorrectTypes.IGNORE;
                }
                // The event tells listeners whether the unit returned to its initial state or was
                // ignored.
                ModifiedEventPublisher(mistake, (init ? CorrectionMistakeModifiedEvents.ModifiedInit : CorrectionMistakeModifiedEvents.ModifiedIgnore));              
            }
        }
        /// <summary>
        /// 联合错误内容加载完成后执行
        /// </summary>
        /// <param name="control"></param>
        public void ContentInitialized(FrameworkElement control)
        {
            CorrectionMistake mistake = control.DataContext as CorrectionMistake;
            // Fixed colours for the label: a blue for unchanged and removed text and a light red
            // for the strikethrough.
            Brush baseBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 40, 115, 255));
            Brush deleteBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 245, 113, 113));
            TextBlock textBlock = null;
            // A TextBlock is used as it is. A ContentControl gets a new wrapping TextBlock as its
            // Content, so each call through SetSuggestionText replaces the previous one.
            if (control is TextBlock)
            {
                textBlock = control as TextBlock;
                this.SuggestionLabel = textBlock;
            }
            else if (control is ContentControl)
            {
                ContentControl contentControl = control as ContentControl;
                textBlock = new TextBlock();
                textBlock.TextWrapping = TextWrapping.Wrap;
                contentControl.Content = textBlock;
                SuggestionLabel = contentControl;
            }
            if (Suggestions != null && Suggestions.Any()
    )
            {
                // Clearing first stops repeated calls on the same TextBlock from appending a
                // second set of runs.
                textBlock.Inlines.Clear();//手动调上如果已经加载了几个Run
                // The loop below reads ContentList, so the diff between Word and the selected
                // suggestion has to be computed first.
                base.DiffContent(Word, this.Suggestions[SelectIndex].Suggestion, CorrectionMistakeModifiedCategories.MODIFIED);
                foreach (var item in this.ContentList)
                {
                    // ADD segments are bold red, REMOVE segments are blue, DELETE segments are
                    // blue with a red strikethrough, and any other category is plain text.
                    switch (item.Category)
                    {
                        case CorrectionMistakeModifiedCategories.ADD:
                            textBlock.Inlines.Add(new Run() { Text = item.Content, Foreground = Brushes.Red, FontWeight = FontWeights.Black });
                            break;
                        case CorrectionMistakeModifiedCategories.REMOVE:
                            textBlock.Inlines.Add(new Run() { Text = item.Content, Foreground = baseBrush });
                            break;
                        case CorrectionMistakeModifiedCategories.DELETE:
                            // The pen and decoration use pixel units, so the strikethrough stays 2
                            // pixels thick at any font size.
                            Pen pen = new Pen() { Brush = deleteBrush, Thickness = 2 };
                            TextDecoration td = new TextDecoration()
                            {
                                PenOffsetUnit = TextDecorationUnit.Pixel,
                                PenThicknessUnit = TextDecorationUnit.Pixel,
                                Pen = pen,
                                Location = TextDecorationLocation.Strikethrough
                            };
                            Run run = new Run() { Text = item.Content, Foreground = baseBrush };
                            run.TextDecorations.Add(td);
                            textBlock.Inlines.Add(run);
                            break;
                        default:
                            textBlock.Inlines.Add(new Run() { Text = item.Content });
                            break;
                    }
                }
            }
        }
        #region 解决分发器静态调用问题
        /// <summary>
        /// Drives the Prev command: enabled only when SelectIndex is above 0.
        /// </summary>
        private bool CanSelectPrevMistake()
        {
            return SelectIndex > 0;
        }
        /// <summary>
        /// Drives the Next command. With Count 3, index 2 disables it; an empty list gives -1,
        /// which also disables it.
        /// </summary>
        private bool CanSelectNextMistake()
        {
            return SelectIndex < Suggestions.Count - 1;
        }
        #endregion
    }
}
