/*
 * A CorrectionMistake bound to an Office text range, able to style that text to show the mistake
 * and later restore it. When host is Powerpoint the code works on Range, setting font colour,
 * bold, italic and underline. When host is Word it works on Range2, setting highlight, underline
 * colour and style, and size. InitRange has to run before the first MarkMistake, because it takes
 * the snapshot of the original formatting that UnmarkMistake writes back. MarkMistake picks a
 * style from Confidence, or on a fix applies the corrected style and may replace the text.
 * SelectMistake brings the owning slide and shape into focus before selecting a range.
 */
using Microsoft.Office.Core;
using System;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.UI;
using Serilog;

namespace IxtaTor.Models.Mistakes
{
    public class PowerPointCorrectionMistake : CorrectionMistake
    {
        // 删除幻灯片后，为了保证不重复获取到相同的mistake
        // 并且删除不保存在blackList中的mistake避免重复获取引起冲突（页脚数字），存储position
        public int slidePosition;

        #region  处理ppt文本中的错误
        /// <summary>
        /// Packs the colour with red in the lowest byte, the layout Office RGB values use. For
        /// example, R=255, G=128, B=0 gives 255 | (128&lt;&lt;8) = 0x0080FF = 33023. Alpha is
        /// dropped, and the mask keeps only 24 bits.
        /// </summary>
        private int ToColor(System.Drawing.Color color)
        {
            int intRGB = (color.R | (color.G << 8) | (color.B << 16));
            return intRGB & 0xffffff;
        }

        public int BkgndColor { get; set; }            //背景色
        public int UnderLineColor { get; set; }        //底划线颜色
        public MsoTextUnderlineType UnderlineType { get; set; }            //底划线类型
        public float size { get; set; }                //文本字号
        public Microsoft.Office.Interop.PowerPoint.Slide Slide { get; set; }        //幻灯片
        public Microsoft.Office.Interop.PowerPoint.Shape Shape { get; set; }        //当前文本的Shape
        public TextRange2 Range2 { get; set; }       //文本高亮
        public int FontColor { get; set; }        //文本颜色
        public Microsoft.Office.Interop.PowerPoint.TextRange Range { get; set; }       //文本所在区域句柄

        public MsoTriState Bold { get; set; }          //粗体  MsoTriState ==> MsoTrue,MsoFalse
        public MsoTriState Italic { get; set; }        //斜体
        public MsoTriState UnderLine { get; set; }     //底划线


        //初始化文本句柄
        public override void InitRange(AddinHost host)
        {
            base.InitRange(host);

            var isPowerpoint = host == AddinHost.Powerpoint;

            // Stops early when the range for the chosen host is missing. The snapshot fields then
            // keep their defaults, which UnmarkMistake later writes back.
            if ((isPowerpoint && Range == null) || (host == AddinHost.Word && Range2 == null))
                return;

            if (isPowerpoint)
            {
                // Any RGB at or below zero is stored as 0, which is black in this encoding.
                FontColor = Range.Font.Color.RGB > 0 ? Range.Font.Color.RGB : 0;   //默认设置为黑色
                size = Range.Font.Size;
                Bold = Range.Font.Bold;
                Italic = Range.Font.Italic;
                UnderLine = Range.Font.Underline;
            }
            else
            {
                // The Word branch records only size, highlight, underline colour and underline
                // style. Bold, italic and font colour are not captured here.
                size = Range2.Font.Size;
                // Zero or negative values are stored as 0. UnmarkMistake reads 0 as "no stored
                // colour" and falls back to white.
                BkgndColor = Range2.Font.Highlight.RGB > 0 ? Range2.Font.Highlight.RGB : 0;
                UnderLineColor = Range2.Font.UnderlineColor.RGB > 0 ? Range2.Font.UnderlineColor.RGB : 0;
                UnderlineType = Range2.Font.UnderlineStyle;
            }
        }

