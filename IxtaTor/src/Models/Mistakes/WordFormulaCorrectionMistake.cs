/*
 * Represents one formula finding in a Word document and shows the original and corrected formula
 * as images. When the finding is fixed or undone, it swaps those images inside the document. The
 * image files are read from App.AppPath under Word\Formula, a FileHash folder and a name made of
 * Context plus _Origin or _Corrected and .jpg. Setting CorrectType or CorrectedFormula recomputes
 * OperationText, which raises a property change for bound views. SetRanges must run before fixing
 * or ignoring, since both do nothing while the Range text is null. The constructor wires the
 * modify, ignore and zoom commands to FixMistakes, IgnoreMistakes and FormulaZoomIn.
 */
using System;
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
using System.Drawing;

namespace IxtaTor.Models.Mistakes
{
    /// <summary>
    /// 公式
    /// </summary>
    public class WordFormulaCorrectionMistake : CorrectionMistake
    {

        #region 文档成员
        /// <summary>
        /// Names the per-document folder that holds this finding's formula images.
        /// </summary>
        private string fileHash; // 文档Hash
        public string FileHash
        {
            get => fileHash;
            set => fileHash = value;
        }
        
        #endregion

        #region 公式书写
        private string operationText = string.Empty;
        /// <summary>
        /// 操作文本
        /// </summary>
        public string OperationText
        {
            get => this.operationText;
            set
            {
                this.operationText = value;
                this.NotifyPropertyChanged(nameof(this.OperationText));
            }
        }

        /// <summary>
        /// Every CorrectType assignment, including those in FixMistakes and IgnoreMistakes,
        /// refreshes OperationText after the base value is stored.
        /// </summary>
        public override MistakeCorrectTypes CorrectType
        {
            get => base.CorrectType;
            set
            {
                base.CorrectType = value;
                this.SetOperationText();
            }
        }

        /// <summary>
        /// 原始公式
        /// </summary>
        private System.Drawing.Image originalFormula = null;
        public System.Drawing.Image OriginalFormula
        {
            get => originalFormula;
            set => originalFormula = value;
        }

        /// <summary>
        /// 纠正公式
        /// </summary>
        private System.Drawing.Image correctedFormula = null;

        /// <summary>
        /// 纠正公式
        /// </summary>
        public System.Drawing.Image CorrectedFormula
        {
            get => correctedFormula;
            set
            {
                correctedFormula = value;
                // OperationText is refreshed here too, although its value depends only on
                // CorrectType and Suggestions.
                this.SetOperationText();
            }
        }
        #endregion

        #region 命令
        private CommandBase ignoreMistakeCommand;
        [JsonIgnore]
        public CommandBase IgnoreMistakeCommand
        {
            get { return ignoreMistakeCommand; }
            set { ignoreMistakeCommand = value; }
        }

        private CommandBase modifyMistakeCommand;
        [JsonIgnore]
        public CommandBase ModifyMistakeCommand
        {
            get { return modifyMistakeCommand; }
            set { modifyMistakeCommand = value; }
        }

        private CommandBase<int> formulaZoomInCommand;
        [JsonIgnore]
        public CommandBase<int> FormulaZoomInCommand
        {
            get { return formulaZoomInCommand; }
            set { formulaZoomInCommand = value; }
        }
        #endregion

        #region 构造函数

        public WordFormulaCorrectionMistake()
        {
            this.FileHash = string.Empty;
            this.ignoreMistakeCommand = new CommandBase();
            this.modifyMistakeCommand = new CommandBase();
            formulaZoomInCommand = new CommandBase<int>();
            this.ModifyMistakeCommand.CommandAction = this.FixMistakes;
            this.IgnoreMistakeCommand.CommandAction = this.IgnoreMistakes;
            FormulaZoomInCommand.CommandAction = FormulaZoomIn;
        }
        #endregion

        #region 接口属性方法

        Range range = null;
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
            // No null check is made on the first range here; its Start is read at once, so callers
            // must pass a real range.
            if (types != null && types.Length == 1)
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

        #endregion

