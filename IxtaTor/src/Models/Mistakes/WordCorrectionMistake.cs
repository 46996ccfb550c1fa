/*
 * Tracks one proofreading finding in a Word document and applies or reverts its highlighting
 * there, either for a single leaf range or as a parent that groups several child findings, kept
 * sorted by start position. Setup runs in a fixed order: SetRanges stores the Word range and its
 * "start,end" text, then InitRange records the range's current shading and underline in StyleDic,
 * so MarkMistake can paint level colors from the theme settings and UnmarkMistake can restore what
 * was there before. The SelectIndex, SelectSuggestIndex and IsSelectAllMistakes state is shared by
 * the parent's navigation, fix and ignore commands. FixMistakes and IgnoreMistakes work through
 * that state: they rewrite or drop child items, send a report on a background task, and publish a
 * modified event.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Word = Microsoft.Office.Interop.Word;

using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Configuration.Entities;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Core;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;
using Quadalor_Common.Models.CustomWords;
using Quadalor_Common.Models.Events;
using Quadalor_Common.UI;
using Quadalor_Common.Util;
using Quadalor_Common.Interfaces.Corrections;
using IxtaTor.Views.Presentations.Pages.Customize;
using IxtaTor.Views.Presentations.Windows;

using Application = Microsoft.Office.Interop.Word.Application;

namespace IxtaTor.Models.Mistakes
{
   public sealed class WordCorrectionMistake : CorrectionMistake
   {
      /// <summary>
      /// Identifier string exposed with change notification; nothing in this class reads it.
      /// </summary>
      private string uniqueId;
      /// <summary>
      /// Word range for a leaf item, assigned only by SetRanges; GetFirstRange and GetLastRange
      /// fall back to it when there are no children.
      /// </summary>
      private Microsoft.Office.Interop.Word.Range range;
      public string UniqueId { get => uniqueId; set { uniqueId = value; NotifyPropertyChanged("UniqueId"); } }
      /// <summary>
      /// Holds the "start,end" text written by SetRanges, for example "10,14"; several methods
      /// treat null here as "no position yet" and skip their work.
      /// </summary>
      public override string Range { get; set; }

      public override bool IsCorrect
      {
         get => base.IsCorrect;
         // A real change switches back to select-all mode and resets SelectIndex to 0, and that
         // reset also moves the Word selection to the first child's range.
         set
         {
            if (IsCorrect != value)
            {
               base.IsCorrect = value;
               IsSelectAllMistakes = true;
               SelectIndex = 0;
               this.NotifyPropertyChanged("IsCorrect");
            }
         }
      }


      private bool isSelectAllMistakes;
      public override bool IsSelectAllMistakes
      {
         get => isSelectAllMistakes;

         set
         {
            isSelectAllMistakes = value;
            NotifyPropertyChanged("IsSelectAllMistakes");
         }
      }

      private int selectIndex;
      /// <summary>
      /// Any assignment, not only a change, moves the Word selection to the chosen child's first
      /// range, so loops that step this index also move the cursor in the document.
      /// </summary>
      public override int SelectIndex
      {
         get => selectIndex;
         set
         {
            selectIndex = value;
            NotifyPropertyChanged("SelectIndex");
            // Selection happens only for an index inside the list whose child has a Range; a
            // negative or too-large index is stored and notified but selects nothing.
            if (this.MistakeList != null && this.SelectIndex >= 0 && this.MistakeList.Count > this.SelectIndex && this.MistakeList[SelectIndex]?.Range != null)
            {
               var range = (Microsoft.Office.Interop.Word.Range)MistakeList[this.SelectIndex].GetFirstRange();
               range.Select();
            }
         }
      }

      private int selectSuggestIndex;
      /// <summary>
      /// Each assignment refreshes SuggestionText and IsLastSuggestIndex through SetSuggestionText,
      /// which reads Suggestions at the new index, so the index must lie within the list.
      /// </summary>
      public int SelectSuggestIndex { get => selectSuggestIndex; set { selectSuggestIndex = value; SetSuggestionText(); this.NotifyPropertyChanged("SelectSuggestIndex"); } }

      private bool isLastSuggestIndex;
      public bool IsLastSuggestIndex { get => isLastSuggestIndex; set { isLastSuggestIndex = value; this.NotifyPropertyChanged("IsLastSuggestIndex"); } }

      private string suggestionText;
      public string SuggestionText
      {
         // While suggestions exist, the getter returns the selected suggestion, and a value set
         // through the setter is only returned when the list is empty.
         get => this.Suggestions.Count > 0 ? Suggestions[this.selectSuggestIndex].ToString() : suggestionText;
         set { suggestionText = value; this.NotifyPropertyChanged("SuggestionText"); }
      }


      private bool isMultipleSuggest;
      public bool IsMultipleSuggest
      {
         // Computed from the suggestion count, true for two or more; the setter only raises the
         // notification.
         get => this.Suggestions.Count > 1;
         set { isMultipleSuggest = value; this.NotifyPropertyChanged("IsMultipleSuggest"); }
      }
      private Quadalor_Common.Definitions.MistakeCategoryTypes confidence;
      public override Quadalor_Common.Definitions.MistakeCategoryTypes Confidence
      {
         get => confidence;
         // Each set also recomputes CategoryName from the new level, so the label shown for a
         // category always follows Confidence.
         set
         {
            confidence = value;
            CategoryName = Quadalor_Common.Models.Corrections.CorrectionCategoryModel.GetCategoryName(this.Confidence);
            NotifyPropertyChanged("Confidence");
         }
      }


      /// <summary>
      /// Highlight entries exposed for binding, starting as an empty collection.
      /// </summary>
      private ObservableCollection<Quadalor_Common.Models.Corrections.CorrectionMistakes.ModifiedHighlightEntity>
         highlightEntities;

      public ObservableCollection<Quadalor_Common.Models.Corrections.CorrectionMistakes.ModifiedHighlightEntity> HighlightEntities
      {
         get => highlightEntities;
         set { highlightEntities = value; NotifyPropertyChanged("HighlightEntities"); }
      }

      public override bool IsChecked { get => base.IsChecked; set => base.IsChecked = value; }
      public override Quadalor_Common.Models.ImportantWordImformation ImportantWord
      {
         get => base.ImportantWord;
         // A non-null word turns IsImportantWord on, but a null leaves the flag unchanged, so it
         // is only cleared by setting it directly.
         set
         {
            base.ImportantWord = value;
            if (value != null)
            {
               this.IsImportantWord = true;
            }

         }
      }

      private bool isImportantWord;
      public bool IsImportantWord
      {
         get => isImportantWord;
         set
         {
            isImportantWord = value;
            NotifyPropertyChanged("IsImportantWord");
         }
      }
      private string categoryName;
      public string CategoryName
      {
         get => categoryName;
         set
         {
            categoryName = value;
            NotifyPropertyChanged("CategoryName");
         }
      }


      private ObservableCollection<Quadalor_Common.Models.Corrections.CorrectionMistake> mistakeList;
      /// <summary>
      /// Child findings grouped under this item. AddMistake replaces the whole collection, so
      /// bindings receive a MistakeList property change instead of item-level collection events.
      /// </summary>
      public override ObservableCollection<Quadalor_Common.Models.Corrections.CorrectionMistake> MistakeList
      {
         get
         {
            return mistakeList;
         }

         set
         {
            mistakeList = value;
            NotifyPropertyChanged("MistakeList");
         }
      }

      /// <summary>
      /// The command fields and properties are skipped by JSON serialization; they are wired in the
      /// constructor to this instance's methods.
      /// </summary>
      [JsonIgnore]
      private CommandBase<Quadalor_Common.Interfaces.Corrections.SelectMistakeSource> prevMistakeCommand;
      [JsonIgnore]
      public CommandBase<Quadalor_Common.Interfaces.Corrections.SelectMistakeSource> PrevMistakeCommand { get => prevMistakeCommand; set => prevMistakeCommand = value; }

      [JsonIgnore]
      private CommandBase<Quadalor_Common.Interfaces.Corrections.SelectMistakeSource> nextMistakeCommand;
      [JsonIgnore]
      public CommandBase<Quadalor_Common.Interfaces.Corrections.SelectMistakeSource> NextMistakeCommand { get => nextMistakeCommand; set => nextMistakeCommand = value; }

      [JsonIgnore]
      private CommandBase<FrameworkElement> contentInitializedCommand;
      [JsonIgnore]
      public CommandBase<FrameworkElement> ContentInitializedCommand { get => contentInitializedCommand; set => contentInitializedCommand = value; }

      [JsonIgnore]
      private CommandBase modifyMistakeCommand;
      [JsonIgnore]
      public CommandBase ModifyMistakeCommand { get => modifyMistakeCommand; set => modifyMistakeCommand = value; }

      [JsonIgnore]
      private CommandBase ignoreMistakeCommand;
      [JsonIgnore]
      public CommandBase IgnoreMistakeCommand { get => ignoreMistakeCommand; set => ignoreMistakeCommand = value; }

      [JsonIgnore]
      private CommandBase addRightWordCommand;
      [JsonIgnore]
      public CommandBase AddRightWordCommand { get => addRightWordCommand; set => addRightWordCommand = value; }

      [JsonIgnore]
      private CommandBase prevSuggestCommand;
      [JsonIgnore]
      public CommandBase PrevSuggestCommand { get => prevSuggestCommand; set => prevSuggestCommand = value; }

      [JsonIgnore]
      private CommandBase nextSuggestCommand;
      [JsonIgnore]
      public CommandBase NextSuggestCommand { get => nextSuggestCommand; set => nextSuggestCommand = value; }
      public WordCorrectionMistake()
      {
         // Starts in select-all mode on the first child and first suggestion, with empty
         // collections, so the count checks elsewhere never see null lists.
         isSelectAllMistakes = true;
         selectIndex = 0;
         selectSuggestIndex = 0;
         highlightEntities = new ObservableCollection<ModifiedHighlightEntity>();
         mistakeList = new ObservableCollection<CorrectionMistake>();
         prevMistakeCommand = new CommandBase<Quadalor_Common.Interfaces.Corrections.SelectMistakeSource>();
         nextMistakeCommand = new CommandBase<Quadalor_Common.Interfaces.Corrections.SelectMistakeSource>();
         contentInitializedCommand = new CommandBase<FrameworkElement>();
         modifyMistakeCommand = new CommandBase();
         ignoreMistakeCommand = new CommandBase();
         addRightWordCommand = new CommandBase();
         prevSuggestCommand = new CommandBase();
         nextSuggestCommand = new CommandBase();
         // Captures the object's hash code once, at construction time.
         this.hashString = this.GetHashCode();
         // The previous and next commands can run only when SelectIndex has room to move. For
         // example, with 3 children next is allowed at indexes 0 and 1 but not at 2.
         PrevMistakeCommand.CanExecuteFunc = () => { return SelectIndex > 0; };
         PrevMistakeCommand.CommandAction = PrevMistake;
         NextMistakeCommand.CanExecuteFunc = () => { return SelectIndex < MistakeList.Count - 1; };
         NextMistakeCommand.CommandAction = NextMistake;
         // Fix, ignore, add-word and content-initialized commands call this instance's methods
         // directly; the two suggestion commands step SelectSuggestIndex.
         ModifyMistakeCommand.CommandAction = this.FixMistakes;
         IgnoreMistakeCommand.CommandAction = IgnoreMistakes;
         AddRightWordCommand.CommandAction = this.AddRightWord;
         ContentInitializedCommand.CommandAction = ContentInitialized;

         this.PrevSuggestCommand.CommandAction = PrevSuggest;
         this.NextSuggestCommand.CommandAction = NextSuggest;
      }

      /// <summary>
      /// Skipped until SetRanges has filled Range. It saves the range's current background,
      /// underline color and underline style, and UnmarkMistake later restores exactly these
      /// values.
      /// </summary>
      public override void InitRange(AddinHost host)
      {
         if (this.Range != null)
         {
            base.InitRange(host);
            var range = (Microsoft.Office.Interop.Word.Range)GetFirstRange();
            // When there are children, GetFirstRange returns the first child's range, so the saved
            // style is that child's formatting.
            this.SetBackgroundColor(range.Font.Shading.BackgroundPatternColor);
            this.SetUnderlineColor(range.Font.UnderlineColor);
            this.SetUnderLine(range.Font.Underline);
         }
      }
      /// <summary>
      /// Marks every child first, then paints this item's first range, which is the first child's
      /// range when children exist. IsShow is set before the settings check, so it is true even
      /// when painting is skipped.
      /// </summary>
      public override void MarkMistake(bool isFix, AddinHost host = AddinHost.Word)
      {
         base.MarkMistake(isFix, AddinHost.Word);
         CorrectionMistake mistake = null;
         if (MistakeList.Count > 0)
         {
            foreach (var item in MistakeList)
            {
               item.MarkMistake(isFix, host);
            }
            mistake = this;
         }
         else
         {
            mistake = this;
         }

         if (mistake?.Range != null)
         {
            mistake.IsShow = true;
            // Without a settings object of the expected type, nothing is painted.
            if (!(Quadalor_Common.Util.SettingHelper.setting is Quadalor_Common.Models.Configuration.Entities.SettingRoot setting))
            {
               return;
            }
            // The defaults are the corrected colors with a thick underline; in the fix branch they
            // stay unchanged for items whose CorrectType is Deleted, which also keeps isFill true.
            Word.WdColor backgroundColor = this.ToWdColor(setting.Custom.Theme.CorrectedistakeLevelColor.GetSelectColor(), System.Drawing.Color.White);
            Word.WdColor underLineColor = ToWdColor(Quadalor_Common.UI.Colors.CorrectedColor);
            Word.WdUnderline underline = Word::WdUnderline.wdUnderlineThick;
            // isFill is passed to SetRangeStyle as its underline switch: when the user picked a
            // non-default theme color, only the background is applied and the underline is left
            // alone.
            bool isFill = true;

            if (isFix)
            {
               if (this.CorrectType != MistakeCorrectTypes.Deleted)
               {
                  backgroundColor = this.ToWdColor(setting.Custom.Theme.CorrectedistakeLevelColor.GetSelectColor(), System.Drawing.Color.White);
                  underLineColor = ToWdColor(Quadalor_Common.UI.Colors.CorrectedColor);
                  isFill = setting.Custom.Theme.CorrectedistakeLevelColor.IsDefault();
               }
            }
            else
            {
               // Unfixed items take the background from the theme color for their level and a
               // fixed underline color for that level; Risk reuses the high-level underline color.
               switch (this.Confidence)
               {
                  case MistakeCategoryTypes.High:
                     backgroundColor = ToWdColor(setting.Custom.Theme.HighMistakeLevelColor.GetSelectColor(), System.Drawing.Color.White);
                     underLineColor = ToWdColor(Quadalor_Common.UI.Colors.CONFIDENCE_HIGH_COLOR);
                     isFill = setting.Custom.Theme.HighMistakeLevelColor.IsDefault();
                     break;

                  case MistakeCategoryTypes.Normal:
                     backgroundColor = ToWdColor(setting.Custom.Theme.NormalMistakeLevelColor.GetSelectColor(), System.Drawing.Color.White);
                     underLineColor = ToWdColor(Quadalor_Common.UI.Colors.CONFIDENCE_NORMAL_COLOR);
                     isFill = setting.Custom.Theme.NormalMistakeLevelColor.IsDefault();
                     break;

                  case MistakeCategoryTypes.Low:
                     backgroundColor = ToWdColor(setting.Custom.Theme.LowMistakeLevelColor.GetSelectColor(), System.Drawing.Color.White);
                     underLineColor = ToWdColor(Quadalor_Common.UI.Colors.CONFIDENCE_LOW_COLOR);
                     isFill = setting.Custom.Theme.LowMistakeLevelColor.IsDefault();
                     break;

                  case MistakeCategoryTypes.Custom:
                     backgroundColor = ToWdColor(setting.Custom.Theme.CustomMistakeLevelColor.GetSelectColor(), System.Drawing.Color.White);
                     underLineColor = ToWdColor(Quadalor_Common.UI.Colors.CONFIDENCE_CUSTOM_COLOR);
                     isFill = setting.Custom.Theme.CustomMistakeLevelColor.IsDefault();
                     break;

                  case MistakeCategoryTypes.Risk:
                     backgroundColor = this.ToWdColor(setting.Custom.Theme.RiskMistakeLevelColor.GetSelectColor(), System.Drawing.Color.White);
                     underLineColor = ToWdColor(Quadalor_Common.UI.Colors.CONFIDENCE_HIGH_COLOR);
                     isFill = setting.Custom.Theme.RiskMistakeLevelColor.IsDefault();
                     break;

                  // Any other level falls back to the corrected background together with the
                  // delete-selected underline color.
                  default:
                     backgroundColor = ToWdColor(setting.Custom.Theme.CorrectedistakeLevelColor.GetSelectColor(), System.Drawing.Color.White);
                     underLineColor = ToWdColor(Quadalor_Common.UI.Colors.yccColorDeleteSelected);
                     isFill = setting.Custom.Theme.CorrectedistakeLevelColor.IsDefault();
                     break;

               }

            }

            Microsoft.Office.Interop.Word.Range wordRange = (Microsoft.Office.Interop.Word.Range)GetFirstRange();

            SetRangeStyle(wordRange,
               backgroundColor,
               underLineColor,
               underline,
               isFill);
         }

      }
      /// <summary>
      /// The reverse of MarkMistake: unmarks every child, then puts back the background, underline
      /// color and underline style that InitRange saved in this item's StyleDic.
      /// </summary>
      public override void UnmarkMistake(AddinHost host = AddinHost.Word)
      {
         base.UnmarkMistake(AddinHost.Word);
         WordCorrectionMistake mistake = null;
         if (MistakeList.Count > 0)
         {
            foreach (var item in MistakeList)
            {
               item.UnmarkMistake(host);
            }
            mistake = this;
         }
         else
         {
            mistake = this;
         }

         if (mistake.Range != null)
         {
            mistake.IsShow = false;
            Microsoft.Office.Interop.Word.Range wordRange = (Microsoft.Office.Interop.Word.Range)GetFirstRange();
            // Values never saved by InitRange come back as wdColorAutomatic and wdUnderlineNone.
            Microsoft.Office.Interop.Word.WdColor color = mistake.GetBackgroundColor();
            Microsoft.Office.Interop.Word.WdColor lineColor = mistake.GetUnderLineColor();
            Microsoft.Office.Interop.Word.WdUnderline underline = mistake.GetUnderLine();
            SetRangeStyle(wordRange, color, lineColor, underline);
         }
      }
      /// <summary>
      /// Hit test for a document span. With several children the first child that reports a hit is
      /// returned and becomes SelectIndex, which also moves the Word selection; with one child
      /// SelectIndex is left alone; with none the base class decides.
      /// </summary>
      public override CorrectionMistake InRange(int start, int end)
      {
         if (mistakeList.Count > 1)
         {
            foreach (var (item, index) in mistakeList.WithIndex())
            {
               if (item.InRange(start, end) != null)
               {
                  this.SelectIndex = index;
                  return item;
               }
            }
         }
         else if (mistakeList.Count == 1)
         {
            if (mistakeList[0].InRange(start, end) != null)
            {
               return mistakeList[0];
            }
         }
         else
         {
            return base.InRange(start, end);
         }
         return null;
      }

      /// <summary>
      /// Reads the saved background from StyleDic and turns the boxed long back into the enum by
      /// parsing its text into an int.
      /// </summary>
      public Word.WdColor GetBackgroundColor()
      {
         if (StyleDic.TryGetValue("Word.BackgroundColor", out object lastColor))
         {
            // A stored value is accepted only when it is a boxed long above zero, as the setters
            // store it and as JSON reads it back; otherwise wdColorAutomatic is returned.
            if (lastColor != null && lastColor.GetType() == typeof(long) && (long)lastColor > 0)
            {
               Type type = lastColor.GetType();
               if (type == typeof(long))
               {
                  lastColor = int.Parse(lastColor.ToString());
               }
               return (Word.WdColor)lastColor;

            }
         }
         return Word::WdColor.wdColorAutomatic;
      }
      public void SetBackgroundColor(Word.WdColor c)
      {
         // Automatic shading is saved as white, so a later restore paints white instead of leaving
         // the shading unset.
         if (c == Word::WdColor.wdColorAutomatic)
         {
            c = Word::WdColor.wdColorWhite;
         }
         StyleDic["Word.BackgroundColor"] = (long)c;
      }

      /// <summary>
      /// Same lookup as GetBackgroundColor, for the key written by SetUnderlineColor.
      /// </summary>
      public Word.WdColor GetUnderLineColor()
      {
         if (StyleDic.TryGetValue("Word.UnderlineColor", out object lastColor))
         {
            if (lastColor != null && lastColor.GetType() == typeof(long) && (long)lastColor > 0)
            {
               Type type = lastColor.GetType();
               if (type == typeof(long))
               {
                  lastColor = int.Parse(lastColor.ToString());
               }
               return (Word.WdColor)lastColor;
            }
         }
         return Word::WdColor.wdColorAutomatic;
      }
      /// <summary>
      /// Saved as a long so a value read back from JSON has the same boxed type that the getter
      /// checks for.
      /// </summary>
      public void SetUnderlineColor(Word.WdColor c)
      {
         StyleDic["Word.UnderlineColor"] = (long)c;
      }

      /// <summary>
      /// Underline style saved by SetUnderLine; a missing key, or a value of zero or less, gives
      /// wdUnderlineNone.
      /// </summary>
      public Word.WdUnderline GetUnderLine()
      {
         if (StyleDic.TryGetValue("Word.UnderlineType", out object u))
         {
            if (u != null && u.GetType() == typeof(long) && (long)u > 0)
            {
               Type type = u.GetType();
               if (type == typeof(long))
               {
                  u = int.Parse(u.ToString());
               }
               return (Word.WdUnderline)u;
            }
         }
         return Word::WdUnderline.wdUnderlineNone;
      }
      public void SetUnderLine(Word.WdUnderline u)
      {
         StyleDic["Word.UnderlineType"] = (long)u;
      }

      /// <summary>
      /// Returns only this item's own range, even when children exist, unlike GetFirstRange and
      /// GetLastRange.
      /// </summary>
      public override object[] GetRanges(Type[] types)
      {
         return new object[] { range };
      }
      /// <summary>
      /// Recurses into the first child, so a nested group resolves to its earliest leaf range. The
      /// last-range method below does the same with the last child.
      /// </summary>
      public override object GetFirstRange()
      {
         return mistakeList.Count > 0 ? mistakeList[0].GetFirstRange() : range;
      }

      public override object GetLastRange()
      {
         return mistakeList.Count > 0 ? mistakeList[mistakeList.Count - 1].GetLastRange() : range;
      }

      /// <summary>
      /// Acts only when exactly one type is given. It stores the range and copies its offsets into
      /// Range, PositionStart and PositionEnd; for example Start 10 and End 14 give "10,14".
      /// </summary>
      public override void SetRanges(Type[] types, object[] _ranges)
      {
         if (types != null && types.Length == 1)
         {
            range = (Word.Range)_ranges[0];
            this.Range = string.Format("{0},{1}", range.Start, range.End);
            this.PositionEnd = range.End;
            this.PositionStart = range.Start;
         }
         
      }

      public string originJson;



      /// <summary>
      /// Applies a background to the range and, when isShowUnderline is true, also the underline
      /// color and style. A null range is ignored.
      /// </summary>
      private void SetRangeStyle(Word.Range range,
       Word.WdColor background,
       Word.WdColor underlineColor,
       Word.WdUnderline underline,
       bool isShowUnderline = true)
      {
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
      /// With toWhite false the alpha channel is ignored. The channels are packed as 0x00BBGGRR,
      /// which is the layout WdColor uses: for example R 0x28, G 0x73, B 0xFF gives 0xFF7328.
      /// </summary>
      private Word.WdColor ToWdColor(System.Drawing.Color color, bool toWhite = false)
      {
         if (toWhite)
         {
            return ToWdColor(color, System.Drawing.Color.White);
         }
         else
         {
            return (Word.WdColor)((((int)color.R) | (((int)color.G) << 8) | (((int)color.B) << 16)) & 0xFFFFFFL);

         }
      }
      /// <summary>
      /// Each channel is blended toward baseColor by ComputeWhiteBase before being packed in the
      /// same BGR order.
      /// </summary>
      private Word.WdColor ToWdColor(System.Drawing.Color color, System.Drawing.Color baseColor)
      {
         // 根据 alpha 值对颜色进行混合
         int r = ComputeWhiteBase(color.R, baseColor.R, color.A);
         int g = ComputeWhiteBase(color.G, baseColor.G, color.A);
         int b = ComputeWhiteBase(color.B, baseColor.B, color.A);

         return (Word.WdColor)((r | (g << 8) | (b << 16)) & 0xFFFFFFL);
      }

      /// <summary>
      /// Returns color + (base - color) * (1 - alpha/255), truncated. Alpha 255 keeps the color,
      /// alpha 0 gives the base, and alpha 51 with color 0 over base 255 gives 204.
      /// </summary>
      private int ComputeWhiteBase(byte color, byte baseColor, byte alpha)
      {
         int diff = baseColor - color;
         double weight = 1 - alpha / 255.0;

         return (int)(diff * weight + color);
      }
      /// <summary>
      /// Set once in the constructor from GetHashCode.
      /// </summary>
      public int hashString;

      /// <summary>
      /// A parent copies IsShow from its first child; a leaf with no children keeps its own value.
      /// </summary>
      public override void SetIsShow(object[] conditions = null)
      {
         if (MistakeList.Count > 0)
         {
            this.IsShow = (bool)MistakeList[0]?.IsShow;
         }
      }
      /// <summary>
      /// Copies the first child's IsCorrect, so a change goes through the IsCorrect setter, which
      /// resets select-all mode and SelectIndex.
      /// </summary>
      public override void SetIsCorrect(object[] conditions = null)
      {
         if (MistakeList.Count > 0)
         {
            this.IsCorrect = MistakeList[0].IsCorrect;
         }
      }
      /// <summary>
      /// Steps back one child, clamps at 0 and selects it. Both assignments go through the
      /// SelectIndex setter, so the Word selection can move twice.
      /// </summary>
      public override void PrevMistake(Quadalor_Common.Interfaces.Corrections.SelectMistakeSource source =  SelectMistakeSource.None)
      {
      
         this.SelectIndex--;

         if (this.SelectIndex < 0)
         {
            this.SelectIndex = 0;
         }
         this.SelectMistake();
      }

      /// <summary>
      /// Steps this item's index back and clamps it with CheckSelectIndex, but the final selection
      /// is made by the given item.
      /// </summary>
      public void PrevMistake(WordCorrectionMistake mistake)
      {

         this.SelectIndex--;
         CheckSelectIndex();
         mistake.SelectMistake();
      }

      /// <summary>
      /// Clamps SelectIndex into the list: 0 or below becomes 0, and values past the end become
      /// Count - 1. On an empty list a positive index becomes -1, which the setter does not select.
      /// </summary>
      private void CheckSelectIndex()
      {
         if (this.SelectIndex <= 0)
         {
            this.SelectIndex = 0;
         }
         else
         {
            if (this.SelectIndex >= this.MistakeList.Count)
            {
               this.SelectIndex = mistakeList.Count - 1;
            }
         }
      }
      /// <summary>
      /// Example: with 3 children at index 2, the increment gives 3, CheckSelectIndex returns it to
      /// 2, and the last child is selected again.
      /// </summary>
      public override void NextMistake(Quadalor_Common.Interfaces.Corrections.SelectMistakeSource source =  SelectMistakeSource.None)
      {
     
         this.SelectIndex++;
         CheckSelectIndex();
         this.SelectMistake();
      }
      /// <summary>
      /// Works entirely on the given item: it advances that item's index, clamps it at its last
      /// child and selects there.
      /// </summary>
      public void NextMistake(WordCorrectionMistake mistake)
      {
  
         mistake.SelectIndex++;
         if (mistake.SelectIndex >= mistake.MistakeList.Count)
         {
            mistake.SelectIndex = mistake.mistakeList.Count - 1;
         }
         mistake.SelectMistake();

      }
      /// <summary>
      /// Applies or reverts a correction for every child in select-all mode, or only for the
      /// selected child. The direction comes from the first item's IsCorrect: already corrected
      /// means revert to the original word, otherwise apply the suggestion.
      /// </summary>
      public override void FixMistakes()
      {
         var init = false;
         if (this.MistakeList.Count > 1)
         {
            List<CorrectionMistake> mistakes = new List<CorrectionMistake>();

            if (IsSelectAllMistakes)
            {
               mistakes = MistakeList.ToList();
            }
            else
            {
               mistakes.Add(MistakeList[SelectIndex]);
            }
            // All items in one call use the direction taken from the first item, even if their own
            // IsCorrect values differ.
            init = mistakes[0].IsCorrect;
            // The list is sorted by PositionStart, so working from the end means a length change
            // in the text never shifts the start offsets of the items still to be processed.
            if (mistakes.Count > 1)
            {
               mistakes.Reverse();
            }
            for (int i = 0; i < mistakes.Count; i++)
            {
               // In select-all mode each step assigns SelectIndex, which moves the Word selection
               // through the SelectIndex setter.
               if (IsSelectAllMistakes)
               {
                  this.SelectIndex = i;
               }
               Modify(mistakes[i], init);
            }

         }
         else
         {
            // A single child, or the item itself when there are no children, is handled directly,
            // but only once it has a Range.
            CorrectionMistake mistake = this.MistakeList.Count > 0 ? mistakeList[0] : this;
            if (mistake.Range != null)
            {
               init = mistake.IsCorrect;
               Modify(mistake, init);
            }
         }

      }

      /// <summary>
      /// With init true the original word is written back and CorrectType becomes WordCorrect. With
      /// init false the suggestion at this item's SelectSuggestIndex is written, or empty text when
      /// there are none, and the item is removed from the list.
      /// </summary>
      public void Modify(CorrectionMistake mistake, bool init)
      {
         if (mistake.Range != null)
         {
            Word.Range wordRange = (Microsoft.Office.Interop.Word.Range)mistake.GetFirstRange();
            // Repainting runs before the text changes, so the new text keeps the formatting that
            // was painted.
            mistake.DispatchMarkMistake(this.Confidence, new string[0], !init);
            string rangeText = wordRange.Text;
            string newText = string.Empty;
            if (init)
            {
               newText = mistake.Word;
               // A range holding exactly one pinyin field has its field code rewritten in place of
               // its visible text, so the field itself is kept.
               if (wordRange.Fields.Count == 1 && mistake.Type.id == MistakeTypeAbilities.ENGINE_FIELD_PINYIN)
               {
                  foreach (Word.Field field in wordRange.Fields)
                  {
                     string fieldResult = field.Code.Text;
                     // The pattern matches an EQ field code that uses an \o overlay with an
                     // optional \ad, \ar or \al switch. Group 1 is the inner parenthesised text,
                     // which is replaced with the new word.
                     Regex pinyinRegex = new Regex(@"EQ .*?\\o(?:\s?\\a[drl]{1})?\((?:.*)?\((.*)\),(.*)\)");
                     Match m = pinyinRegex.Match(fieldResult);
                     if (m.Success)
                     {
                        fieldResult = fieldResult.Remove(m.Groups[1].Index, m.Groups[1].Value.Length);
                        fieldResult = fieldResult.Insert(m.Groups[1].Index, newText);
                        field.Code.Text = fieldResult;
                        // Turning ShowCodes off makes Word show the field's result instead of the
                        // edited code. Only the first field is visited because of the break below.
                        field.ShowCodes = false;
                     }
                     break;
                  }
               }
               else
               {
                  newText = mistake.Word;
                  wordRange.Text = newText;
               }
               mistake.CorrectType = MistakeCorrectTypes.WordCorrect;
            }
            else
            {
               // The suggestion comes from the parent's SelectSuggestIndex, which PrevSuggest and
               // NextSuggest keep in step with the selected child.
               newText = mistake.Suggestions.Count > 0 ? mistake.Suggestions[SelectSuggestIndex].Suggestion : "";
               if (wordRange.Fields.Count == 1 && mistake.Type.id == MistakeTypeAbilities.ENGINE_FIELD_PINYIN)
               {
                  foreach (Word.Field field in wordRange.Fields)
                  {
                     string fieldResult = field.Code.Text;
                     Regex pinyinRegex = new Regex(@"EQ .*?\\o(?:\s?\\a[drl]{1})?\((?:.*)?\((.*)\),(.*)\)");
                     Match m = pinyinRegex.Match(fieldResult);
                     if (m.Success)
                     {
                        fieldResult = fieldResult.Remove(m.Groups[1].Index, m.Groups[1].Value.Length);
                        fieldResult = fieldResult.Insert(m.Groups[1].Index, newText);
                        field.Code.Text = fieldResult;
                        field.ShowCodes = false;
                     }
                     break;
                  }
               }
               else
               {
                  newText = mistake.Suggestions.Count > 0 ? mistake.Suggestions[SelectSuggestIndex].Suggestion: "";
                  wordRange.Text = newText;
               }

               // No suggestions means the text was cleared, so the item is recorded as Deleted,
               // and MarkMistake keeps the default corrected colors for it.
               mistake.CorrectType = mistake.Suggestions.Count > 0 ? MistakeCorrectTypes.SuggestionCorrect : MistakeCorrectTypes.Deleted;
               // The item leaves MistakeList right after being corrected, and RemoveMistake clamps
               // SelectIndex to what remains.
               RemoveMistake(mistake);
            }

            // The report is queued on the thread pool and not awaited, so the steps below run
            // without waiting for it.
            Task.Run(() => Service.IgnoreReport(mistake));

            
            // IsCorrect is flipped before the parent re-reads its first child's state, so
            // SetIsShow and SetIsCorrect see the updated value.
            mistake.IsCorrect = !init;
            this.SetIsShow();
            this.SetIsCorrect();
            ModifiedEventPublisher(mistake, !init ? CorrectionMistakeModifiedEvents.Modified : CorrectionMistakeModifiedEvents.ReModified);
         }
      }

      /// <summary>
      /// Same selection and ordering rules as FixMistakes, but each item is ignored instead of
      /// having its text changed.
      /// </summary>
      public override void IgnoreMistakes()
      {

         bool init = false;
         if (this.MistakeList.Count > 1)
         {
            List<CorrectionMistake> mistakes = new List<CorrectionMistake>();

            if (IsSelectAllMistakes)
            {
               mistakes = MistakeList.ToList();
            }
            else
            {
               mistakes.Add(MistakeList[SelectIndex]);
            }
            init = mistakes[0].IsCorrect;
            if (mistakes.Count > 1)
            {
               mistakes.Reverse();
            }
            for (int i = 0; i < mistakes.Count; i++)
            {
               if (IsSelectAllMistakes)
               {
                  this.SelectIndex = i;
               }
               Ignore(mistakes[i], init);
            }

         }
         else
         {
            CorrectionMistake mistake = this.MistakeList.Count > 0 ? mistakeList[0] : this;
            if (mistake.Range != null)
            {
               init = mistake.IsCorrect;
               Ignore(mistake, init);
            }
         }
      }
      private void Ignore(CorrectionMistake mistake, bool init)
      {
         if (mistake.Range != null)
         {
            // Repaints before the item is removed. Ignoring never changes the document text, only
            // the highlight and the list.
            mistake.DispatchMarkMistake(this.Confidence, new string[0], !init);
            if (init)
            {
               // An item already marked correct is taken out of MistakeList directly, which skips
               // the index clamping done by RemoveMistake.
               MistakeList.Remove(mistake);
            }
            else
            {
               // A first-time ignore records CorrectType as Ignored and removes the item through
               // RemoveMistake.
               mistake.CorrectType = MistakeCorrectTypes.Ignored;
               RemoveMistake(mistake);
            }

            Task.Run(() => Service.IgnoreReport(mistake));

            // Flipping IsCorrect decides the event: a first ignore publishes Ignored, and a repeat
            // publishes ReIgnored.
            mistake.IsCorrect = !init;
            this.SetIsShow();
            this.SetIsCorrect();
            ModifiedEventPublisher(mistake, !init ? CorrectionMistakeModifiedEvents.Ignored : CorrectionMistakeModifiedEvents.ReIgnored);
         }
      }

      /// <summary>
      /// Opens a modal window that proposes adding this item's Word to the custom word list. The
      /// window blocks until the user closes it.
      /// </summary>
      public override void AddRightWord()
      {
         base.AddRightWord();
         // The word type is looked up by its Name in the system settings, and the settings object
         // is cast directly to SettingRoot.
         var wordTypes = ((SettingRoot)Quadalor_Common.Util.SettingHelper.setting).Systemd.CustomWordTypes.Find(x => x.Name == "正词");


         CustomWordModel wordModel = new CustomWordModel()
         {
            word_text = this.Word,
            word_type = wordTypes.TypeId
         };
         MainWindowV00 v = new MainWindowV00();
         CustomWordView page = new CustomWordView(v);
#pragma warning disable CS0618 // 类型或成员已过时
         // The view model is made read-only and gets this item, and the ignore action is shown in
         // the page.
         page.ViewModel.Modifiable = false;
#pragma warning restore CS0618 // 类型或成员已过时
         page.ViewModel.Initialize(wordModel, wordTypes, this);
         page.ViewModel.IgnoreMistakeVisibility = Visibility.Visible;
         v.ViewModel.AddContent(page);
         v.Height = 300;
         v.Width = 350;
         // The window is sized to 350 by 300 before ShowDialog, which does not return until the
         // user closes it.
         v.ShowDialog();
      }

      /// <summary>
      /// Fills a TextBlock with the item's change list as styled runs. A ContentControl receives a
      /// new wrapping TextBlock as its content, while other control types get no TextBlock.
      /// </summary>
      public void ContentInitialized(FrameworkElement control)
      {
         // The runs come from the control's DataContext, not from this instance, although the
         // suggestion test below reads this instance.
         Quadalor_Common.Models.Corrections.CorrectionMistake mistake = control.DataContext as Quadalor_Common.Models.Corrections.CorrectionMistake;
         Brush addBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0x28, 0x73, 0xFF));
         Brush delBrush = new SolidColorBrush(Color.FromArgb(0xFF, 0xF5, 0x71, 0x71));
         System.Windows.Controls.TextBlock textBlock = null;
         if (control is System.Windows.Controls.TextBlock)
         {
            textBlock = control as System.Windows.Controls.TextBlock;
         }
         else if (control is System.Windows.Controls.ContentControl)
         {
            System.Windows.Controls.ContentControl cControl = control as System.Windows.Controls.ContentControl;
            textBlock = new System.Windows.Controls.TextBlock();
            textBlock.TextWrapping = System.Windows.TextWrapping.Wrap;
            cControl.Content = textBlock;
         }

         // Runs only for speech data, or for engineering-group items that have a suggestion to
         // show.
         if ((mistake != null && mistake.IsSpeechData)
         || (this.Type.belongId == Quadalor_Common.Util.Converter.EnumToInt(MistakeTypeAbilities.ENGINEERING)
         && !string.IsNullOrEmpty(this.SuggestionText)))
         {
            foreach (var item in mistake.ContentList)
            {
               switch (item.Category)
               {
                  case CorrectionMistakeModifiedCategories.Same:
                     // Unchanged text is shown in bold red, and added text uses the add brush.
                     textBlock.Inlines.Add(new System.Windows.Documents.Run() { Text = item.Content, Foreground = Brushes.Red, FontWeight = FontWeights.Black });
                     break;
                  case CorrectionMistakeModifiedCategories.Add:
                     textBlock.Inlines.Add(new System.Windows.Documents.Run() { Text = item.Content, Foreground = addBrush });
                     break;
                  // Deleted text is drawn with the add brush as its foreground and struck through
                  // by a 2-pixel line in the delete brush.
                  case CorrectionMistakeModifiedCategories.Delete:
                     Pen pen = new Pen() { Brush = delBrush, Thickness = 2 };
                     TextDecoration textDecoration = new TextDecoration()
                     {
                        PenOffsetUnit = TextDecorationUnit.Pixel,
                        PenThicknessUnit = TextDecorationUnit.Pixel,
                        Pen = pen,
                        Location = TextDecorationLocation.Strikethrough
                     };
                     System.Windows.Documents.Run delRun = new System.Windows.Documents.Run()
                     {
                        Text = item.Content,
                        Foreground = addBrush
                     };
                     delRun.TextDecorations.Add(textDecoration);
                     textBlock.Inlines.Add(delRun);
                     break;
                  default:
                     textBlock.Inlines.Add(new System.Windows.Documents.Run() { Text = item.Content });
                     break;
               }
            }
         }
      }

      /// <summary>
      /// Skips items already in the list, using Contains. For example, adding a child at 25 to
      /// children at 12 and 40 gives 12, 25, 40. The whole collection is then replaced, which
      /// raises a MistakeList property change.
      /// </summary>
      public override void AddMistake(CorrectionMistake mistake, bool isSub = true)
      {
         var newMistakeList = this.MistakeList.ToList();
         if (!newMistakeList.Contains(mistake))
         {
            newMistakeList.Add(mistake);
            if (newMistakeList.Count > 1)
            {
               newMistakeList.Sort((x, y) => { return x.PositionStart.CompareTo(y.PositionStart); });
            }
            this.MistakeList = new ObservableCollection<CorrectionMistake>(newMistakeList);
         }

      }

      /// <summary>
      /// Adds the items one at a time, so each new item re-sorts the list and replaces the
      /// collection again.
      /// </summary>
      public override void AddMistakeRange(List<CorrectionMistake> mistakes, bool isSub = true)
      {
         foreach (var item in mistakes)
         {
            AddMistake(item, isSub);
         }
      }


      /// <summary>
      /// Works only when the source is None. It selects the current child's range, or this item's
      /// own range when there are no children, and sets IsChecked.
      /// </summary>
      public override bool SelectMistake(CorrectionMistake mistake = null, SelectMistakeSource source =  SelectMistakeSource.None)
      {

         bool result = false;

         if(source == SelectMistakeSource.None)
         {
            Microsoft.Office.Interop.Word.Range wordRange = null;
            if (mistakeList != null && mistakeList.Count > 0)
            {
               wordRange = null;
               // An out-of-range index is reset through the field, so no notification is raised
               // and the setter does not also make a selection.
               if (mistakeList.Count <= selectIndex || selectIndex < 0)
               {
                  selectIndex = 0; 
               }
               wordRange = (Microsoft.Office.Interop.Word.Range)mistakeList[selectIndex].GetFirstRange();
            }
            else
            {
               wordRange = this.range;
            }

            if (wordRange != null)
            {
               wordRange.Select();
               this.IsChecked = true;
            }

         
         }
         return result;

      }

      /// <summary>
      /// Acts only when isSub is true. A removed child triggers the index clamp. For example, with
      /// 3 children at index 2, removing one leaves 2 children and the index becomes 1.
      /// </summary>
      public override void RemoveMistake(CorrectionMistake mistake, bool isSub = true)
      {
         if (isSub)
         {
            if (this.MistakeList.Contains(mistake))
            {
               this.MistakeList.Remove(mistake);
               this.CheckSelectIndex();
            }
            else
            {
               // A request for an item that is not in the list resets SelectIndex to 0, which
               // selects the first child.
               this.SelectIndex = 0;
            }
         }
      }

      /// <summary>
      /// Calls RemoveMistake with isSub left at its default of true, whatever isSub this method
      /// receives.
      /// </summary>
      public override void RemoveMistakeRange(List<CorrectionMistake> mistakes, bool isSub = true)
      {
         foreach (var item in mistakes)
         {
            RemoveMistake(item);
         }
      }
      public void SetSuggestionText()
      {
         // Indexes Suggestions directly, so it needs at least one suggestion and an index inside
         // the list.
         this.SuggestionText = this.Suggestions[this.SelectSuggestIndex].ToString();
         // With 3 suggestions, index 2 sets IsLastSuggestIndex to true and indexes 0 and 1 set it
         // to false.
         this.IsLastSuggestIndex = this.SelectSuggestIndex == this.Suggestions.Count - 1;
      }
      public void PrevSuggest()
      {
         // Clamped at 0. The chosen index is copied to the selected child, if any, so its own
         // SuggestionText matches. The cast assumes every child is a WordCorrectionMistake.
         this.SelectSuggestIndex = this.SelectSuggestIndex - 1 < 0 ? 0 : this.SelectSuggestIndex - 1;
         if (this.mistakeList.Count > this.selectIndex)
         {
            WordCorrectionMistake selectedMistake = (WordCorrectionMistake)this.mistakeList[this.selectIndex];
            selectedMistake.SelectSuggestIndex = this.SelectSuggestIndex;
         }
      }
      public void NextSuggest()
      {
         // Clamped at the last suggestion: with 3 suggestions at index 2 it stays 2. The chosen
         // index is copied to the selected child, the same way as in PrevSuggest.
         this.SelectSuggestIndex = this.SelectSuggestIndex + 1 >= this.Suggestions.Count ? this.SelectSuggestIndex : this.SelectSuggestIndex + 1;
         if (this.mistakeList.Count > this.selectIndex)
         {
            WordCorrectionMistake selectedMistake = (WordCorrectionMistake)this.mistakeList[this.selectIndex];
            selectedMistake.SelectSuggestIndex = this.SelectSuggestIndex;
         }
      }

   }
}