        //高亮，点击后做的操作
        public override void MarkMistake(bool isFix, AddinHost host)
        {
            base.MarkMistake(isFix, host);
            Log.Debug("标记错误：{0}，是否处理：{1}", this.ToString(), this.IsCorrect);

            #region 改变ppt中文本的字号颜色

            var isPowerpoint = host == AddinHost.Powerpoint;
            // Uses the same guard as InitRange: no formatting is touched when the range for this
            // host is absent.
            if ((isPowerpoint && Range == null) || (host == AddinHost.Word && Range2 == null))
                return;

            // Set only after the guard passes, so a mistake without a range is never flagged as
            // shown.
            this.IsShow = true;

            if (isFix)
            {
                // On a fix, Style mistakes get no formatting change and no text change here.
                if (CorrectType != MistakeCorrectTypes.Style)
                {
                    if (isPowerpoint)
                    {
                        this.Range.Font.Color.RGB = ToColor(Colors.CorrectedColor);
                        this.Range.Font.Bold = Microsoft.Office.Core.MsoTriState.msoTrue;
                        this.Range.Font.Italic = Microsoft.Office.Core.MsoTriState.msoTrue;
                        this.Range.Font.Underline = Microsoft.Office.Core.MsoTriState.msoTrue;
                    }
                    else
                    {
                        this.Range2.Font.Highlight.RGB = ToColor(Colors.yccColorSuggestSelected);
                        this.Range2.Font.UnderlineColor.RGB = ToColor(Colors.CorrectedColor);
                        this.Range2.Font.UnderlineStyle = MsoTextUnderlineType.msoUnderlineHeavyLine;
                        // Rewrites the size recorded by InitRange, keeping the original size while
                        // the highlight and underline change.
                        this.Range2.Font.Size = size;
                    }

                    // Only Wrong mistakes get their text replaced. Styling is applied first, then
                    // the text is swapped.
                    if (this.CorrectType == MistakeCorrectTypes.Wrong)
                    {
                        if (isPowerpoint)
                        {
                            // The first suggestion is used. With an empty suggestion list the
                            // range text becomes an empty string.
                            Range.Text = (this.Suggestions.Count > 0) ? this.Suggestions[0].Suggestion : "";
                        }
                        else
                        {
                            Range2.Text = (this.Suggestions.Count > 0) ? this.Suggestions[0].Suggestion : "";
                        }
                    }
                }
            }
            else
            {
                // Confidence chooses the colour. In Word the _LIGHT colour becomes the highlight
                // and the full colour the underline. Any Confidence value outside these four cases
                // leaves the text unstyled.
                switch (this.Confidence)
                {
                    case MistakeCategoryTypes.High:
                        if (isPowerpoint)
                        {
                            this.Range.Font.Color.RGB = ToColor(Colors.CONFIDENCE_HIGH_COLOR);
                            this.Range.Font.Bold = Microsoft.Office.Core.MsoTriState.msoTrue;
                            this.Range.Font.Italic = Microsoft.Office.Core.MsoTriState.msoTrue;
                            this.Range.Font.Underline = Microsoft.Office.Core.MsoTriState.msoTrue;
                        }
                        else
                        {
                            this.Range2.Font.Highlight.RGB = ToColor(Colors.CONFIDENCE_HIGH_COLOR_LIGHT);
                            this.Range2.Font.UnderlineColor.RGB = ToColor(Colors.CONFIDENCE_HIGH_COLOR);
                            this.Range2.Font.UnderlineStyle = MsoTextUnderlineType.msoUnderlineHeavyLine;
                            this.Range2.Font.Size = size;
                        }
                        break;
                    case MistakeCategoryTypes.Normal:
                        if (isPowerpoint)
                        {
                            this.Range.Font.Color.RGB = ToColor(Colors.CONFIDENCE_NORMAL_COLOR);
                            this.Range.Font.Bold = Microsoft.Office.Core.MsoTriState.msoTrue;
                            this.Range.Font.Italic = Microsoft.Office.Core.MsoTriState.msoTrue;
                            this.Range.Font.Underline = Microsoft.Office.Core.MsoTriState.msoTrue;
                        }
                        else
                        {
                            this.Range2.Font.Highlight.RGB = ToColor(Colors.CONFIDENCE_NORMAL_COLOR_LIGHT);
                            this.Range2.Font.UnderlineColor.RGB = ToColor(Colors.CONFIDENCE_NORMAL_COLOR);
                            this.Range2.Font.UnderlineStyle = MsoTextUnderlineType.msoUnderlineHeavyLine;
                            this.Range2.Font.Size = size;
                        }
                        break;
                    case MistakeCategoryTypes.Low:
                        if (isPowerpoint)
                        {
                            this.Range.Font.Color.RGB = ToColor(Colors.CONFIDENCE_LOW_COLOR);
                            this.Range.Font.Bold = Microsoft.Office.Core.MsoTriState.msoTrue;
                            this.Range.Font.Italic = Microsoft.Office.Core.MsoTriState.msoTrue;
                            this.Range.Font.Underline = Microsoft.Office.Core.MsoTriState.msoTrue;
                        }
                        else
                        {
                            this.Range2.Font.Highlight.RGB = ToColor(Colors.CONFIDENCE_LOW_COLOR_LIGHT);
                            this.Range2.Font.UnderlineColor.RGB = ToColor(Colors.CONFIDENCE_LOW_COLOR);
                            this.Range2.Font.UnderlineStyle = MsoTextUnderlineType.msoUnderlineHeavyLine;
                            this.Range2.Font.Size = size;
                        }
                        break;
                    case MistakeCategoryTypes.Custom:
                        if (isPowerpoint)
                        {
                            this.Range.Font.Color.RGB = ToColor(Colors.CONFIDENCE_CUSTOM_COLOR);
                            this.Range.Font.Bold = Microsoft.Office.Core.MsoTriState.msoTrue;
                            this.Range.Font.Italic = Microsoft.Office.Core.MsoTriState.msoTrue;
                            this.Range.Font.Underline = Microsoft.Office.Core.MsoTriState.msoTrue;
                        }
                        else
                        {
                            this.Range2.Font.Highlight.RGB = ToColor(Colors.CONFIDENCE_CUSTOM_COLOR_LIGHT);
                            this.Range2.Font.UnderlineColor.RGB = ToColor(Colors.CONFIDENCE_CUSTOM_COLOR);
                            this.Range2.Font.UnderlineStyle = MsoTextUnderlineType.msoUnderlineHeavyLine;
                            this.Range2.Font.Size = size;
                        }
                        break;
                }
            }

            #endregion
        }