        public override void FixMistakes()
        {
            var isCorrected = false;
            var mistake = this;
            if (mistake.Range != null)
            {
                isCorrected = mistake.IsCorrect;
                // isFix holds the old IsCorrect. True means the corrected formula is being undone
                // back to the original, and false means the fix is being applied; mark picks the
                // matching image file to insert.
                var isFix = isCorrected;
                var mark = isFix ? "Origin" : "Corrected";

                var range = (Range)mistake.GetFirstRange();
                var wordApp = range.Application;
                mistake.IsCorrect = !isCorrected;
                // Dispatch receives the old state, so whichever branch runs, the new IsCorrect
                // leads to UnmarkMistake and the finding is hidden in both directions.
                mistake.DispatchMarkMistake(Confidence, new string[0], isFix);

                // The picture is swapped only when undoing a one-character range, such as an
                // inline picture placed by an earlier fix, or when applying a fix that has at
                // least one suggestion; otherwise only state and events change.
                if ((isFix && range.End - range.Start <= 1) || (!isFix && Suggestions.Count > 0))
                {
                    var activeDoc = wordApp.ActiveDocument;
                    object start = range.Start;
                    object end = range.Start + 1;
                    // pictureRange is built from the old start before the Delete, so the new
                    // picture lands where the formula was.
                    var pictureRange = activeDoc.Range(ref start, ref end);
                    range.Delete();
                    var path = System.IO.Path.Combine(App.AppPath, "Word\\Formula", FileHash, this.Context + "_" + mark + ".jpg");
                    object rangeObj = pictureRange;
                    object floatObj = true, saveWithDocumentObj = false;
                    // By position the second argument is LinkToFile and the third
                    // SaveWithDocument, so the picture is embedded rather than linked.
                    wordApp.ActiveDocument.InlineShapes.AddPicture(path, ref saveWithDocumentObj, ref floatObj, ref rangeObj);
                    // The field now points at the inserted picture, so a later undo sees a
                    // one-character range and SelectMistake selects the picture.
                    this.range = pictureRange;

                }

                // Trace: applying a fix sets Fixed, which gives the undo label. Undoing sets Edit,
                // whose label depends on whether Suggestions has entries.
                mistake.CorrectType = isFix ? MistakeCorrectTypes.Edit : MistakeCorrectTypes.Fixed;

                ModifiedEventPublisher(mistake, isFix ? CorrectionMistakeModifiedEvents.Unfixed : CorrectionMistakeModifiedEvents.Fixed);
            }
        }

        private void SetOperationText()
        {
            // CorrectType values not listed leave OperationText as it was.
            switch (this.CorrectType)
            {
                case MistakeCorrectTypes.Edit:
                    {
                        this.OperationText = this.Suggestions.Count > 0 ? "替换" : "忽略";
                    }
                    break;
                case MistakeCorrectTypes.Origin:
                case MistakeCorrectTypes.Fixed:
                case MistakeCorrectTypes.Dropped:
                    this.OperationText = "撤销";
                    break;
            }
        }

        public override void IgnoreMistakes()
        {
            var isCorrected = false;
            var mistake = this;
            if (mistake.Range != null)
            {
                isCorrected = mistake.IsCorrect;
                var isFix = !isCorrected;
                mistake.IsCorrect = !isCorrected;
                mistake.DispatchMarkMistake(Confidence, new string[0], isCorrected);

                // Only ignoring records Origin. Undoing an ignore leaves CorrectType, and so
                // OperationText, unchanged, and unlike a chart or note the finding stays in its
                // list.
                if (isFix)
                {
                    mistake.CorrectType = MistakeCorrectTypes.Origin;
                }

                ModifiedEventPublisher(mistake, isFix ? CorrectionMistakeModifiedEvents.NormalWord : CorrectionMistakeModifiedEvents.Restored);
            }
        }
        private void FormulaZoomIn(int isOrigin)
        {
            // An argument of 1 selects the original image and file; any other value selects the
            // corrected one.
            System.Drawing.Image curFormula = isOrigin == 1 ? this.OriginalFormula : this.CorrectedFormula;
            string mark = isOrigin == 1 ? "Origin" : "Corrected"; 
            // The in-memory image only gates the call; what actually opens is the jpg at the built
            // path.
            if (curFormula != null)
            {
                string path = System.IO.Path.Combine(App.AppPath, "Word\\Formula", FileHash, this.Context + "_" + mark + ".jpg");
                System.Diagnostics.Process ps = new System.Diagnostics.Process();
                ps.StartInfo.FileName = path;
                ps.StartInfo.Arguments = @"rundll32.exe C://WINDOWS//system32//shimgvw.dll,ImageView_Fullscreen";
                // Shell execution opens the file with its associated program; Close then releases
                // this Process object without waiting for or ending the viewer.
                ps.StartInfo.UseShellExecute = true;
                ps.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                ps.Start();
                ps.Close();
            }
        }
        public override void MarkMistake(bool isCorrect, AddinHost host = AddinHost.Words)
        {
            base.MarkMistake(isCorrect, host);
            // IsShow follows each mark and unmark, so bound views can show or hide the finding.
            IsShow = true;
        }
        public override void UnmarkMistake(AddinHost host = AddinHost.Words)
        {
            base.UnmarkMistake(host);
            IsShow = false;
        }
    }
}