        //清除错误突出显示
        public override void UnmarkMistake(AddinHost host)
        {
            base.UnmarkMistake(AddinHost.Word);

            var isPowerpoint = host == AddinHost.Powerpoint;
            if ((isPowerpoint && Range == null) || (host == AddinHost.Word && Range2 == null))
                return;

            this.IsShow = false;
            #region 清除文本高亮显示
            // Writes back the snapshot taken by InitRange, so the restored look depends on
            // InitRange having run on this same range.
            if (isPowerpoint)
            {
                Range.Font.Color.RGB = FontColor;
                Range.Font.Size = size;
                Range.Font.Bold = Bold;
                Range.Font.Italic = Italic;
                Range.Font.Underline = UnderLine;
            }
            else
            {
                // A stored value of 0 falls back to white: FromArgb(255, 255, 255) packs to
                // 0xFFFFFF = 16777215.
                var bkgndColor = BkgndColor > 0 ? BkgndColor : ToColor(System.Drawing.Color.FromArgb(255, 255, 255));
                var underLineColor = UnderLineColor > 0 ? UnderLineColor : ToColor(System.Drawing.Color.FromArgb(255, 255, 255));
                this.Range2.Font.Highlight.RGB = bkgndColor;     //白色
                this.Range2.Font.UnderlineColor.RGB = underLineColor;
                // Restores the underline style recorded in InitRange; if InitRange returned early,
                // this is the enum's default value.
                this.Range2.Font.UnderlineStyle = UnderlineType;
                this.Range2.Font.Size = size;
            }
            #endregion
        }

        //选中时突出显示文本
        public override bool SelectMistake(CorrectionMistake mistake = null, SelectMistakeSource source = SelectMistakeSource.MistakeList)
        {
            // Without both Slide and Shape, no Office selection happens and only the base logic
            // runs.
            if (Slide != null && Shape != null)
            {
                this.Slide.Select();
                this.Shape.Select(Microsoft.Office.Core.MsoTriState.msoTrue);
                // The range is chosen by source, not by host. The mistake list selects Range2, and
                // any other source selects Range.
                if (source == SelectMistakeSource.MistakeList)
                {
                    Range2.Select();
                }
                else
                {
                    Range.Select();
                }
            }

            // The result always comes from the base implementation, whether or not a selection was
            // made above.
            return base.SelectMistake(mistake, source);
        }
        #endregion
    }
}
