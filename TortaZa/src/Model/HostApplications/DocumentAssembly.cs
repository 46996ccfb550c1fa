using Microsoft.Office.Interop.Word;
using Newtonsoft.Json.Linq;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Interfaces.Visualizations;
using Quadalor_Common.Models;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Services.Entities.Correction;
using Quadalor_Common.Util;
using IxtaTor.Models.Mistakes;
using TortaZa;
using TortaZa.Model.Corrections;
using TortaZa.ViewModels.Presentations.Page.Correct;
using TortaZa.ViewModels.Presentations.Page.Polish;
using TortaZa.Views.Forms.TaskPanels;
using Quadalor_Common.Core.ApiCode.Common;
using Core = Quadalor_Common.Core;
using CorrectionMistakes = Quadalor_Common.Models.Corrections.CorrectionMistakes;
using Office = Microsoft.Office.Core;
using Task = System.Threading.Tasks.Task;
using Word = Microsoft.Office.Interop.Word;

namespace TortaZa.Model.HostApplications
{
    /// <summary>
    /// Each instance holds one Document and its pane, so the queues, flags and probe ranges below
    /// belong to one document's run. ProgressAdding and ProgressMax are also per instance and are
    /// shared by every progress animation started on it.
    /// </summary>
    public class DocumentAssembly : Quadalor_Common.Interfaces.Base.HostAssemblyBase
    {
        /// <summary>
        /// Text segments waiting to be checked. GenerateCorrectionDictionaryNew fills it through
        /// AddEnqueue and TextCorrectAsync drains it. CorrectNew replaces it with a new queue
        /// before either task starts, so segments left from an earlier run are not checked.
        /// </summary>
        private ConcurrentQueue<SegmentQueue> wordsSegments { get; set; }
        /// <summary>
        /// Phonetic text paired with wordsSegments. AddEnqueue enqueues one entry here in the same
        /// step as each word segment, so the n-th entry covers the same document pieces as the n-th
        /// segment. TextCorrectAsync dequeues it separately, right after trying the word queue.
        /// </summary>
        private ConcurrentQueue<string> phoneticSegments { get; set; }

        /// <summary>
        /// Set false when GenerateCorrectionDictionaryNew starts and true only after its last
        /// enqueue and cache writes. TextCorrectAsync stops polling once this is true and
        /// wordsSegments is empty, so setting it any earlier would end correction with segments
        /// still to come.
        /// </summary>
        private bool dictionaryDone { get; set; }
        /// <summary>
        /// Exception thrown by the dictionary task, stored by the task wrapper in CorrectNew and
        /// rethrown by TextCorrectAsync on its next poll. CorrectNew resets it to null before each
        /// run.
        /// </summary>
        private Exception dictionaryError { get; set; }

        /// <summary>
        /// Probe ranges for the range overload of BinaryTreeSplitPage. They stay null until
        /// GenerateCorrectionDictionaryNew assigns them, so that overload must not run before it.
        /// </summary>
        private Range binaryStartRange { get; set; }
        private Range binaryEndRange { get; set; }

        /// <summary>
        /// Break characters trimmed from text placed into page, chapter and header placeholders, so
        /// that they do not end up inside the format text.
        /// </summary>
        private static char[] articleSpecialChars = new char[] { '\x07', '\r', '\v', '\f' };

        private Document currentDocument;
        public Document CurrentDocument
        {
            get => currentDocument;
            set => currentDocument = value;
        }
        public DateTime LatestCorrectTime { get; set; }
        public int LatestCorrectCharNum { get; set; }

        private bool isActive = false;
        /// <summary>
        /// The setter first copies the pane's real Visible into TaskPanelVisibility when the two
        /// differ. It then applies SetTaskPanelVisibility with the new active flag.
        /// </summary>
        public bool IsActive {
            get => isActive;
            set
            {
                isActive = value;
                if (TaskPanel != null)
                {
                    if (TaskPanelVisibility != TaskPanel.Visible)
                    {
                        TaskPanelVisibility = TaskPanel.Visible;
                    }
                }
                SetTaskPanelVisibility();
            }
        }

        public bool ProgressAdding { get; set; }
        public double ProgressMax { get; set; }

        private bool taskPanelVisibility = false;
        /// <summary>
        /// The user's wish to see the pane. The pane is actually shown only when this and IsActive
        /// are both true.
        /// </summary>
        public bool TaskPanelVisibility
        {
            get => taskPanelVisibility;
            set
            {
                taskPanelVisibility = value;
                SetTaskPanelVisibility();
            }
        }

        private string uniqueId;
        public Microsoft.Office.Tools.CustomTaskPane TaskPanel { get; set; }
        public ProofTaskPanelView Proof { get; set; }

        public string UniqueId
        {
            get => uniqueId;
            set => uniqueId = value;
        }

        private long createTimestamp;

        private FileInfo fileInfo { get; set; }
        public AddinHost Host { get; set; }

        /// <summary>
        /// Returns the Unix time of the file's creation, via DateTime2Unix, when UniqueId names an
        /// existing file. Otherwise it returns the timestamp given to the constructor, which is 0
        /// for an instance made by the parameterless constructor.
        /// </summary>
        public long CreatedAt
        {
            get
            {
                if (File.Exists(UniqueId))
                {
                    fileInfo = new FileInfo(UniqueId);
                    return fileInfo.CreationTime.DateTime2Unix(); ;
                }

                return createTimestamp;
            }
        }

        private string ability;

        public string Ability
        {
            get => ability;
            set => ability = value;
        }

        public ObservableCollection<CorrectionCategoryModel> Categories {get;set;} = new ObservableCollection<CorrectionCategoryModel>();
        /// <summary>
        /// Leaves CurrentDocument and UniqueId null, so every member that reads CurrentDocument
        /// needs it assigned first.
        /// </summary>
        public DocumentAssembly() {
            Initilize();
        }

        /// <summary>
        /// UniqueId becomes the document's FullName, which CreatedAt also treats as a file path.
        /// </summary>
        public DocumentAssembly(Document doc, long timestamp)
        {
            currentDocument = doc;
            UniqueId = doc.FullName;
            createTimestamp = timestamp;
            Initilize();
        }

        /// <summary>
        /// Marks the instance active. At construction no pane exists yet, so SetTaskPanelVisibility
        /// does nothing and only the flag is recorded.
        /// </summary>
        public void Initilize()
        {
            IsActive = true;
        }

        #region Hosting Helper
        /// <summary>
        /// Turns a null Text from Word into an empty string, so callers can take Length, IndexOf or
        /// Trim on the result without a null check.
        /// </summary>
        protected string GetRangeText(Range range)
        {
            return string.IsNullOrEmpty(range.Text) ? "" : range.Text;
        }

        #endregion
        #region TaskPane & Proofment Bar
        /// <summary>
        /// The shown state is IsActive AND the stored wish. The ribbon's proof button label is
        /// refreshed to match whatever was applied.
        /// </summary>
        private void SetTaskPanelVisibility()
        {
            if (TaskPanel != null)
            {
                TaskPanel.Visible = IsActive && taskPanelVisibility;
                Globals.Ribbons.Quadalor_Menu.SetShowProofButtonLebel(TaskPanel.Visible);
            }
        }

        /// <summary>
        /// Creates the pane once per instance, docked on the right with docking locked, and then
        /// applies the wish. The width is 490 pixels at 96 DPI, scaled by the horizontal DPI: 144
        /// DPI gives 490 × 1.5 = 735. The width is set again on every call, not only at creation.
        /// </summary>
        public void ShowTaskPanel(bool showPanel)
        {
            Log.Information(showPanel ? "Show task panel." : "Close task panel.");
            var taskpanelSize = IxtaTor.Models.PrimaryScreen.WorkingArea;
            int dpiX = IxtaTor.Models.PrimaryScreen.DpiX;
            int dpiY = IxtaTor.Models.PrimaryScreen.DpiY;
            var scale = (double)dpiX / 96;
            int width = (int)(490 * scale);
            if (TaskPanel is null)
            {
                Proof = new ProofTaskPanelView();
                TaskPanel = Globals.ThisAddIn.CustomTaskPanes.Add(Proof, " ");
                TaskPanel.Width = width;
                TaskPanel.DockPosition = Office.MsoCTPDockPosition.msoCTPDockPositionRight;
                TaskPanel.DockPositionRestrict = Office.MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNoChange;
                // Hooked once, when the pane is created, so visibility changes made outside
                // SetTaskPanelVisibility still update the ribbon label.
                TaskPanel.VisibleChanged += TaskPanel_VisibleChanged;
            }
            TaskPanelVisibility = showPanel;
            TaskPanel.Width = width;
        }

        /// <summary>
        /// Keeps the ribbon label in step with the pane whenever its visibility changes.
        /// </summary>
        private void TaskPanel_VisibleChanged(object sender, EventArgs e)
        {
            Globals.Ribbons.Quadalor_Menu.SetShowProofButtonLebel(TaskPanel.Visible);
        }
        #endregion

        /// <summary>
        /// Empties the pane's list and removes this document's cached entry; the cache is touched
        /// only when the pane's view model exists. It then resets shading and underline on the
        /// entire document body. Because the reset covers all body text, shading or underlines
        /// applied by the user there are cleared too.
        /// </summary>
        public void ClearMistakes()
        {
            if (Proof?.ViewModel is not null)
            {
                Proof.ViewModel.ClearMistakes();
                CorrectionMistakes.CorrectionInformationEntity entity = App.CorrectionMistakeTemporary.FindName(CurrentDocument.FullName, HostProducts.Word);
                if (entity is not null)
                {
                    int index = App.CorrectionMistakeTemporary.IndexOf(entity, HostProducts.Word);
                    App.CorrectionMistakeTemporary.RemoveAt(index, HostProducts.Word);
                }
            }
            CurrentDocument.Content.Font.Shading.BackgroundPatternColor = WdColor.wdColorAutomatic;
            CurrentDocument.Content.Font.UnderlineColor = WdColor.wdColorAutomatic;
            CurrentDocument.Content.Font.Underline = WdUnderline.wdUnderlineNone;
        }

        /// <summary>
        /// Monitor word select -_-
        /// </summary>
        public void SeletionChanged(Selection selection)
        {
            // The selected range reaches the pane only when the bottom-most frame of the current
            // call stack is a method named Invoke. Selection changes arriving by any other call
            // path are ignored.
            StackTrace stackTrace = new StackTrace();
            var frames = stackTrace.GetFrames();
            var last = frames.Last();
            var lastMethod = last.GetMethod();
            var name = lastMethod.Name;
            if (name == "Invoke" && Proof != null)
            {
                Proof.ViewModel.SelectMistake(selection.Range, SelectMistakeSource.Document);
            }
        }

        /// <summary>
        /// The list is changed in place. Mistakes that are rejected are removed, and the rest get
        /// their Word range where their word is found.
        /// </summary>
        public void LocateMistakes(ref List<CorrectionMistake> mistakes)
        {
            Serilog.Log.Information("LocateMistakes Start.");
            // The index advances only after a successful step. When a mistake throws, it is
            // removed and the same index then points at the next one: for [a, b, c] with b
            // failing, b is dropped and c is handled at index 1. A mistake whose word is not found
            // stays in the list without a range.
            int index = 0;
            while (mistakes.Count > 0 && index < mistakes.Count)
            {
                CorrectionMistake mistake = mistakes[index];
                try
                {
                    // A negative start goes through the catch below, so it is logged and removed
                    // like any other failure.
                    if(mistake.PositionStart >= 0)
                    {
                        // The word is compared after ReplaceSpecialChars(true), which is the same
                        // form LocateMistake gives the text it reads from the document.
                        Range mistakeRange = LocateMistake(mistake.PositionStart, mistake.PositionEnd, mistake.WordHtml.ReplaceSpecialChars(true));

                        if(mistakeRange is not null)
                        {
                            mistake.SetRanges(new Type[] { typeof(Range) }, new object[] { mistakeRange });
                        }
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(string.Format("Mistake position < 0", new object[0]));
                    }
                    index++;
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                    mistakes.Remove(mistake);
                    continue;
                }
            }
            Serilog.Log.Information("LocateMistakes End.");
        }

        /// <summary>
        /// Tries the given span first. If its text does not match the word, it searches a window
        /// from 10 characters before start to 10 after the word's end. For example, start 50 and a
        /// 4-character word search 40..64, clamped to the document. Null when the word is not there.
        /// </summary>
        private Range LocateMistake(int start, int end, string word)
        {
            // If either the table check or the \x0001 check throws, LocateMistakes removes the
            // mistake. In the fallback search the first occurrence of the word inside the window
            // wins: for window 40..64 with the word found 12 characters in, the result is 52..56.
            Range range = null;
            string rangeText = string.Empty;
            CorrectionMistakes.CorrectionInformationEntity info = App.GetCorrectionInformation(CurrentDocument.FullName, HostProducts.Word);

            try { 
                //验证提示的开始位置数值是否正确
                range = CurrentDocument.Range(start, end);
                rangeText = HostHelper.ReplaceSpecialChars(GetRangeText(range), true);
                // Inside a table, a word containing a line break is rejected instead of being
                // mapped.
                if (App.IsRangeInTable(range, info) && word.Contains("\n"))
                {
                    throw new ArgumentOutOfRangeException("Range","The range is in the table and spans rows or columns.");
                }
                // A span holding \x0001 is rejected outright and takes the same exception path as
                // the table check.
                if (rangeText.Contains("\x0001"))
                {
                    throw new ArgumentOutOfRangeException("Range","The range contains SOH.");
                }
            }
            catch(Exception e)
            {
                throw e;
            }
            //if 提示的那段内容能被对上
            if (!string.IsNullOrEmpty(rangeText) && rangeText.Equals(word))
            {
                // Exact match: the span from the service still fits the current text.
                Serilog.Log.Debug("Found mistake {2}, between {0} and {1}", start, end, word);
                return range;
            }

            #region range不对的时候用的逻辑
            //range内容偏移极限的纠错范围
            int min = start - 10;
            // The window is built from start and the word's length; end is not used here. Both
            // bounds are clamped to 0 and Content.End.
            int max = start + word.Length + 10;
            if (min < 0) min = 0;
            if (max > CurrentDocument.Content.End) max = CurrentDocument.Content.End;
            //重新选区
            try
            {
                // Unlike the exact test above, the window text is searched as Word returns it,
                // without ReplaceSpecialChars.
                range = CurrentDocument.Range(min, max);
                rangeText = GetRangeText(range);
            }
            catch(Exception e)
            {
                throw e;
            }
            //降级处理，原范围无法定位错误单词时，查找问题单词
            if (range != null)
            {
                // For an empty window the pointer is 0, so the result is a range of the word's
                // length at the window start.
                int pointer = GetRangeText(range).Length == 0 ? 0 : GetRangeText(range).IndexOf(word);
                if (pointer < 0) return null;
                // Start is moved first and End is then computed from the new Start, so the range
                // spans exactly the word's length.
                range.Start = range.Start + pointer;
                range.End = range.Start + word.Length;
                string rangeTextDowngradeLocate = GetRangeText(range);
            }
            Log.Debug("Downgranding mistake {2}, between {0} and {1}", range.Start, range.End, word);
            return range;
            #endregion

        }

        /// <summary>
        /// Returns null when the mistake can no longer be found. Otherwise the new range is set on
        /// the object returned by Clone&lt;WordCorrectionMistake&gt;, not on the argument.
        /// </summary>
        public CorrectionMistake ReLocateMistake(CorrectionMistake mistake)
        {
            CorrectionMistake result = null;
             
            Range mistakeRange = GetMistakeRange(mistake);

            if (mistakeRange is not null)
            {
                result = mistake.Clone<WordCorrectionMistake>();
                result.SetRanges(new Type[] { typeof(Range) }, new object[] { mistakeRange });
            }

            return result;
        }

        /// <summary>
        /// Tries the stored span first, comparing both sides after ReplaceSpecialChars. Otherwise
        /// it finds the first occurrence of mistake.Context in the plain text of the whole document
        /// and places the word inside it, keeping the stored span length. Example: context at 200,
        /// word 10 characters into the context and stored span 50..54 give 210..214. Positions in
        /// the plain text are used directly as document positions.
        /// </summary>
        private Range GetMistakeRange(CorrectionMistake mistake)
        {
            Range mistakeRange;
            mistakeRange = CurrentDocument.Range(mistake.PositionStart, mistake.PositionEnd);
            string rangeText = HostHelper.ReplaceSpecialChars(GetRangeText(mistakeRange), true);
            string mistakeWord = HostHelper.ReplaceSpecialChars(mistake.WordHtml, true);
            if (!string.IsNullOrEmpty(rangeText) && rangeText.Equals(mistakeWord))
            {
                return mistakeRange;
            }
            //如果原位置查询与原错别字不一致，则降级查询即文章中间查找匹配，存在匹配到多个、找不到重复单词的问题
            string articleText = GetRangeText(CurrentDocument.Content);
            string plainText = HostHelper.ReplaceSpecialChars(articleText, true);
            int index = plainText.IndexOf(mistake.Context);

            // The context is not in the document, so the mistake cannot be relocated.
            if(index < 0)
            {
                return null;
            }

            var indexInContext = mistake.Context.IndexOf(mistakeWord);
            mistakeRange = CurrentDocument.Range(index + indexInContext, index + indexInContext + mistake.PositionEnd - mistake.PositionStart);
            var rangeText1 = GetRangeText(mistakeRange);
            return mistakeRange;
        }

        /// <summary>
        /// Snapshots the pane's mistakes whose runtime type name is exactly WordCorrectionMistake,
        /// so other mistake classes are not saved. A non-empty snapshot replaces or adds this
        /// document's cached entry, and an empty one removes the entry. The replacement is the new
        /// entity built here, and this code copies nothing else over from the old entry.
        /// </summary>
        public void SaveCorrectionMistake()
        {
            CorrectionMistakes.CorrectionInformationEntity entity = new()
            {
                FullPath = CurrentDocument.FullName,
            };
            var mistakes = Proof?.ViewModel?.MistakeList.ToList().FindAll(x => x.GetType().Name == nameof(WordCorrectionMistake));
            CorrectionMistakes.CorrectionInformationEntity tempEntity = App.CorrectionMistakeTemporary?.FindName(CurrentDocument.FullName, HostProducts.Word);

            if (mistakes is not null && mistakes.Any())
            {
                mistakes.ForEach(x => entity.CorrectionMistakes.Add(x));
                if(tempEntity is not null)
                {
                    // Replacing by index keeps the entry at its place in the cache list.
                    int index = App.CorrectionMistakeTemporary.IndexOf(tempEntity, HostProducts.Word);
                    App.CorrectionMistakeTemporary.SetCorrectionInformation(index, entity, HostProducts.Word);
                }
                else
                {
                    App.CorrectionMistakeTemporary.Add(entity, HostProducts.Word);
                }
            }
            else
            {
                if(tempEntity is not null)
                {
                    int index = App.CorrectionMistakeTemporary.IndexOf(tempEntity, HostProducts.Word);
                    App.CorrectionMistakeTemporary.RemoveAt(index, HostProducts.Word);
                }
            }

        }

        #region Polish
        /// <summary>
        /// Clears old results, switches the pane to its AIPolish view and starts DoPolishAsync on
        /// the thread pool. The closing command is rewired on each call, so closing the window
        /// cancels this run's token, which DoPolishAsync sees at its IsTaskCancled checks.
        /// </summary>
        public void Polish(PolishingViewModel viewModle)
        {
            ClearMistakes();
            Proof.ViewModel.Initialize(null, false, CorrectionTaskPanelSubdivides.AIPolish);
            CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
            Task correctionTask = Task.Run(() =>
            {
                this.DoPolishAsync(viewModle, cancelTokenSource);
            }, cancelTokenSource.Token);
            viewModle.Host.ViewModel.WindowClosingCommand.CommandAction = () =>
            {
                viewModle.Host.ViewModel.DoWindowClosing();
                cancelTokenSource.Cancel();
                correctionTask.Dispose();
            };
        }

        /// <summary>
        /// Builds the polish dictionary and sends the first text section to the polish service.
        /// When the service answers asynchronously, it waits on PolishProgress. It then maps each
        /// returned item to a Word range and sets the view model to Done, Empty or Failed.
        /// Cancellation only writes a log entry; any other exception sets Failed with a fixed
        /// message.
        /// </summary>
        private async void DoPolishAsync(PolishingViewModel viewModle, CancellationTokenSource cancellationToken = null)
        {
            try
            {
                viewModle.ProgressValue = 0;
                viewModle.WordProcessing = true;
                viewModle.BtnVisibility = System.Windows.Visibility.Hidden;
                // 基于路径创建哈希，保证文档打开前和打开后的哈希不会发生变化
                string fileHash = EncryptUtil.Sha128(CurrentDocument.FullName);
                // In Release builds the dictionary is built on another pool task that is awaited;
                // in other environments it runs inline on this thread.
                if (App.CurrentEnvironment == Environments.Release)
                {
                    await Task.Run(() =>
                    {
                        GeneratePolishDictinary(viewModle, cancellationToken);
                    });
                }
                else
                {
                    GeneratePolishDictinary(viewModle, cancellationToken);
                }

                if (App.Setting.Systemd.DebugMode.GetValue())
                {
                    viewModle.Chronograph.Count();  //字典生成计时
                }

                // The bar is reset after dictionary building, so the service phase starts again
                // from 0.
                viewModle.ProgressValue = 0;
                viewModle.WordProcessing = false;

                List<CorrectionMistake> mistakes = new List<CorrectionMistake>();
                string errorMessage = string.Empty;

                // offset and start are the selection start, or 0 when the selection is empty and
                // the whole document is used. offset is what Relocate adds back to service
                // positions.
                int offset = CurrentDocument.ActiveWindow.Selection.Start == CurrentDocument.ActiveWindow.Selection.End ? 0 : CurrentDocument.ActiveWindow.Selection.Start; ;
                int start = CurrentDocument.ActiveWindow.Selection.Start == CurrentDocument.ActiveWindow.Selection.End ? 0 : CurrentDocument.ActiveWindow.Selection.Start;
                string text = HostHelper.ReplaceSpecialChars(CurrentDocument.ActiveWindow.Selection.Start == CurrentDocument.ActiveWindow.Selection.End ? CurrentDocument.Content.Text : CurrentDocument.ActiveWindow.Selection.Range.Text, true);
                int totalLength = text.Length;
                var dictionary = App.CorrectionMistakeTemporary.FindName(CurrentDocument.FullName, HostProducts.Word)?.CorrectionDictionary;
                // The cached dictionary for this document, stored by GeneratePolishDictinary, is
                // cut into sections, and only the first section is sent in this pass.
                var segments = dictionary.GetTextsSections(start, totalLength, CurrentDocument.Content.End);
                string articlePart = segments[0];
                // The call blocks on Result. The path of correction.json in the polish cache is
                // passed along; the dictionary builder has just left that file empty.
                var result = Core.Service.PolishAsync(articlePart, App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "correction.json")).Result;
                CorrectBriefResult correctResult;
                // An ApiResult with a failure code ends the pass with the service's message before
                // any mapping.
                if (result is ApiResult)
                {
                    ApiResult apiResult = result as ApiResult;
                    if (apiResult is not null && apiResult.code != ReturnCode.AllSuccessed)
                    {
                        viewModle.CorrectMessage = apiResult.GetMessage();
                        viewModle.CorrectStatus = TaskPanelStatusEum.Failed;
                        return;
                    }
                }
                correctResult = result as CorrectBriefResult;
                // async true means the service queued the job under task_id. The stop button is
                // shown, and PolishProgress polls until a final result arrives, which then
                // replaces correctResult.
                if (correctResult?.async is not null && (bool)correctResult.async)
                {
                    viewModle.BtnVisibility = System.Windows.Visibility.Visible;
                    viewModle.BtnEnabled = true;
                    string taskId = correctResult.task_id;
                    viewModle.PolishTaskId = taskId;
                    var progress = PolishProgress(viewModle, cancellationToken);
                    correctResult = progress;
                    taskId = null;
                    progress = null;
                }
                if (correctResult is not null && correctResult.code == ReturnCode.AllSuccessed)
                {
                    // Sorted by start so that Relocate sees the items in document order.
                    correctResult.checklist.Sort((x, y) => x.PositionStart.CompareTo(y.PositionStart));
                    foreach (var item in correctResult.checklist)
                    {
                        // Relocate maps upload-text positions back to document positions using the
                        // selection offset. An item left with a negative start or end is dropped
                        // with a warning.
                        dictionary.Relocate(item, offset, false);
                        CorrectionMistake mistake = null;
                        if (item.PositionEnd < 0 || item.PositionStart < 0)
                        {
                            Log.Warning("CorrectionMistake {0} abandoned, location failed.", item);
                            continue;
                        }
                        Word.Range mistakeRange = CurrentDocument.Range(item.PositionStart, item.PositionEnd);
                        // Each kept item becomes a WordAIPolishCorrectionMistake bound to its Word
                        // range.
                        mistake = item.Clone<WordAIPolishCorrectionMistake>();
                        mistake.SetRanges(new Type[] { typeof(Word.Range) }, new object[] { mistakeRange });
                        mistakes.Add(mistake);
                    }
                    // The bar goes to 99 here unless the user has stopped polishing; this method
                    // does not set it to 100.
                    if (!viewModle.PolishStoped)
                        viewModle.ProgressValue = 99;
                }
                else if (correctResult is not null)
                {
                    errorMessage = correctResult.GetMessage();
                }
                else
                {
                    errorMessage = "服务器连接失败";
                }

                if (App.Setting.Systemd.DebugMode.GetValue())
                {
                    viewModle.Chronograph.Count();  //返回结果计时
                }

                // The pane is filled through the UI dispatcher because this code runs on a pool
                // thread.
                if (mistakes.Any())
                {
                    mistakes.Sort((x, y) => x.PositionStart.CompareTo(y.PositionStart));
                    Serilog.Log.Information("润色结果总数：{0}", mistakes.Count);
                    viewModle.Control.Dispatcher.Invoke(() =>
                    {
                        Proof.ViewModel.Initialize(mistakes, false, CorrectionTaskPanelSubdivides.AIPolish);
                    });
                    viewModle.Chronograph.Count();  //定位计时

                    viewModle.CorrectStatus = TaskPanelStatusEum.Done;
                }
                else
                {
                    viewModle.Chronograph.Count();  //定位计时
                    // No mistakes and no message means there was nothing to polish; a message
                    // means the call failed.
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        viewModle.CorrectStatus = TaskPanelStatusEum.Empty;
                    }
                    else
                    {
                        viewModle.CorrectMessage = errorMessage;
                        viewModle.CorrectStatus = TaskPanelStatusEum.Failed;
                    }
                }

                fileHash = null;
                errorMessage = null;
                text = null;
                dictionary = null;
                segments = null;
                articlePart = null;
                result = null;
                correctResult = null;

            }
            catch (TaskCanceledException re)
            {
                Serilog.Log.Error(re, "User interrupted correction processions.");
            }
            catch (Exception ex)
            {
                viewModle.CorrectMessage = "文档内含有隐藏字符,暂时无法校对";
                viewModle.CorrectStatus = TaskPanelStatusEum.Failed;
                Serilog.Log.Error(ex, ex.Message);
            }
        }

        /// <summary>
        /// Polls the polish task every 6 seconds. A numeric result is the service's progress, and
        /// the bar is animated toward it in about 4 seconds with a delay of 4000 / (new − current)
        /// ms per step: from 20 to 60 that is 100 ms per step. A non-null, non-numeric result is
        /// the final answer, and null ends with null. The loop also ends if ProgressValue reaches
        /// 100.
        /// </summary>
        public CorrectBriefResult PolishProgress(PolishingViewModel viewModel, CancellationTokenSource cancellationToken = null)
        {
            CorrectBriefResult correctResult = null;
            string taskId = viewModel.PolishTaskId;
            while (viewModel.ProgressValue != 100)
            {
                Task.Delay(6000).Wait();
                // Cancellation is checked after each wait, so a stop takes effect within one poll
                // period.
                IsTaskCancled(cancellationToken);
                var result = Core.Service.GetPolishProgressAsync(taskId).Result;
                var currentValue = viewModel.ProgressValue;
                double value = 0;
                if (result is not null && double.TryParse(result.ToString(), out value))
                {
                    // Only a changed value starts an animation; an unchanged one just polls again.
                    if (currentValue != value)
                    {
                        ProgressMax = value;
                        var span = 4000 / (int)(ProgressMax - currentValue);
                        // Not awaited, so the animation runs alongside the polling.
                        // FakeProgressAsync's own guard keeps one animation loop at a time.
                        FakeProgressAsync(viewModel, currentValue, 1, span, value);
                    }
                    continue;
                }
                else
                {
                    if (result is not null)
                    {
                        if (!viewModel.PolishStoped)
                        {
                            // The final answer pushes the bar toward 99 over about 6 seconds,
                            // unless the user has stopped polishing.
                            value = 99;
                            if (currentValue != value)
                            {
                                ProgressMax = value;
                                var span = 6000 / (int)(ProgressMax - currentValue);
                                FakeProgressAsync(viewModel, currentValue, 1, span, value);
                            }
                        }
                        correctResult = (CorrectBriefResult)result;
                        break;
                    }
                    else
                    {
                        correctResult = null;
                        break;
                    }
                }
            }
            return correctResult;
        }

        /// <summary>
        /// Rebuilds this document's polish dictionary. The raw text is split on Word's break
        /// markers and the plain upload text on '\n'. Each non-empty upload part is matched to its
        /// document span: when FindFragmentArticle finds it in the cached dictionary the fragment
        /// is reused, otherwise a new one is created. At the end the dictionary holds only this
        /// run's fragments, the article and upload texts are written to the polish cache,
        /// correction.json is emptied and the entry is stored in the temporary cache.
        /// </summary>
        public void GeneratePolishDictinary(PolishingViewModel viewModel, CancellationTokenSource cancellationToken = null)
        {
            bool selectionIsAll = CurrentDocument.ActiveWindow.Selection.Start == CurrentDocument.ActiveWindow.Selection.End;
            string filePath = CurrentDocument.FullName;
            string fileHash = EncryptUtil.Sha128(filePath);
            string plainArticle = selectionIsAll ? GetRangeText(CurrentDocument.Content) : GetRangeText(CurrentDocument.ActiveWindow.Selection.Range);
            CorrectionMistakes.CorrectionInformationEntity info = App.CorrectionMistakeTemporary.FindName(CurrentDocument.FullName, HostProducts.Word);
            // A new entry is made when none is cached; it is stored at the end of the method.
            info ??= new CorrectionMistakes.CorrectionInformationEntity { FullPath = CurrentDocument.FullName, HostProduct = HostProducts.Word };
            string article = plainArticle;
            Log.Information("Removed unuseable section article: {0}", article);
            string upload = HostHelper.ReplaceSpecialChars(plainArticle, true);
            Log.Information("Removed unuseable section upload: {0}", upload);
            int articleEnd = selectionIsAll ? CurrentDocument.Content.End : CurrentDocument.ActiveWindow.Selection.End;
            // "\r\a" comes before "\r", so where both match String.Split uses the two-character
            // marker. A table cell end then gives one split instead of an extra empty piece.
            string[] spilters = new string[] { "\r\a", "\a", "\r", "\v", "\f" };
            string[] articleSplitPart = article.Split(spilters, StringSplitOptions.None);
            string[] textSplitPart = upload.Split(new char[] { '\n' });
            // 加载之前的缓存，若不存在缓存就创建一个词典
            CorrectionDictionaryAbstract dictionary = info?.CorrectionDictionary is not null ? info.CorrectionDictionary : App.CorrectionHostFactory.CreateCorrectionDictionary();
            // Makes sure the entry points at the dictionary used below, so a newly created
            // dictionary is the one stored at the end.
            if (!ReferenceEquals(info.CorrectionDictionary, dictionary))
            {
                info.CorrectionDictionary = dictionary;
            }
            //创建游标，用于在大字典里高速查找小字典
            int dictionarypointer = 0;
            //创建光标，用于在文章中的定位，询问API时，采用分段生成(顾名思义，upload需要通知API的片段)
            int articlePointer = selectionIsAll ? 0 : CurrentDocument.ActiveWindow.Selection.Start;
            int articlePointerTemp = 0;
            int uploadPointer = articlePointer;
            string articlePart = string.Empty;
            string uploadPart = string.Empty;
            //创建一个暂存List
            List<CorrectionFragmentAbstract> tempFragments = new List<CorrectionFragmentAbstract>();
            CorrectionFragmentAbstract fragment;
            Log.Information("Article split parts. total {0}", articleSplitPart.Length);
            Range articleRange = null;
            //差分进度
            double progressSpan = 100.0 / textSplitPart.Length;
            // Each processed upload part adds the same share of 100: 50 parts give 2 each. Parts
            // skipped as empty add nothing.
            for (int partIndex = 0; partIndex < textSplitPart.Length; partIndex++)
            {
                IsTaskCancled(cancellationToken);

                List<CorrectionCharacter> characters = new List<CorrectionCharacter>();

                fragment = null;

                Log.Information("Handling {0} upload part", partIndex + 1);

                uploadPart = textSplitPart[partIndex];

                if (string.IsNullOrEmpty(uploadPart))
                {
                    continue;
                }
                // First guess of the part's end: its length plus one break character, clamped to
                // the text end. With articlePointer 100 and part "Hello" the guess is 106.
                int endIndex = setArticleEnd(articlePointer + uploadPart.Length + 1, articleEnd);

                //如果当前片段全都是\r\a,直接添加一次索引
                while (string.IsNullOrEmpty(articleSplitPart[articlePointerTemp].RemoveInvisibleCharas()))
                {
                    // Each skipped raw piece that holds only invisible characters widens the guess
                    // by its length plus one for its delimiter.
                    endIndex += articleSplitPart[articlePointerTemp].Length + 1;
                    articlePointerTemp++;
                }
                // 防止表格引起的位置错乱
                endIndex = setArticleEnd(endIndex, articleEnd);
                articlePart = articleSplitPart[articlePointerTemp];
                Log.Information("Upload part is {0}", uploadPart);
                articleRange = CurrentDocument.Range(articlePointer, endIndex);
                var rangeText = GetRangeText(articleRange);
                Log.Information("Text is {0}", rangeText);
                StringBuilder builder = new StringBuilder();
                string endCharters = string.IsNullOrEmpty(rangeText) ? "" : rangeText.Last().ToString();
                // Fast path, when the span's visible text equals the upload part and ends in a
                // break character: every character is taken as visible at consecutive positions.
                // Otherwise the span is rebuilt character by character with
                // GetInvisibleCharacters. It first matches the upload part, then reads on until a
                // break character, and that break character's text is appended last.
                if (rangeText.RemoveInvisibleCharas() != uploadPart || (endCharters != "\r" && endCharters != "\r\a" && endCharters != "\a" && endCharters != "\f" && endCharters != "\v"))
                {
                    int rangeEndPointer = articlePointer;
                    articleRange = CurrentDocument.Range(rangeEndPointer, rangeEndPointer + 1);
                    endCharters = GetRangeText(articleRange);
                    bool isFirst = true;
                    while (endCharters != "\r" && endCharters != "\r\a" && endCharters != "\a" && endCharters != "\f" && endCharters != "\v" || isFirst)
                    {
                        IsTaskCancled(cancellationToken);
                        if (isFirst)
                        {
                            Log.Information("Special text default logic.", rangeText);
                            // The first call matches the upload part and records any hidden
                            // characters between its letters. Later calls are given "\r" and read
                            // on to the next break.
                            GetInvisibleCharacters(ref rangeEndPointer, uploadPart, articleEnd, builder, characters, isFirst);
                        }
                        else
                        {
                            Log.Information("Text not contains \\r.", rangeText);
                            GetInvisibleCharacters(ref rangeEndPointer, "\r", articleEnd, builder, characters, isFirst);
                        }
                        articleRange = CurrentDocument.Range(rangeEndPointer, rangeEndPointer + 1);
                        endCharters = GetRangeText(articleRange);
                        isFirst = false;
                    }
                    builder.Append(endCharters);
                    string copied = builder.ToString();
                    articlePart = copied.Replace("\a", "");
                    // 防止表格引起的位置错乱
                    endIndex = setArticleEnd(articleRange.End, articleEnd);
                    Log.Information("Article part is {0}", articlePart);
                    // A part whose rebuilt text holds a PAGEREF _TOC field code gets no fragment;
                    // the pointer just moves past it.
                    if (articlePart.ToUpper().Contains("PAGEREF _TOC"))
                    {
                        articlePointer = endIndex;
                        Serilog.Log.Information("String Contains 'PAGEREF _TOC' Struct.");
                        continue;
                    }
                }
                else
                {
                    articlePart = rangeText.Replace("\a", "");
                    int tempIndex = articlePointer;
                    articlePart.ToCharArray().ToList().ForEach(x =>
                    {
                        characters.Add(new CorrectionCharacter(x, true, tempIndex));
                        tempIndex++;
                    });
                }

                //先查Pool的字典，如果不存在，则转移到与API对接
                fragment = dictionary.FindFragmentArticle(articlePart, ref dictionarypointer);
                // A fragment from the cached dictionary with the same article text is reused. On a
                // miss, a new fragment gets article and upload ranges starting at the current
                // pointers, which are passed by ref to CreateCorrectionRange.
                if (fragment is null)
                {
                    fragment = App.CorrectionHostFactory.CreateCorrectionFragment();
                    //添加靶向范围
                    CorrectionRangeAbstract correctionRange = App.CorrectionHostFactory.CreateCorrectionRange(articlePart, ref articlePointer);
                    // The '\n' removed by the split is put back, so the lengths of all upload
                    // parts add up to the length of the upload text.
                    uploadPart = textSplitPart[partIndex] + "\n"; ;
                    CorrectionRangeAbstract uploadPartRange = App.CorrectionHostFactory.CreateCorrectionRange(uploadPart, ref uploadPointer);
                    fragment.AddCorrectionRange(correctionRange, uploadPartRange, null, null);
                }
                else
                {
                    // A reused fragment that now begins somewhere else is moved. Its new start
                    // comes from dictionary.IndexOf, and SetCorrectionRange sets both spans and
                    // returns the pointers to continue from.
                    if (fragment.ArticleRange.Start != articlePointer)
                    {
                        articlePointer = dictionary.IndexOf(fragment);
                        int[] result = fragment.SetCorrectionRange(new int[] { articlePointer, articlePointer + articlePart.Length }, new int[] { uploadPointer, uploadPointer + articlePart.ReplaceSpecialChars(false).Length + 1 });
                        articlePointer = result[0]; uploadPointer = result[1];
                    }
                }                                                                                                                    //添加错误集合
                tempFragments.Add(fragment);
                articlePart = string.Empty;
                articlePointerTemp++;
                viewModel.ProgressValue = double.Parse(viewModel.ProgressValue.ToString())  + progressSpan;
            }
            // Clearing before re-adding drops cached fragments that this run did not reach.
            dictionary.Clear();
            tempFragments.ForEach(x => dictionary.Add(x));
            File.WriteAllText(App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "article.txt"), dictionary.Article);
            File.WriteAllText(App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "upload.txt"), dictionary.Text + "\r\r---------------------------------------------------------------------------\r");
            // correction.json is left empty; its path is the cache path later given to the polish
            // and correct service calls.
            File.WriteAllText(App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "correction.json"), "");
            //更新字典缓存至注册表
            App.CorrectionMistakeTemporary.Add(info, HostProducts.Word);
        }
        #endregion

        /// <summary>
        /// Blocks the caller until the stop call's task for this task id completes.
        /// </summary>
        public void PolishStop(string taskId)
        {
            Core.Service.StopPolishAsync(taskId).Wait();
        }

        /// <summary>
        /// Animates the bar from proBefore toward max, pausing delay ms between steps, and stops
        /// one step short of max or when the bar reads 99. From 0 with max 5, step 1 and delay 200,
        /// the bar shows 1, 2, 3, 4 over about 800 ms. ProgressMax is set before the guard, so a
        /// call made while an animation runs only moves that animation's target; ProgressAdding
        /// stops a second loop from starting.
        /// </summary>
        private async Task FakeProgressAsync(IProgressVisualization viewModel, double proBefore, double step, int delay, double max)
        {
            ProgressMax = max;
            if (!ProgressAdding){
                ProgressAdding= true;
                while (proBefore + 1 < ProgressMax && viewModel.ProgressValue != 99)
                {
                    proBefore += step;
                    viewModel.ProgressValue = proBefore;
                    await Task.Delay(delay);
                }
                ProgressAdding = false;
            }
        }

        #region Correct
        /// <summary>
        /// Starts the local correction server first when the medium line setting is Local or
        /// Experimental. Ability is rebuilt for this run, from either the correction type tree or
        /// the selected mistake types, and both tasks below read it.
        /// </summary>
        public void CorrectNew(CorrectingViewModel viewModle, CorrectTypes correctType = CorrectTypes.WholeText)
        {
            MediumLines lines = App.Setting.Systemd.MediumLine.GetValues<MediumLines>();
            if (lines == MediumLines.Local || lines == MediumLines.Experimental)
            {
                Core.Service.StartLocalCorrectServer();
            }
            Ability = App.UseCorrectionType ? GetAbility(App.CorrectionType) : GetAbility(App.SelectedMistakeTypes);
            ClearMistakes();
            Proof.ViewModel.Initialize(null, false);
            CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
            wordsSegments = new ConcurrentQueue<SegmentQueue>();
            phoneticSegments = new ConcurrentQueue<string>();
            dictionaryError = null;
            // Dictionary generation and correction run at the same time. They share the segment
            // queues, the dictionaryDone flag and the dictionary's error, which is why these are
            // reset just before.
            Task dictionaryTask = Task.Run(() =>
            {
                try
                {
                    // Exceptions from the builder are kept in dictionaryError so that
                    // TextCorrectAsync can stop and report them.
                    this.GenerateCorrectionDictionaryNew(viewModle, cancelTokenSource);
                }
                catch (Exception ex)
                {
                    dictionaryError = ex;
                }
            }, cancelTokenSource.Token);
            Task correctionTask = Task.Run(() =>
            {
                this.TextCorrectAsync(viewModle, correctType, cancelTokenSource);
            }, cancelTokenSource.Token);
            viewModle.Host.ViewModel.WindowClosingCommand.CommandAction = () =>
            {
                viewModle.Host.ViewModel.DoWindowClosing();
                cancelTokenSource.Cancel();
                // Cancelling is cooperative, so each task is disposed once it has finished.
                correctionTask.ContinueWith(t => t.Dispose());
                dictionaryTask.ContinueWith(t => t.Dispose());
            };
        }

        /// <summary>
        /// Producer side of correction. It first stores formula and image items (when formula
        /// checking is requested), table spans and notes on the cached entry. It then walks every
        /// non-empty upload part: it matches the part to its document span, builds the part's
        /// format text with page, chapter and note placeholders and its phonetic text, stores a
        /// fragment with article, upload, format and phonetic ranges, and hands the upload text to
        /// AddEnqueue. After the loop it flushes the rest, writes article, format, phonetic and
        /// upload cache files, empties correction.json and only then sets dictionaryDone.
        /// </summary>
        public void GenerateCorrectionDictionaryNew(CorrectingViewModel viewModel, CancellationTokenSource cancellationToken = null)
        {
            this.dictionaryDone = false;
            /************************************ 加载选项 ***************************************/
            bool wholeText = CurrentDocument.ActiveWindow.Selection.Start == CurrentDocument.ActiveWindow.Selection.End;
            string filePath = CurrentDocument.FullName;
            Log.Information("Generating the characters' dictionary of {0}.", filePath);
            string fileHash = EncryptUtil.Sha128(filePath);
            Log.Information("File hash is {0}.", fileHash);
            string article = wholeText ? GetRangeText(CurrentDocument.Content) : GetRangeText(CurrentDocument.ActiveWindow.Selection.Range);
            Log.Information("Origin Article: {0}", article);

            // 获取文章中存在的图片公式和表格位置，并记录公式的缓存
            CorrectionMistakes.CorrectionInformationEntity info = App.GetCorrectionInformation(CurrentDocument.FullName, HostProducts.Word);
            PictureFormulaCorrectionRequestEntity entity = new PictureFormulaCorrectionRequestEntity()
            {
                // 随机字符串
                transactionId = EncryptUtil.Sha128(String.Format("{0}|{1}", App.AssemblyProduct, DateTime.Now.ToString())),
                listFormulaCheckItemReqDTO = new List<PictureFormulaCorrectionItemEntity>()
            };
            // 初始化 Word 公式图片的cache目录
            InitCorrectionDictionary();

            // Ability is a comma-separated list of ids, and the check compares whole items, so id
            // 1 does not match an entry 12.
            if (Ability.Split(',').Contains(((int)MistakeTypeAbilities.CorrectFormulaError).ToString()))
            {
                // An OMath object counts only when IsFormula finds it standing alone. When a
                // selection is checked, it must also lie wholly inside it.
                foreach (OMath item in CurrentDocument.OMaths)
                {
                    IsTaskCancled(cancellationToken);
                    try
                    {
                        string text = GetRangeText(item.Range);
                        bool isFormula = IsFormula(FormulaImageCorrectionSources.OMath, item.Range);
                        if (isFormula)
                        {
                            if (!wholeText)
                            {
                                if (!(item.Range.Start >= CurrentDocument.ActiveWindow.Selection.Start && item.Range.End <= CurrentDocument.ActiveWindow.Selection.End))
                                {
                                    continue;
                                }
                            }
                            // The exported picture bytes are hashed. The hash names the saved
                            // original and is sent with the item, and DoFormulaCorrectAsync later
                            // matches results to positions by comparing it with each result's
                            // Context.
                            byte[] imageBase64Bytes = (byte[])item.Range.EnhMetaFileBits;
                            MemoryStream memoryStream = new MemoryStream(imageBase64Bytes);
                            Image image = Image.FromStream(memoryStream);
                            string base64 = Convert.ToBase64String(imageBase64Bytes);
                            string image64 = $"data:image/png;base64,{base64}";
                            string hash = EncryptUtil.Sha128(imageBase64Bytes);
                            string originFilePath = App.GetAppSpecialPath(AppdataResourceTypes.WordImageCache, fileHash, $"{hash}_Origin.jpg");
                            Images.SafetySave(image, originFilePath);
                            entity.listFormulaCheckItemReqDTO.Add(new PictureFormulaCorrectionItemEntity() { base64Image = image64, StartPosition = item.Range.Start, EndPosition = item.Range.End, hash = hash, imageType = ImageCorrectionType.Formula, Source = FormulaImageCorrectionSources.OMath });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors for one object are logged and that object is skipped, so the scan
                        // goes on with the next.
                        Serilog.Log.Error(ex, ex.Message);
                    }
                }

                // Floating shapes use their anchor's span as position. Hidden shapes and shapes
                // without picture bytes are skipped.
                int shapeIndex = currentDocument.Shapes.Count;
                foreach (Shape item in currentDocument.Shapes)
                {
                    IsTaskCancled(cancellationToken);
                    try
                    {
                        var type = item.Type;
                        var visible = item.Visible;
                        if (item.Visible == Office.MsoTriState.msoTrue)
                        {
                            if (!wholeText)
                            {
                                if (!(item.Anchor.Start >= CurrentDocument.ActiveWindow.Selection.Start && item.Anchor.End <= CurrentDocument.ActiveWindow.Selection.End))
                                {
                                    continue;
                                }
                            }
                            byte[] imageBase64Bytes = item.Anchor.EnhMetaFileBits as byte[];
                            if (imageBase64Bytes is not null)
                            {
                                MemoryStream memoryStream = new MemoryStream(imageBase64Bytes);
                                Image image = Image.FromStream(memoryStream);
                                string base64 = Convert.ToBase64String(imageBase64Bytes);
                                string image64 = $"data:image/png;base64,{base64}";
                                string hash = EncryptUtil.Sha128(imageBase64Bytes);
                                string originFilePath = App.GetAppSpecialPath(AppdataResourceTypes.WordImageCache, fileHash, $"{hash}_Origin.jpg");
                                Images.SafetySave(image, originFilePath);
                                entity.listFormulaCheckItemReqDTO.Add(new PictureFormulaCorrectionItemEntity() { base64Image = image64, StartPosition = item.Anchor.Start, EndPosition = item.Anchor.End, hash = hash, imageType = ImageCorrectionType.ExportedImage, Source = FormulaImageCorrectionSources.Shape });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                    }
                }

                //为顾及坐标排序问题，将inlineshape换行图片单独处理
                int inlineShapeIndex = currentDocument.InlineShapes.Count;
                // Inline shapes are taken without the IsFormula test: every one inside the checked
                // span is sent as an exported image.
                foreach (InlineShape item in currentDocument.InlineShapes)
                {
                    IsTaskCancled(cancellationToken);
                    try
                    {
                        if (!wholeText)
                        {
                            if (!(item.Range.Start >= CurrentDocument.ActiveWindow.Selection.Start && item.Range.End <= CurrentDocument.ActiveWindow.Selection.End))
                            {
                                continue;
                            }
                        }
                        string text = GetRangeText(item.Range);
                        byte[] imageBase64Bytes = item.Range.EnhMetaFileBits as byte[];
                        MemoryStream memoryStream = new MemoryStream(imageBase64Bytes);
                        Image image = Image.FromStream(memoryStream);
                        string base64 = Convert.ToBase64String(imageBase64Bytes);
                        string image64 = $"data:image/png;base64,{base64}";
                        string hash = EncryptUtil.Sha128(imageBase64Bytes);
                        string originFilePath = App.GetAppSpecialPath(AppdataResourceTypes.WordImageCache, fileHash, $"{hash}_Origin.jpg");
                        Images.SafetySave(image, originFilePath);
                        entity.listFormulaCheckItemReqDTO.Add(new PictureFormulaCorrectionItemEntity() { base64Image = image64, StartPosition = item.Range.Start, EndPosition = item.Range.End, hash = hash, imageType = ImageCorrectionType.ExportedImage, Source = FormulaImageCorrectionSources.InlineShape });
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, ex.Message);
                    }
                }
            }

            // Every table's span is stored on the cached entry as TableEntity, whatever the
            // selection.
            PictureFormulaCorrectionRequestEntity sheetFormulaTable = new PictureFormulaCorrectionRequestEntity
            {
                listFormulaCheckItemReqDTO = new List<PictureFormulaCorrectionItemEntity>()
            };
            foreach (Microsoft.Office.Interop.Word.Table item in CurrentDocument.Tables)
            {
                sheetFormulaTable.listFormulaCheckItemReqDTO.Add(new PictureFormulaCorrectionItemEntity() { StartPosition = item.Range.Start, EndPosition = item.Range.End, Source = FormulaImageCorrectionSources.Table });
            }
            info.TableEntity = sheetFormulaTable;

            var copy = article;
            string plainText = HostHelper.ReplaceSpecialChars(article, true);
            // Texts over 10000 plain characters skip the two progress animations in this method.
            bool bypass = plainText.Length > 10000;
            int articleEnd = wholeText ? CurrentDocument.Content.End : CurrentDocument.ActiveWindow.Selection.End;
            info.PictureFormulaEntity = entity;
            string[] spilters = new string[] { "\r\a", "\a", "\r", "\v", "\f" };
            string[] articleSplitPart = copy.Split(spilters, StringSplitOptions.None);
            string[] textSplitPart = plainText.Split(new char[] { '\n' });

            // 加载之前的缓存，若不存在缓存就创建一个词典
            CorrectionDictionaryAbstract dictionary = info?.CorrectionDictionary is not null ? info.CorrectionDictionary : App.CorrectionHostFactory.CreateCorrectionDictionary();
            if (!ReferenceEquals(info.CorrectionDictionary, dictionary))
            {
                info.CorrectionDictionary = dictionary;
            }
            //创建光标，用于在文章中的定位，询问API时，采用分段生成(顾名思义，upload需要通知API的片段)
            int articlePointer = wholeText ? 0 : CurrentDocument.ActiveWindow.Selection.Start;
            //创建游标，用于在分割后的文章片段中定位
            int articleSplitIndex = 0;
            int uploadPointer = articlePointer;
            int anlysisArticlePointer = articlePointer;
            int anlysisUploadPointer = articlePointer;
            string articlePart = string.Empty;
            string uploadPart = string.Empty;
            string pageHeaderFooter = string.Empty;
            string phoneticSentence = string.Empty;
            CorrectionFragmentAbstract fragment;
            // pageCount tracks the page the format text is currently on, starting with the page of
            // the document's first character. DeployPagePlaceholder advances it by ref.
            int pageCount = GetIndexPageNumber(currentDocument.Range(0, 1));
            List<WordNoteAssembly> footnotes = new List<WordNoteAssembly>();
            List<WordNoteAssembly> endnotes = new List<WordNoteAssembly>();
            List<WordHeaderFooterAssembly> headersFooters = new List<WordHeaderFooterAssembly>();
            WdEndnoteLocation endnoteLocationInDoc = CurrentDocument.Endnotes.Location;

            // With a restart-per-page or restart-per-section rule, noteIndex counts notes within
            // the current page or section: footnotes on pages 1, 1, 2 are numbered 1, 2, 1. Under
            // the footnotes' other rules it stays 0, and GetNote then uses the note's Index.
            if (Ability.Split(',').Contains(((int)MistakeTypeAbilities.CorrectNote).ToString()))
            {
                int noteIndex = 0;
                int sectionIndex = 1;
                int pageIndex = 1;
                foreach (Footnote footnote in CurrentDocument.Footnotes)
                {
                    IsTaskCancled(cancellationToken);
                    Range noteRange = footnote.Range;
                    Range reference = footnote.Reference;
                    // When only a selection is checked, notes are filtered by the note's own
                    // range, not by its reference mark.
                    if (!wholeText && (noteRange.Start < CurrentDocument.ActiveWindow.Selection.Start || noteRange.End > CurrentDocument.ActiveWindow.Selection.End))
                    {
                        continue;
                    }
                    if (CurrentDocument.Footnotes.NumberingRule == WdNumberingRule.wdRestartPage)
                    {
                        if (GetIndexPageNumber(reference) != pageIndex)
                        {
                            noteIndex = 0;
                            pageIndex = GetIndexPageNumber(reference);
                        }
                        noteIndex++;
                    }
                    else if (currentDocument.Footnotes.NumberingRule == WdNumberingRule.wdRestartSection)
                    {
                        if (GetIndexSectionNumber(reference) != sectionIndex)
                        {
                            noteIndex = 0;
                            sectionIndex = GetIndexSectionNumber(reference);
                        }
                        noteIndex++;
                    }
                    WordNoteAssembly note = GetNote(noteRange, reference, CurrentDocument.Footnotes.NumberStyle, footnote.Index, NoteTypes.Footnote, noteIndex);
                    footnotes.Add(note);
                }
                sectionIndex = 1;
                pageIndex = 1;
                foreach (Endnote endnote in CurrentDocument.Endnotes)
                {
                    IsTaskCancled(cancellationToken);
                    Range noteRange = endnote.Range;
                    Range reference = endnote.Reference;
                    if (!wholeText && (noteRange.Start < CurrentDocument.ActiveWindow.Selection.Start || noteRange.End > CurrentDocument.ActiveWindow.Selection.End))
                    {
                        continue;
                    }
                    if (CurrentDocument.Endnotes.NumberingRule == WdNumberingRule.wdRestartPage)
                    {
                        if (GetIndexPageNumber(reference) != pageIndex)
                        {
                            noteIndex = 0;
                            pageIndex = GetIndexPageNumber(reference);
                        }
                        noteIndex++;
                    }
                    else if (currentDocument.Endnotes.NumberingRule == WdNumberingRule.wdRestartSection)
                    {
                        if (GetIndexSectionNumber(reference) != sectionIndex)
                        {
                            noteIndex = 0;
                            sectionIndex = GetIndexSectionNumber(reference);
                        }
                        noteIndex++;
                    }
                    WordNoteAssembly note = GetNote(noteRange, reference, CurrentDocument.Endnotes.NumberStyle, endnote.Index, NoteTypes.Endnote, noteIndex);
                    endnotes.Add(note);
                }
                pageIndex = 1;
            }

            //创建Word部分快捷方法
            Range tempRange = null;
            // One range object, moved with SetRange, serves every part instead of a new range per
            // step.
            Range articlePartRange = CurrentDocument.Range(0, 1);
            // These shared ranges are reused by BinaryTreeSplitPage's page probes so that they do
            // not create a new COM range on each call.
            binaryStartRange = CurrentDocument.Range(0, 1);
            binaryEndRange = CurrentDocument.Range(0, 1);

            if (!bypass)
            {
                // Short texts get a quick animation up to 4 while the dictionary is being built.
                FakeProgressAsync(viewModel, 0, 1, 200, 5);
            }

            //差分进度
            double progressMax = 65;
            double progressSpan = progressMax / textSplitPart.Length;

            List<string> uploadWords = new List<string>();
            List<string> phoneticSentences = new List<string>();
            // accrueLength counts the upload characters waiting in uploadWords; AddEnqueue returns
            // it reduced by what it queued.
            int accrueLength = 0;
            //分块传输优先块
            for (int partIndex = 0; partIndex < textSplitPart.Length; partIndex++)
            {
                IsTaskCancled(cancellationToken);
                pageHeaderFooter = string.Empty;
                phoneticSentence = string.Empty;

                List<CorrectionCharacter> characters = new List<CorrectionCharacter>();
                fragment = null;

                uploadPart = textSplitPart[partIndex];

                // Empty parts, from consecutive '\n', add no fragment and nothing to the queue.
                if (string.IsNullOrEmpty(uploadPart))
                {
                    continue;
                }


                int endIndex = setArticleEnd(articlePointer + uploadPart.Length + 1, articleEnd);

                //如果当前片段全都是\r\a,直接添加一次索引
                while (string.IsNullOrEmpty(articleSplitPart[articleSplitIndex].RemoveInvisibleCharas()))
                {
                    endIndex += articleSplitPart[articleSplitIndex].Length + 1;
                    articleSplitIndex++;
                }
                // 防止表格引起的位置错乱
                endIndex = setArticleEnd(endIndex, articleEnd);

                articlePart = articleSplitPart[articleSplitIndex];

                articlePartRange.SetRange(articlePointer, endIndex);
                var rangeText = GetRangeText(articlePartRange);
                StringBuilder builder = new StringBuilder();
                string endCharters = string.IsNullOrEmpty(rangeText) ? "" : rangeText.Last().ToString();
                // Same matching as in GeneratePolishDictinary, here with GetInvisibleCharactersNew
                // and reused range objects.
                if (rangeText.RemoveInvisibleCharas() != uploadPart || (endCharters != "\r" && endCharters != "\r\a" && endCharters != "\a" && endCharters != "\f" && endCharters != "\v"))
                {
                    int rangeEndPointer = articlePointer;
                    Range endRange = CurrentDocument.Range(rangeEndPointer, rangeEndPointer + 1);
                    endCharters = GetRangeText(endRange);
                    bool isFirst = true;
                    while (endCharters != "\r" && endCharters != "\r\a" && endCharters != "\a" && endCharters != "\f" && endCharters != "\v" || isFirst)
                    {
                        IsTaskCancled(cancellationToken);
                        if (isFirst)
                        {
                            GetInvisibleCharactersNew(ref rangeEndPointer, uploadPart, articleEnd, builder, characters, isFirst);
                        }
                        else
                        {
                            GetInvisibleCharactersNew(ref rangeEndPointer, "\r", articleEnd, builder, characters, isFirst);
                        }
                        endRange.SetRange(rangeEndPointer, rangeEndPointer + 1);
                        endCharters = GetRangeText(endRange);
                        isFirst = false;
                    }
                    builder.Append(endCharters);
                    string copied = builder.ToString();
                    articlePart = copied.Replace("\a", "");
                    // 防止表格引起的位置错乱
                    endIndex = setArticleEnd(endRange.End, articleEnd);
                    // A part whose rebuilt text holds a TOC or PAGEREF _TOC field code that its
                    // upload text lacks is skipped before any fragment is made. Table-of-contents
                    // entries are therefore neither stored nor sent.
                    if (articlePart.ToUpper().Contains("PAGEREF _TOC") && !uploadPart.ToUpper().Contains("PAGEREF _TOC"))
                    {
                        articlePointer = endIndex;
                        Serilog.Log.Information("String Contains 'PAGEREF _TOC' Struct.");
                        continue;
                    }
                    else if (articlePart.ToUpper().Contains("TOC") && !uploadPart.ToUpper().Contains("TOC"))
                    {
                        articlePointer = endIndex;
                        Serilog.Log.Information("String Contains 'TOC' Struct.");
                        continue;
                    }
                }
                else
                {
                    articlePart = rangeText.Replace("\a", "");
                    int tempIndex = articlePointer;
                    articlePart.ToCharArray().ToList().ForEach(x =>
                    {
                        characters.Add(new CorrectionCharacter(x, true, tempIndex));
                        tempIndex++;
                    }); ;
                }
                // The visible characters bound the part's own text, and their first and last
                // positions set the range used for page splitting.
                List<CorrectionCharacter> extractedCharacters = characters.Where(x => x.Visible).ToList();

                var correctionType = App.CorrectionType.FindById(Converter.EnumToInt(MistakeTypeAbilities.CorrectUndefinedWord));
                // Format text is built only while the type found by CorrectUndefinedWord's id has
                // a Selected value that is not false.
                if (correctionType is not null && correctionType.Selected != false)
                {
                    articlePartRange.SetRange(extractedCharacters[0].Position, extractedCharacters[extractedCharacters.Count - 1].Position + 1);
                    string documentNotes = string.Empty;
                    string headerText = string.Empty;

                    // The first part opens the first page placeholder.
                    if (partIndex == 0)
                    {
                        tempRange = articlePartRange;
                        pageHeaderFooter = pageHeaderFooter + GeneratePlaceHolder("{{Page}}");
                    }

                    //清空游标
                    builder.Clear();
                    Range[] range = new Range[1];
                    // Cuts the part's range into pieces that each lie on one page.
                    range = BinaryTreeSplitPage(articlePartRange);
                    List<int> indexes = new List<int>();

                    // Handles a part that crosses pages, or starts on a page after pageCount, and
                    // is not the last part. Pieces on a later page close the current page and open
                    // the next through DeployPagePlaceholder; other non-empty pieces add their
                    // text through DeployNormalText. Once such text has been added, skip tells
                    // DeployPagePlaceholder not to rebuild the text of its own piece.
                    if ((range.Length > 1 || GetIndexPageNumber(range[0]) != pageCount) && partIndex < textSplitPart.Length - 1)
                    {
                        bool skip = false;
                        foreach (Range item in range)
                        {
                            string tempText = GetRangeText(item);
                            if (int.Parse(GetIndexPageNumber(item).ToString()) > int.Parse(pageCount.ToString()))
                            {
                                documentNotes += DeployPagePlaceholder(
                                    footnotes,
                                    endnotes,
                                    endnoteLocationInDoc == WdEndnoteLocation.wdEndOfDocument ? WordNoteLocations.NoteAtEnd : WordNoteLocations.NoteAtNext,
                                    item,
                                    tempRange,
                                    ref pageCount,
                                    uploadPart,
                                    skip);
                            }
                            else if (!string.IsNullOrEmpty(tempText))
                            {
                                documentNotes += DeployNormalText(item, uploadPart).Trim(articleSpecialChars);
                                skip = true;
                            }
                            tempRange = item;
                        }
                        pageHeaderFooter += documentNotes;
                    }
                    else
                    {
                        // The last part closes the document. With endnotes at the document end,
                        // the range is stretched to the document end and the final page is closed
                        // with all remaining endnotes. Otherwise only the page close marker is
                        // added.
                        if (partIndex == textSplitPart.Length - 1)
                        {
                            if (endnoteLocationInDoc == WdEndnoteLocation.wdEndOfDocument)
                            {
                                articlePartRange.SetRange(articlePartRange.Start, CurrentDocument.Content.End);
                                pageHeaderFooter += DeployPagePlaceholder(
                                    footnotes,
                                    endnotes,
                                    endnoteLocationInDoc == WdEndnoteLocation.wdEndOfDocument ? WordNoteLocations.NoteAtEnd : WordNoteLocations.NoteAtNext,
                                    articlePartRange,
                                    articlePartRange,
                                    ref pageCount,
                                    uploadPart,
                                    false);
                                // 尾注在文档末尾时，需要在最后连接至Context之前，去除{{Page}}
                                pageHeaderFooter = pageHeaderFooter.Replace("{{Page}}", "");
                            }
                            else
                            {
                                pageHeaderFooter = pageHeaderFooter + GeneratePlaceHolder("{{/Page}}");
                            }
                        }
                        else
                        {
                            // A middle part on the same page: while the range text has the upload
                            // part at an index above 0, the range start moves right one character
                            // at a time. For range text "  abc\r" and part "abc", the start moves
                            // by 2 and the loop stops because LastIndexOf is now 0.
                            string documentpagesNotes = string.Empty;
                            int reverseIntIndex = articlePart.LastIndexOf(uploadPart);
                            while (GetRangeText(articlePartRange).LastIndexOf(uploadPart) > 0)
                            {
                                articlePartRange.SetRange(reverseIntIndex + articlePointer, endIndex);
                                reverseIntIndex++;
                            }
                            pageHeaderFooter += DeployNormalText(articlePartRange, uploadPart);
                        }
                    }
                }

                correctionType = App.CorrectionType.FindByAbility(Converter.EnumToInt(MistakeTypeAbilities.CorrectPhoneticMistake));
                // Phonetic text is built only when phonetic checking is selected and the upload
                // part contains a \x0015 character.
                if (correctionType is not null && correctionType.Selected != false && uploadPart.Contains("\x0015"))
                {
                    articlePartRange.SetRange(articlePointer, endIndex);
                    if (articlePartRange.Fields.Count > 0)
                    {
                        phoneticSentence = string.Empty;
                        int totalFieldsIndex = 0;
                        // For each phonetic field, the next \x0015 in the upload part at or after
                        // the search position is replaced by the field's base text. For upload
                        // part "ab\x0015cd" and a field with text "X", the part becomes "abXcd".
                        // In the phonetic sentence, the field code, preceded by '\n' and followed
                        // by \x0015, is replaced by base text plus reading. The search position
                        // advances by one for every field, phonetic or not.
                        foreach (Field item in articlePartRange.Fields)
                        {
                            string codeText;
                            string text;
                            string phonetic;
                            bool isPhonetic = IsPhonetic(item, out codeText, out text, out phonetic);
                            if (isPhonetic)
                            {
                                if (string.IsNullOrEmpty(phoneticSentence))
                                {
                                    phoneticSentence = articlePart;
                                }
                                codeText = "\n" + codeText + "\x0015";
                                int contextStart = phoneticSentence.IndexOf(codeText);
                                totalFieldsIndex = uploadPart.IndexOf("\x0015", totalFieldsIndex);
                                if (totalFieldsIndex >= 0)
                                {
                                    uploadPart = uploadPart.Remove(totalFieldsIndex, 1);
                                    uploadPart = uploadPart.Insert(totalFieldsIndex, text);
                                }
                                if (contextStart >= 0)
                                {
                                    phoneticSentence = phoneticSentence.Remove(contextStart, codeText.Length);
                                    phoneticSentence = phoneticSentence.Insert(contextStart, $"{text}{phonetic}");
                                }
                            }
                            totalFieldsIndex++;
                        }
                        phoneticSentence = phoneticSentence.Trim();
                    }
                }

                tempRange = articlePartRange;
                fragment = App.CorrectionHostFactory.CreateCorrectionFragment();
                //添加靶向范围
                int startIndex = articlePointer;
                // The next part starts one past this part's last character, which in both paths is
                // its break character.
                articlePointer = characters.Last().Position + 1;

                CorrectionRangeAbstract correctionRange = App.CorrectionHostFactory.CreateCorrectionRange(articlePart, ref startIndex);
                // The '\n' removed by the split is put back here as well, so the upload ranges add
                // up to the upload text.
                uploadPart = uploadPart + "\n"; ;
                CorrectionRangeAbstract uploadPartRange = App.CorrectionHostFactory.CreateCorrectionRange(uploadPart, ref uploadPointer, uploadPointer + uploadPart.Length);
                pageHeaderFooter += "\n";
                // The format range is left out when the format text is blank. It and the phonetic
                // range use their own cursors, anlysisArticlePointer and anlysisUploadPointer.
                CorrectionRangeAbstract documentNotesRange = string.IsNullOrEmpty(pageHeaderFooter.Trim()) ? null : App.CorrectionHostFactory.CreateCorrectionRange(pageHeaderFooter, ref anlysisArticlePointer, anlysisArticlePointer + pageHeaderFooter.Length);
                // Without phonetic fields, the phonetic text is the upload part itself. The
                // phonetic stream therefore has one entry for each part and stays aligned with the
                // upload stream.
                phoneticSentence = string.IsNullOrEmpty(phoneticSentence.Trim()) ? uploadPart : phoneticSentence + "\n";
                CorrectionRangeAbstract phoneticRange = string.IsNullOrEmpty(phoneticSentence.Trim()) ? null : App.CorrectionHostFactory.CreateCorrectionRange(phoneticSentence, ref anlysisUploadPointer, anlysisUploadPointer + phoneticSentence.Length);
                fragment.AddCorrectionRange(correctionRange, uploadPartRange, documentNotesRange, phoneticRange);
                dictionary.Add(fragment);
                articlePart = string.Empty;
                articleSplitIndex++;
                // uploadWords and phoneticSentences grow together, and AddEnqueue removes from
                // both in the same steps.
                uploadWords.Add(uploadPart);
                phoneticSentences.Add(phoneticSentence);
                accrueLength += uploadPart.Length;

                // On the last part, AddEnqueue flushes everything; otherwise it flushes only once
                // 10000 characters have built up.
                accrueLength = AddEnqueue(uploadWords, accrueLength, partIndex == textSplitPart.Length - 1, phoneticSentences);
            }
            // This flush covers the case where the last part was skipped by continue, so
            // AddEnqueue never received isLast true. With nothing pending it does nothing.
            accrueLength = AddEnqueue(uploadWords, accrueLength, uploadWords.Any(), phoneticSentences);
            File.WriteAllText(App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "article.txt"), dictionary.Article);
            File.WriteAllText(App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "format.txt"), dictionary.Format);
            File.WriteAllText(App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "phonetic.txt"), dictionary.Phonetic);
            File.WriteAllText(App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "upload.txt"), dictionary.Text + "\r\r---------------------------------------------------------------------------\r");
            File.WriteAllText(App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "correction.json"), "");
            if (!bypass)
            {
                // Short texts animate toward 69 once the dictionary is finished.
                FakeProgressAsync(viewModel, viewModel.ProgressValue, 1, 200, 70);
            }
            // Set after every enqueue, so TextCorrectAsync cannot see the flag while segments are
            // still to come.
            dictionaryDone = true;
            Log.Information("Dictionary Done");
        }

        /// <summary>
        /// Packs pending parts into segments. It runs while at least 10000 characters are pending,
        /// or while anything is pending on the last call. Parts are taken from the head while the
        /// segment stays within 10000 characters, and a single part of 10000 or more goes alone.
        /// Example: parts of 6000, 5000 and 3000 (14000 pending) yield a 6000 segment and leave
        /// 8000; on a last call the rest form an 8000 segment marked IsLast. Each segment's
        /// phonetic texts are joined and queued alongside it.
        /// </summary>
        private int AddEnqueue(List<string> uploadWords, int accrueLength, bool isLast, List<string> phoneticSentences)
        {
            while (uploadWords.Any() && accrueLength >= 10000 || isLast && uploadWords.Any())
            {
                string copyText = string.Empty;
                string copyPhoneticText = string.Empty;
                while (uploadWords.Any())
                {
                    if(copyText.Length + uploadWords[0].Length <= 10000)
                    {
                        copyText += uploadWords[0];
                        uploadWords.RemoveAt(0);
                        copyPhoneticText += phoneticSentences[0];
                        phoneticSentences.RemoveAt(0);
                        continue;
                    }
                    else if(string.IsNullOrEmpty(copyText) && uploadWords[0].Length >= 10000)
                    {
                        copyText += uploadWords[0];
                        uploadWords.RemoveAt(0);
                        copyPhoneticText += phoneticSentences[0];
                        phoneticSentences.RemoveAt(0);
                        continue;
                    }
                    else
                    {
                        break;
                    }
                }
                // accrueLength drops by the queued length, so parts left over count toward the
                // next flush.
                accrueLength -= copyText.Length;
                // IsLast is set only on a last call that has emptied the pending list.
                SegmentQueue item = new SegmentQueue
                {
                    IsLast = isLast && !uploadWords.Any(),
                    TextSegment = copyText
                };
                wordsSegments.Enqueue(item);
                phoneticSegments.Enqueue(copyPhoneticText);
            }
            return accrueLength;
        }

        /// <summary>
        /// Consumer side of correction. It polls the shared queues every 500 ms, checks each word
        /// segment with CorrectAsync and each phonetic entry with PhoneticCorrectAsync, and maps
        /// returned items to Word ranges. It stops at the first failed call, at a dictionary error,
        /// or when the dictionary is done and the queue is empty. The results then go to the pane
        /// on the UI dispatcher and are saved with SaveCorrectionMistake.
        /// </summary>
        private async void TextCorrectAsync(CorrectingViewModel viewModel, CorrectTypes correctType = CorrectTypes.WholeText, CancellationTokenSource cancellationToken = null)
        {
            try
            {
                // 基于路径创建哈希，保证文档打开前和打开后的哈希不会发生变化
                string fileHash = EncryptUtil.Sha128(currentDocument.FullName);

                // An empty or whitespace-only document throws ArgumentNullException with a message
                // as its parameter name. The handler below closes the window and shows that text
                // in a message box.
                if (string.IsNullOrEmpty(GetRangeText(currentDocument.Content).TrimEnd()))
                {
                    throw new ArgumentNullException("校对文本为空");
                }

                // 修正选区
                bool CorrectAllText = CurrentDocument.ActiveWindow.Selection.Start == CurrentDocument.ActiveWindow.Selection.End;
                // 获取文章内文本
                string originArticle = CorrectAllText ? GetRangeText(CurrentDocument.Content) : GetRangeText(CurrentDocument.ActiveWindow.Selection.Range);
                int charsCount = HostHelper.ReplaceSpecialChars(originArticle, true).Length;
                // Estimated number of segments, one per started 10000 characters: 25000 characters
                // give 1 + 2 = 3.
                int predictTotal = 1 + charsCount / 10000;
                if (predictTotal > 1)
                {
                    // With max 0 this call runs no steps; it only sets ProgressMax to 0.
                    FakeProgressAsync(viewModel, 0, 1, 200, 0);
                }
                List<CorrectionMistake> mistakes = new List<CorrectionMistake>();
                string errorMessage = string.Empty;
                // One task id is shared by all segments of this run.
                var taskId = DebugHelper.GetUniqueKey(string.Empty, 16);
                // offset starts at the selection start and advances after each checked segment.
                int offset = CorrectAllText ? 0 : CurrentDocument.ActiveWindow.Selection.Start;
                int phoneticOffset = CorrectAllText ? 0 : CurrentDocument.ActiveWindow.Selection.Start;
                int start = CorrectAllText ? 0 : CurrentDocument.ActiveWindow.Selection.Start;
                string text = HostHelper.ReplaceSpecialChars(CorrectAllText ? CurrentDocument.Content.Text : CurrentDocument.ActiveWindow.Selection.Range.Text, true);
                int totalLength = text.Length;
                // The Extend of the minimal-correction type, or an empty string, is sent with
                // every segment.
                CorrectionTypeModel correctTypeModel = App.CorrectionType.FindByAbility(Converter.EnumToInt(MistakeTypeAbilities.CorrectMinimally));
                string minimal = string.Empty;
                if (correctTypeModel is not null)
                {
                    minimal = correctTypeModel.Extend;
                }
                bool hasError = false;
                //校对所有部分的文本

                int page = 1;
                while (true)
                {
                    SegmentQueue section;
                    string phoneticText;
                    IsTaskCancled(cancellationToken);
                    // The 500 ms pause is the polling interval while the producer fills the queue.
                    await Task.Delay(500);

                    int total = predictTotal;

                    // A failed dictionary never sets its flag, so its error ends the correction
                    // here and is reported by the handler below.
                    if (dictionaryError is not null)
                    {
                        throw dictionaryError;
                    }

                    //dequeue队列为空的条件，字典跑完并且队列被清空
                    if (dictionaryDone && wordsSegments.IsEmpty)
                    {
                        Serilog.Log.Information("dictionaryDone && wordsSegments.IsEmpty");
                        break;
                    }

                    if (wordsSegments.TryDequeue(out section))
                    {
                        // For the last segment the page counter becomes the real total, so the
                        // index sent with the final call uses the actual count instead of the
                        // estimate.
                        if(section.IsLast || dictionaryDone && wordsSegments.Count == 1)
                        {
                            total = page;
                            Serilog.Log.Information("实际总分段数{0}", page);
                        }

                        await Task.Run(() =>
                        {
                            //重置测试延时
                            Core.Service.retryTime = 0;
                            string index = DebugHelper.GetIndex(page, total);
                            // Each call blocks on Result inside its own pool task and carries the
                            // page index, the run's task id and minimal.
                            ApiResult result = Core.Service.CorrectAsync(section.TextSegment, Ability, string.Empty, taskId, index, App.GetAppSpecialPath(AppdataResourceTypes.PolishCache, fileHash, "correction.json"), CurrentDocument.FullName, minimal).Result;
                            CorrectBriefResult correctResult = result as CorrectBriefResult;
                            // The dictionary is read from the cache here for Relocate, which uses
                            // the upload ranges built by the producer.
                            var dictionary = App.CorrectionMistakeTemporary.FindName(CurrentDocument.FullName, HostProducts.Word)?.CorrectionDictionary;
                            if (correctResult is not null && correctResult.code == ReturnCode.AllSuccessed)
                            {
                                List<CorrectionMistake> corrects = new List<CorrectionMistake>();
                                if (correctResult.checklist.Any())
                                    corrects.AddRange(correctResult.checklist);
                                if (correctResult.importantnote.Any())
                                {
                                    corrects.AddRange(correctResult.importantnote);
                                }
                                corrects.Sort((x, y) => x.PositionStart.CompareTo(y.PositionStart));
                                // checklist items become WordCorrectionMistake and importantnote
                                // items become WordSpeechCorrectionMistake. Each is relocated
                                // against the upload positions with the running offset, and items
                                // left negative are dropped.
                                foreach (CorrectionMistake item in corrects)
                                {
                                    dictionary.Relocate(item, offset, false, "Upload");
                                    CorrectionMistake mistake = null;
                                    if (correctResult.checklist.Contains(item))
                                    {
                                        if (item.PositionEnd < 0 || item.PositionStart < 0)
                                        {
                                            Log.Warning("CorrectionMistake {0} abandoned, location failed.", item);
                                            continue;
                                        }
                                        Word.Range mistakeRange = CurrentDocument.Range(item.PositionStart, item.PositionEnd);
                                        mistake = item.Clone<WordCorrectionMistake>();
                                        mistake.SetRanges(new Type[] { typeof(Word.Range) }, new object[] { mistakeRange });
                                        mistakes.Add(mistake);
                                    }
                                    else
                                    {
                                        if (item.PositionEnd < 0 || item.PositionStart < 0)
                                        {
                                            Log.Warning("CorrectionMistake {0} abandoned, location failed.", item);
                                            continue;
                                        }
                                        var mistakeRange = CurrentDocument.Range(item.PositionStart, item.PositionEnd);
                                        mistake = item.Clone<WordSpeechCorrectionMistake>();
                                        mistake.SetRanges(new Type[] { typeof(Word.Range) }, new object[] { mistakeRange });
                                        mistakes.Add(mistake);
                                    }
                                }
                            }
                            else if (result is not null)
                            {
                                errorMessage = result.GetMessage();
                                hasError = true;
                            }
                            else
                            {
                                errorMessage = "服务器连接失败";
                                hasError = true;
                            }
                        });
                        if (hasError)
                        {
                            break;
                        }
                        // offset moves past this segment by GetWordTextLength, so the next
                        // segment's positions relocate from the right base.
                        offset += StringHelper.GetWordTextLength(section.TextSegment);

                        Log.Information("总字符数{0}，预计分{1}段校对，当前第{2}段", charsCount, predictTotal, page);
                        page++;
                        if (predictTotal > 1)
                        {
                            // The bar's target is page × 100 / predictTotal in integer division
                            // while page is below the estimate, else 99. After the first of 3
                            // segments, page is 2 and the target is 66.
                            double progressValue = page < predictTotal ? (page) * 100 / predictTotal : 99;

                            FakeProgressAsync(viewModel, viewModel.ProgressValue, 1, 1000, progressValue);
                            viewModel.CharsCount = viewModel.CharsCount - section.TextSegment.Length;
                        } else {
                            FakeProgressAsync(viewModel, viewModel.ProgressValue, 1, 1000, 80);
                        }
                    }

                    CorrectionTypeModel phoneticCorrectionType = App.CorrectionType.FindByAbility(Converter.EnumToInt(MistakeTypeAbilities.CorrectPhoneticMistake));
                    // TryDequeue runs first in the condition, so a phonetic entry is consumed
                    // whenever one is ready, even when phonetic checking is off.
                    if (phoneticSegments.TryDequeue(out phoneticText) && phoneticCorrectionType is not null && phoneticCorrectionType.Selected != false)
                    {
                        await Task.Run(() =>
                        {
                            ApiResult result = Core.Service.PhoneticCorrectAsync(phoneticText).Result;
                            CorrectBriefResult correctResult = result as CorrectBriefResult;
                            var dictionary = App.CorrectionMistakeTemporary.FindName(CurrentDocument.FullName, HostProducts.Word)?.CorrectionDictionary;
                            if (correctResult is not null && correctResult.code == ReturnCode.AllSuccessed)
                            {
                                List<CorrectionMistake> corrects = new List<CorrectionMistake>();
                                if (correctResult.checklist.Any())
                                    corrects.AddRange(correctResult.checklist);
                                corrects.Sort((x, y) => x.PositionStart.CompareTo(y.PositionStart));
                                foreach (var item in corrects)
                                {
                                    dictionary.Relocate(item, phoneticOffset, true, "Phonetic");
                                    if (item.PositionEnd < 0 || item.PositionStart < 0)
                                    {
                                        Log.Warning("CorrectionMistake {0} abandoned, location failed.", item);
                                        continue;
                                    }
                                    var mistakeRange = CurrentDocument.Range(item.PositionStart, item.PositionEnd);
                                    var mistake = item.Clone<WordCorrectionMistake>();
                                    mistake.SetRanges(new Type[] { typeof(Word.Range) }, new object[] { mistakeRange });
                                    // A phonetic result with the same start and end as a mistake
                                    // already found is not added again.
                                    if (mistakes.Find(x => x.PositionEnd == item.PositionEnd && x.PositionStart == item.PositionStart) is null)
                                    {
                                        mistakes.Add(mistake);
                                    }
                                }
                            }
                            else if (result is not null)
                            {
                                errorMessage = result.GetMessage();
                                hasError = true;
                            }
                            else
                            {
                                errorMessage = "服务器连接失败";
                                hasError = true;
                            }
                        });
                        if (hasError)
                        {
                            break;
                        }
                    }
                }
                Task formatResult = null;
                // Formula and format checks run only on the Develop update branch. The formula
                // task is not awaited, and the format task is waited on only when its status is
                // Running at this moment and no error occurred.
                if(App.Setting.Systemd.Publishment.UpdateBranch.GetValues<UpgradeBranches>() == UpgradeBranches.Develop)
                {
                    Task.Run(() => {
                        this.DoFormulaCorrectAsync();
                    });
                    formatResult = Task.Run(() =>
                    {
                        DoFormatCorrectAsync();
                    });
                }
                if (formatResult is not null && formatResult.Status == TaskStatus.Running && !hasError)
                {
                    Task.WaitAll(formatResult);
                }
                // On success the mistakes are sorted by start, and a single-segment run animates
                // toward 100 before the pane is filled.
                if (mistakes.Count > 0 && !hasError)
                {
                    mistakes.Sort((x, y) => x.PositionStart.CompareTo(y.PositionStart));
                    Log.Information("错误总数：{0}", mistakes.Count);
                    if (predictTotal == 1)
                    {
                        FakeProgressAsync(viewModel, viewModel.ProgressValue, 1, 1000, 100);
                    }
                    viewModel.Control.Dispatcher.Invoke(() =>
                    {
                        Proof.ViewModel.Initialize(mistakes, false);
                    });
                    viewModel.Chronograph.Count();
                    viewModel.MistakeList = mistakes;
                    viewModel.CorrectMessage = "暂无错误";
                    viewModel.CorrectStatus = TaskPanelStatusEum.Done;
                }
                else
                {
                    viewModel.Chronograph.Count();
                    if (string.IsNullOrEmpty(errorMessage))
                    {
                        // With no mistakes and no error, the pane is still initialised, with the
                        // empty list.
                        viewModel.Control.Dispatcher.Invoke(() =>
                        {
                            Proof.ViewModel.Initialize(mistakes, false);
                        });
                        viewModel.CorrectMessage = "暂无错误";
                        viewModel.CorrectStatus = TaskPanelStatusEum.Done;
                    }
                    else
                    {
                        viewModel.CorrectMessage = errorMessage;
                        viewModel.CorrectStatus = TaskPanelStatusEum.Failed;
                    }
                }
                // Saving, activating the pane and setting the bar to 100 happen whether or not a
                // segment failed; only an exception skips them.
                SaveCorrectionMistake();
                Proof.ViewModel.Actived();
                viewModel.ProgressValue = 100;
            }
            catch (ArgumentNullException ex)
            {
                viewModel.Control.Dispatcher.Invoke(() =>
                {
                    viewModel.Host.Close();
                });
                MessageBox.Show(ex.ParamName, App.Setting.Systemd.PackageName.Values, MessageBoxButton.OK);
            }
            catch (TaskCanceledException re)
            {
                Serilog.Log.Error(re, "User interrupted correction processions.");
            }
            catch (Exception ex)
            {
                // The error code is a hash of the message and the current date, so the same
                // failure on the same day shows the same code.
                var errorHesh = EncryptUtil.Sha128(ex.Message + Datetime.Format(Pattern.DateOnly));
                var message = $"校对异常，错误代码：{errorHesh}";
                viewModel.CorrectMessage = message;
                viewModel.CorrectStatus = TaskPanelStatusEum.Failed;
                Serilog.Log.Error(ex, message);
            }
        }

        /// <summary>
        /// Sends the formula and image items gathered by GenerateCorrectionDictionaryNew to the
        /// formula service. For each formula result, the request items whose hash equals the
        /// result's Context are checked again with IsFormula at their stored positions, and each
        /// that passes becomes a WordFormulaCorrectionMistake. The list is then given to the pane's
        /// Format view.
        /// </summary>
        private async Task DoFormulaCorrectAsync()
        {
            try
            {
                var information = App.CorrectionMistakeTemporary.FindName(CurrentDocument.FullName, HostProducts.Word);
                var entity = information.PictureFormulaEntity;
                List<CorrectionMistake> formulaMistakes = new List<CorrectionMistake>();
                var abilities = Ability.Split(',');
                if (abilities.Contains(((int)MistakeTypeAbilities.CorrectFormulaError).ToString()))
                {
                    List<CorrectionMistake> result = Core.Service.FormulaPictureCorrectAsync(entity).Result;

                    if (result is not null && result.Count > 0)
                    {
                        foreach (CorrectionMistake item in result)
                        {
                            // Only results whose type id is the formula error ability are used.
                            if ((int)item.Type.id == (int)MistakeTypeAbilities.CorrectFormulaError)
                            {
                                var hashGroups = entity.listFormulaCheckItemReqDTO.Where(x => x.hash == item.Context).GroupBy(x => x.hash);
                                foreach (var groupItem in hashGroups)
                                {
                                    var searchList = groupItem.ToArray();
                                    for (int searchindex = 0; searchindex < searchList.Length; searchindex++)
                                    {
                                        var search = searchList[searchindex];
                                        Log.Information("Formula {0} calculating.",search.hash);
                                        var range = CurrentDocument.Range(search.StartPosition, search.EndPosition);
                                        Log.Information("Formula position is between {0} and {1}.", search.StartPosition, search.EndPosition);
                                        var isFormula = IsFormula(search.Source, range);
                                        Log.Information("{0} is a formula? {1}", search.hash, isFormula);
                                        if (isFormula)
                                        {
                                            WordFormulaCorrectionMistake formulaCorrectionMistake = item.Clone<WordFormulaCorrectionMistake>();
                                            //给前端
                                            string fileHash = EncryptUtil.Sha128(currentDocument.FullName);
                                            formulaCorrectionMistake.FileHash = fileHash;


                                            // Word and suggestion use '┃' as a separator. The part
                                            // before it is the formula text; in the suggestion,
                                            // the part after it is a base64 PNG of the corrected
                                            // formula, saved next to the original. If both parts
                                            // are empty, the mistake gets no suggestions.
                                            string[] wordSplit = item.Word.Split('┃');
                                            formulaCorrectionMistake.Word = wordSplit[0];
                                            // The original image is read from this document's
                                            // formula folder, which InitCorrectionDictionary
                                            // emptied at the start of the run.
                                            string tempFilePath = Path.Combine(App.AppPath, "Word\\Formula", fileHash, formulaCorrectionMistake.Context + "_Origin.jpg");
                                            formulaCorrectionMistake.OriginalFormula = Images.LoadImage(tempFilePath);
                                            string[] suggestSplit = item.Suggestions[0].Suggestion.Split('┃');
                                            if (string.IsNullOrEmpty(suggestSplit[0]) && string.IsNullOrEmpty(suggestSplit[1]))
                                            {
                                                formulaCorrectionMistake.Suggestions = new List<CorrectionMistakeSuggestion>();
                                            }
                                            else
                                            {
                                                formulaCorrectionMistake.Suggestions = new List<CorrectionMistakeSuggestion> { new CorrectionMistakeSuggestion(suggestSplit[0], 0) };
                                                tempFilePath = Path.Combine(App.AppPath, "Word\\Formula", fileHash, formulaCorrectionMistake.Context + "_Corrected.jpg");
                                                formulaCorrectionMistake.CorrectedFormula = Images.Base64StringToImage(suggestSplit[1], ImageFormat.Png);
                                                Images.SafetySave(formulaCorrectionMistake.CorrectedFormula, tempFilePath);
                                            }
                                            formulaCorrectionMistake.SetRanges(new Type[] { typeof(Word.Range) }, new object[] { range });
                                            formulaMistakes.Add(formulaCorrectionMistake);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                Proof.ViewModel.Initialize(formulaMistakes, false, CorrectionTaskPanelSubdivides.Format);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Sends this document's format text to the format service and binds each result to a Word
        /// range according to its type name. The first three names are relocated against the format
        /// text and found with LocateMistake. For the note name, PositionStart is the zero-based
        /// index of a footnote or endnote in document order. Results with the same type id and span
        /// are merged by joining their descriptions with '、'. Results that cannot be bound are
        /// logged, and any exception is logged and rethrown.
        /// </summary>
        private async Task DoFormatCorrectAsync()
        {
            try
            {
                var dictionary = App.CorrectionMistakeTemporary.FindName(CurrentDocument.FullName, HostProducts.Word)?.CorrectionDictionary;
                int d835Count = dictionary.Format.Count(x => x == 0xD835);
                string text = dictionary.Format.Replace("\uD835", "").Replace((char)0x1E, '-');
                var result = Core.Service.FormatCorrectAsync(text, Ability).Result;
                // LocateIndex is reset to 0 before the Relocate calls below.
                dictionary.LocateIndex = 0;
                List<CorrectionMistake> formatMistakes = new List<CorrectionMistake>();
                if (result is not null && result.Any())
                {
                    result.Sort((x, y) => x.PositionStart.CompareTo(y.PositionStart));
                    foreach (var item in result)
                    {
                        int originStart = item.PositionStart;
                        Word.Range range = null;
                        CorrectionMistake mistake = null;
                        JObject extends = null;
                        if(!string.IsNullOrEmpty(item.Extends))
                        {
                            // Extends is parsed only when present; the chapter and note types read
                            // fields from it.
                            extends = JObject.Parse(item.Extends);
                        }
                        switch (item.Type.name)
                        {
                            //尾注，脚注，批注
                            case "序号":
                            case "文献":
                            case "章节":
                                // Relocate is called with offset 0 and its flag true. Items still
                                // negative afterwards get no mistake and are logged below.
                                dictionary.Relocate(item, 0, true);
                                if(item.PositionStart >= 0 && item.PositionEnd >= 0)
                                {
                                    if(item.Type.name == "序号")
                                    {
                                        range = LocateMistake(item.PositionStart, item.PositionEnd, item.WordHtml);
                                        WordChartCorrectionMistake chartCorrectionMistake = item.Clone<WordChartCorrectionMistake>();
                                        chartCorrectionMistake.SetRanges(new Type[] { typeof(Word.Range) }, new object[] { range });
                                        mistake = chartCorrectionMistake;
                                    }else if(item.Type.name == "文献")
                                    {
                                        range = LocateMistake(item.PositionStart, item.PositionEnd, item.WordHtml);
                                        WordLiteratureCorrectionMistake literatureCorrectionMistake = item.Clone<WordLiteratureCorrectionMistake>();
                                        literatureCorrectionMistake.SetRanges(new Type[] { typeof(Word.Range) }, new object[] { range });
                                        mistake = literatureCorrectionMistake;
                                    }else if(item.Type.name == "章节")
                                    {
                                        range = LocateMistake(item.PositionStart, item.PositionEnd, item.WordHtml);
                                        WordChapterCorrectionMistake chapterCorrectionMistake = item.Clone<WordChapterCorrectionMistake>();
                                        // level, pageNum, nodeId and parentId are parsed as
                                        // integers from the Extends JSON.
                                        chapterCorrectionMistake.outlineLevel = int.Parse(extends["level"].ToString());
                                        chapterCorrectionMistake.pageNum = int.Parse(extends["pageNum"].ToString());
                                        chapterCorrectionMistake.nodeId = int.Parse(extends["nodeId"].ToString());
                                        chapterCorrectionMistake.parentId = int.Parse(extends["parentId"].ToString());
                                        chapterCorrectionMistake.SetRanges(new Type[] { typeof(Word.Range) }, new object[] { range });
                                        mistake = chapterCorrectionMistake;
                                    }
                                }
                                break;
                            case "注释":
                                WordNoteCorrectionMistake noteCorrectionMistake = item.Clone<WordNoteCorrectionMistake>();
                                // PositionStart counts notes from 0, so a value of 2 picks the
                                // third footnote or endnote. If no note matches, the range stays
                                // null when set on the mistake.
                                int index = 0;
                                noteCorrectionMistake.pageNum = int.Parse(extends["pageNum"].ToString());
                                //脚注
                                if ((int)noteCorrectionMistake.Type.id == (int)MistakeTypeAbilities.CorrectFootnote)
                                {
                                    foreach (Footnote note in CurrentDocument.Footnotes)
                                    {
                                        if (index == noteCorrectionMistake.PositionStart)
                                        {
                                            range = note.Range;
                                            string noteText = GetRangeText(range);
                                            break;
                                        }
                                        index++;
                                    }
                                }
                                //尾注
                                else if((int)noteCorrectionMistake.Type.id == (int)MistakeTypeAbilities.CorrectEndnote)
                                {
                                    foreach (Endnote note in CurrentDocument.Endnotes)
                                    {
                                        if (index == noteCorrectionMistake.PositionStart)
                                        {
                                            range = note.Range;
                                            string noteText = GetRangeText(range);
                                            break;
                                        }
                                        index++;
                                    }
                                }
                                noteCorrectionMistake.SetRanges(new Type[] { typeof(Word.Range) }, new object[] { range });
                                mistake = noteCorrectionMistake;
                                break;
                            default:
                                break;
                        }
                        if(mistake is not null)
                        {
                            // A duplicate of a mistake already kept adds its description to that
                            // mistake instead of a second entry.
                            CorrectionMistake sameMistake = formatMistakes.Find(x => x.Type.id == item.Type.id 
                                 && x.PositionStart == item.PositionStart && x.PositionEnd == item.PositionEnd);
                            if (sameMistake is not null)
                            {
                                List<string> desc = new List<string>();
                                if (!string.IsNullOrEmpty(sameMistake.Type.desc))
                                {
                                    desc.Add(sameMistake.Type.desc);
                                }
                                if (!string.IsNullOrEmpty(item.Type.desc))
                                {
                                    desc.Add(item.Type.desc);
                                }
                                if (desc.Any())
                                {
                                    sameMistake.Type.desc = string.Join("、", desc);
                                }
                            }
                            else
                            {
                                formatMistakes.Add(mistake);
                            }
                        }
                        else
                        {
                            Serilog.Log.Error("Format check position failed, mistake is {0}, orgin start at {1}, type is {2}.",item.Word,originStart,item.Type.id);
                        }
                        range = null;
                        mistake = null;
                        extends = null;
                    }
                }
                // The pane's Format view gets this list.
                Proof.ViewModel.Initialize(formatMistakes, false, CorrectionTaskPanelSubdivides.Format);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns the text the checks would use: the whole document when allText is true or the
        /// selection is empty, otherwise the selection, in both cases after ReplaceSpecialChars(…,
        /// true).
        /// </summary>
        public string GetRangeChars(bool allText = false)
        {
            string result = string.Empty;
            if (allText)
            {
                result = GetRangeText(CurrentDocument.Content);
            }
            else
            {
                result = CurrentDocument.ActiveWindow.Selection.Start == CurrentDocument.ActiveWindow.Selection.End ? GetRangeText(CurrentDocument.Content) : GetRangeText(CurrentDocument.ActiveWindow.Selection.Range);
            }
            return HostHelper.ReplaceSpecialChars(result, true);
        }

        /// <summary>
        /// Gives each correction run an empty formula image folder for this document. Existing
        /// files in it are deleted, with subfolders left in place, or the folder is created.
        /// DoFormulaCorrectAsync reads originals from this folder and writes corrected images into
        /// it.
        /// </summary>
        private void InitCorrectionDictionary()
        {
            string fileHash = EncryptUtil.Sha128(CurrentDocument.FullName);
            string pivotDir = Path.Combine(App.AppPath, "Word\\Formula", fileHash);
            if (Directory.Exists(pivotDir))
            {
                string[] files = Directory.GetFiles(pivotDir);
                foreach (string item in files)
                {
                    File.Delete(item);
                }
            }
            else
            {
                Directory.CreateDirectory(pivotDir);
            }
        }
        /// <summary>
        /// Throws TaskCanceledException once cancellation is requested; each pass catches that type
        /// and only logs it. Otherwise it returns true, and callers ignore the value.
        /// </summary>
        private bool IsTaskCancled(CancellationTokenSource cts)
        {
            if (cts.IsCancellationRequested)
            {
                throw new TaskCanceledException("Correction Task Cancled.");
            }
            return true;
        }

        /// <summary>
        /// string.Format turns doubled braces into single ones and the result is wrapped in one
        /// more pair. ("{{Footer|{0}}}", 3) formats to "{Footer|3}" and returns "{{Footer|3}}";
        /// "{{Page}}" returns "{{Page}}".
        /// </summary>
        private string GeneratePlaceHolder(string placeholder, params object[] strings)
        {
            return $"{{{string.Format(placeholder, strings)}}}";
        }

        /// <summary>
        /// Clamps a computed end to the text end: (120, 110) gives 110.
        /// </summary>
        private int setArticleEnd(int index, int max)
        {
            // 防止表格引起的位置错乱
            return index >= max ? max : index;
        }

        /// <summary>
        /// Builds a range's format text. A heading, meaning outline level neither body text nor
        /// 9999999, whose upload text HasValidCharacters becomes a Chapter placeholder with list
        /// string, level, upload text and adjusted page: list "1.1", level 2, text "Intro" and page
        /// 3 give "{{Chapter|1.1,2,Intro,3}}". For list paragraphs that are not headings, the text
        /// is prefixed once per list string with a NoCollision placeholder. The paragraph loop ends
        /// at the first paragraph with a list string. Otherwise the trimmed range text is used as
        /// it is.
        /// </summary>
        private string DeployNormalText(Range articleRange, string uploadPart)
        {
            string result = string.Empty;
            char[] specialChars = new char[] { '\x07', '\r', '\v', '\f' };
            var rangeText = GetRangeText(articleRange).Trim(specialChars);
            bool isWholeUploadPart = rangeText == uploadPart;
            var rangeLevel = articleRange.ParagraphFormat.OutlineLevel;
            var paragraphs = articleRange.ListParagraphs;
            if (paragraphs.Count > 0)
            {
                foreach (Paragraph item in paragraphs)
                {
                    string listString = item.Range.ListFormat.ListString;
                    if (rangeLevel != WdOutlineLevel.wdOutlineLevelBodyText && Converter.EnumToInt(rangeLevel) != 9999999)
                    {
                        int level = Converter.EnumToInt(rangeLevel);
                        object chapterPage = articleRange.get_Information(WdInformation.wdActiveEndAdjustedPageNumber);
                        bool contains = uploadPart.HasValidCharacters();
                        if (contains)
                        {
                            result += GeneratePlaceHolder("{{Chapter|{0},{1},{2},{3}}}", listString, level, uploadPart, chapterPage);
                        }
                    }
                    else
                    {
                        // The Contains check adds each NoCollision placeholder at most once per
                        // result.
                        string placeholder = GeneratePlaceHolder("{{NoCollision|{0}}}", listString);
                        if (!result.Contains(placeholder))
                        {
                            result = result + placeholder + rangeText;
                        }
                    }
                    if (listString is not null) break;
                }
            }
            else
            {
                if (rangeLevel != WdOutlineLevel.wdOutlineLevelBodyText && Converter.EnumToInt(rangeLevel) != 9999999)
                {
                    int level = Converter.EnumToInt(rangeLevel);
                    object chapterPage = articleRange.get_Information(WdInformation.wdActiveEndAdjustedPageNumber);
                    bool contains = uploadPart.HasValidCharacters();
                    if (contains)
                    {
                        result += GeneratePlaceHolder("{{Chapter|{0},{1},{2},{3}}}", "", level, uploadPart, chapterPage);
                    }
                    else
                    {
                        result += rangeText;
                    }
                }
                else
                {
                    result += rangeText;
                }
            }
            return result;
        }

        /// <summary>
        /// Closes the current page in the format text and opens the next one, with pagenumber
        /// becoming the range's page. Footnotes on earlier pages are emitted in a Footnotes block
        /// and removed from the head of the list; the loop stops at the first later note, so the
        /// list must be in page order. Endnotes at section ends are handled the same way. Endnotes
        /// at the document end are all emitted, and not removed, only when pagenumber is the last
        /// page. Then come the Footer with lastRange's adjusted page, the page close,
        /// DeployPageHead and the range's text.
        /// </summary>
        private string DeployPagePlaceholder(List<WordNoteAssembly> footnotes, List<WordNoteAssembly> endnotes, WordNoteLocations location, Range range, Range lastRange, ref int pagenumber, string uploadPart, bool hasLineFormatter = false)
        {
            pagenumber = GetIndexPageNumber(range);
            int endPage = GetIndexPageNumber(CurrentDocument.Content);
            string output = string.Empty;
            WordNoteAssembly note = null;
            string tempFootnotes = string.Empty;
            if (footnotes.Count > 0)
            {
                int sameNoteIndex = 0;
                foreach (WordNoteAssembly item in footnotes)
                {
                    // On the AddinHost.PPT host a footnote's page comes from its reference in the
                    // text; on other hosts it comes from the note itself.
                    string pageText = Host == AddinHost.PPT ? GetIndexPageNumber(item.ArticleRange).ToString() : GetIndexPageNumber(item.NoteRange).ToString();
                    if (int.Parse(pageText) < int.Parse(pagenumber.ToString()))
                    {
                        tempFootnotes = tempFootnotes + GeneratePlaceHolder("{{Footnote|{0}&&{1}}}", item.Article, item.Note) + "\n";
                        note = item;
                        sameNoteIndex++;
                    }
                    else
                    {
                        break;
                    }
                }
                footnotes.RemoveRange(0, sameNoteIndex);
            }

            if (!string.IsNullOrEmpty(tempFootnotes))
            {
                output += GeneratePlaceHolder("{{Footnotes}}");
                output += tempFootnotes;
                output += GeneratePlaceHolder("{{/Footnotes}}");
            }

            string tempEndnotes = string.Empty;
            if (endnotes.Count > 0)
            {
                //尾注在节末
                if (location == WordNoteLocations.NoteAtNext)
                {
                    int sameNoteEntIndex = 0;
                    foreach (WordNoteAssembly item in endnotes)
                    {
                        string pageText = GetIndexPageNumber(item.NoteRange).ToString();
                        if (int.Parse(pageText) < int.Parse(pagenumber.ToString()))
                        {
                            tempEndnotes = tempEndnotes + GeneratePlaceHolder("{{Endnote|{0}&&{1}}}", item.Article, item.Note) + "\n";
                            //存在下一页时，说明换了新section
                            if (note is not null)
                            {
                                string lastPage = GetIndexPageNumber(note.NoteRange).ToString();
                                if (int.Parse(pageText) != int.Parse(lastPage))
                                {
                                    // When an endnote's page differs from the previous note's, the
                                    // endnotes gathered so far are closed with that page's footer
                                    // and a new page is opened, so section-end endnotes land on
                                    // their own pages.
                                    output = output + GeneratePlaceHolder("{{Endnotes}}") + tempEndnotes + GeneratePlaceHolder("{{/Endnotes}}");
                                    tempEndnotes = string.Empty;
                                    output += GeneratePlaceHolder("{{Footer|{0}}}", item.NoteRange.get_Information(WdInformation.wdActiveEndAdjustedPageNumber));
                                    output += GeneratePlaceHolder("{{/Page}}");
                                    output += DeployPageHead(item.NoteRange);
                                }
                            }
                            note = item;
                            sameNoteEntIndex++;
                        }
                        else
                        {
                            break;
                        }
                    }
                    endnotes.RemoveRange(0, sameNoteEntIndex);
                }
                else
                {
                    // With endnotes at the document end, they are emitted only once the last page
                    // is reached.
                    if (int.Parse(pagenumber.ToString()) == int.Parse(GetIndexPageNumber(CurrentDocument.Content).ToString()))
                    {
                        foreach (WordNoteAssembly item in endnotes)
                        {
                            string pageText = GetIndexPageNumber(item.NoteRange).ToString();
                            string articlePageText = GetIndexPageNumber(item.ArticleRange).ToString();
                            tempEndnotes = tempEndnotes + GeneratePlaceHolder("{{Endnote|{0}&&{1}}}", item.Article, item.Note) + "\n";
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(tempEndnotes))
            {
                output += GeneratePlaceHolder("{{Endnotes}}");
                output += tempEndnotes;
                output += GeneratePlaceHolder("{{/Endnotes}}");
            }
            // The footer shows lastRange's adjusted page, meaning the page being closed, not the
            // one being opened.
            output += GeneratePlaceHolder("{{Footer|{0}}}", GetPageNumber(lastRange));
            output += GeneratePlaceHolder("{{/Page}}");
            string pageHead = DeployPageHead(range);
            if (!string.IsNullOrEmpty(pageHead))
                output += pageHead;
            // Text is appended before the last page and prepended on the last page.
            if (!string.IsNullOrEmpty(range.Text))
            {
                //存在误传，所以需要二次验证
                string rangeText = GetRangeText(range).Trim(articleSpecialChars);
                // Moves the range start past leading break characters: for text "\r\rHello" the
                // trimmed text is found at index 2 and the start moves by 2.
                int trimmedLength = GetRangeText(range).Replace("\x07", "").LastIndexOf(rangeText);
                range.SetRange(range.Start + trimmedLength, range.End);
                if (!hasLineFormatter)
                    rangeText = DeployNormalText(range, uploadPart);
                //当补充文本在开头时，会给上一页补位
                if (int.Parse(pagenumber.ToString()) < endPage)
                {
                    output += rangeText;
                }
                else if (int.Parse(pagenumber.ToString()) == endPage)
                {
                    output = rangeText + output;
                }
            }
            return output;
        }
        /// <summary>
        /// Always opens a Page placeholder. A Header placeholder with the section's primary header
        /// text follows only on the AddinHost.WPS host, for an odd adjusted page that is not the
        /// section's first page, in a section with odd-and-even headers.
        /// </summary>
        private string DeployPageHead(Range range)
        {
            string rangeText = GetRangeText(range);
            string output = GeneratePlaceHolder("{{Page}}");
            int sectionIndex = int.Parse(GetIndexSectionNumber(range).ToString());
            Section section = CurrentDocument.Sections[sectionIndex];
            var page = GetPageNumber(range);
            var pageStart = GetPageNumber(CurrentDocument.Range(section.Range.Start, section.Range.Start + 1));
            if (page != pageStart && page % 2 == 1 && section.PageSetup.OddAndEvenPagesHeaderFooter == Converter.EnumToInt(Office.MsoTriState.msoTrue) && Host == AddinHost.WPS)
            {
                HeaderFooter hf = section.Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary];
                string text = GetRangeText(hf.Range);
                output += GeneratePlaceHolder("{{Header|{0}}}", text.Trim(articleSpecialChars));
            }
            return output;
        }

        /// <summary>
        /// Builds a note's two sides. The reference widened by one character each way, clamped to
        /// the document, is used when all of it is superscript; otherwise the bare reference is
        /// used. Each \x0002 in its text becomes the note number: startingNumber when it is not 0,
        /// else index. The note range is moved two characters back (clamped to 0) and then forward
        /// past its first '\r', if there is one. The passed noteRange is changed in place by
        /// SetRange.
        /// </summary>
        private WordNoteAssembly GetNote(Range noteRange, Range reference, WdNoteNumberStyle numberingStyle, int index, NoteTypes noteType, int startingNumber)
        {
            Log.Information("GetNote 1");
            int start = reference.Start;
            WordNoteAssembly result = new WordNoteAssembly(noteType);
            int startPosition = reference.Start - 1 > 0 ? reference.Start - 1 : 0;
            int endPosition = reference.End + 1 < CurrentDocument.Content.End ? reference.End + 1 : CurrentDocument.Content.End;
            Log.Information("GetNote 2");
            Range referenceMarkRead = CurrentDocument.Range(startPosition, endPosition);
            Office.MsoTriState superscript = (Office.MsoTriState)referenceMarkRead.Font.Superscript;
            if (superscript == Office.MsoTriState.msoTrue)
            {
                Log.Information("GetNote 3");
                result.ArticleRange = referenceMarkRead;
            }
            else
            {
                Log.Information("GetNote 4");
                result.ArticleRange = reference;
            }

            int numbering = 1;
            if (startingNumber == 0)
            {
                Log.Information("GetNote 5");
                numbering = index;
            }
            else
            {
                Log.Information("GetNote 6");
                numbering = startingNumber;
            }

            result.Article = GetRangeText(result.ArticleRange).Replace("\x0002", numbering.ToString());
            Log.Information("GetNote 7");
            int breaklineLen = 2;
            startPosition = noteRange.Start - breaklineLen >= 0 ? noteRange.Start - breaklineLen : 0;
            endPosition = noteRange.End;
            noteRange.SetRange(startPosition, endPosition);
            if (noteRange.Start == noteRange.End)
            {
                noteRange.SetRange(endPosition, endPosition);
                result.NoteRange = noteRange;
                result.Note = GetRangeText(result.NoteRange);
            }
            else
            {
                Log.Information("GetNote 8");
                if (GetRangeText(noteRange).Contains("\r"))
                {
                    startPosition = noteRange.Start + GetRangeText(noteRange).IndexOf('\r') + 1;
                }
                else if (Host == AddinHost.PPT && noteRange.Start == 0)
                {
                    //判断是位置错误，还是内容问题。
                    startPosition = startPosition + 2;
                }
                Log.Information("GetNote 9");
                noteRange.SetRange(startPosition, endPosition);
                Log.Information("GetNote 10");
                result.NoteRange = noteRange;
                result.Note = GetRangeText(result.NoteRange);
                Log.Information("GetNote 11");
            }
            return result;
        }

        /// <summary>
        /// Physical page of the range's active end, or -1 if Word's query fails. Page splitting and
        /// page comparisons use this number, while footer labels use GetPageNumber.
        /// </summary>
        public static int GetIndexPageNumber(Range range)
        {
            int ret = -1;
            try
            {
                object pageStart = range.get_Information(WdInformation.wdActiveEndPageNumber);
                string pageText = pageStart.ToString();
                ret = int.Parse(pageText);
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ret;
        }


        /// <summary>
        /// Page number of the active end as Word displays it, taking restarts and start values into
        /// account, or -1 on failure.
        /// </summary>
        public static int GetPageNumber(Range range)
        {
            int ret = -1;
            try
            {
                object page = range.get_Information(WdInformation.wdActiveEndAdjustedPageNumber);
                ret = int.Parse(page.ToString());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Section number of the range's active end, or -1 on failure; DeployPageHead uses it as an
        /// index into Sections.
        /// </summary>
        private int GetIndexSectionNumber(Range range)
        {
            int ret = -1;
            try
            {
                object pageSection = range.get_Information(WdInformation.wdActiveEndSectionNumber);
                ret = int.Parse(pageSection.ToString());
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// Cuts a range into pieces that each lie on one page, by bisection. It compares the page
        /// of the first character with the page of the second half; when they match, the whole
        /// range is taken as one page. Otherwise both halves are split in turn. When the left
        /// side's last piece and the right side's first piece share a page, the left piece is
        /// stretched over the right one and the right one is not added. A range across one page
        /// break comes back as two pieces split near the break.
        /// </summary>
        private Range[] BinaryTreeSplitPage(Range fullRange, int depth = 0)
        {
            List<Range> retRanges = new List<Range>();
            if (Math.Abs(fullRange.Start - fullRange.End) > 1)
            {
                // The midpoint is rounded up: 10..15 gives 13.
                int index = (int)Math.Ceiling((double)(fullRange.Start + fullRange.End) / 2);
                binaryStartRange.SetRange(fullRange.Start, fullRange.Start + 1);
                binaryEndRange.SetRange(index, fullRange.End);
                int startIndexRange = GetIndexPageNumber(binaryStartRange);
                int endIndexRange = GetIndexPageNumber(binaryEndRange);
                if (startIndexRange.ToString() != endIndexRange.ToString())
                {
                    // Each half gets its own range: the shared ranges are only probes, and the
                    // pieces returned are kept and may be stretched below.
                    depth++;
                    Range[] startPageParts = BinaryTreeSplitPage(CurrentDocument.Range(fullRange.Start, index), depth);
                    Range[] endPageParts = BinaryTreeSplitPage(CurrentDocument.Range(index, fullRange.End), depth);
                    startIndexRange = GetIndexPageNumber(startPageParts.Last());
                    endIndexRange = GetIndexPageNumber(endPageParts.First());
                    if (startIndexRange.ToString() == endIndexRange.ToString())
                    {
                        startPageParts.Last().SetRange(startPageParts.Last().Start, endPageParts.First().End);
                        retRanges.AddRange(startPageParts);
                        if (endPageParts.Skip(1) is not null && endPageParts.Skip(1).Count() > 0)
                        {
                            retRanges.AddRange(endPageParts.Skip(1));
                        }
                    }
                    else
                    {
                        retRanges.AddRange(startPageParts);
                        retRanges.AddRange(endPageParts);
                    }
                }
                else
                {
                    retRanges.Add(fullRange);
                }
            }
            else
            {
                retRanges.Add(fullRange);
            }
            return retRanges.ToArray();
        }

        /// <summary>
        /// Same bisection over a list of characters, split by count instead of by position, so gaps
        /// left by hidden characters do not skew the halves. It uses its own probe ranges and
        /// merges neighbours when the left page is the same as, or later than, the right one.
        /// </summary>
        private Range[] BinaryTreeSplitPage(List<CorrectionCharacter> correctionCharacters, int depth = 0)
        {
            List<Range> retRanges = new List<Range>();
            int start = correctionCharacters.First().Position;
            int end = correctionCharacters.Last().Position;
            Range fullRange = currentDocument.Range(start, end+1);
            if (correctionCharacters.Count > 1)
            {
                int splitPointer = (int)Math.Floor((double)correctionCharacters.Count / 2);
                int index = correctionCharacters[splitPointer].Position;
                Range binaryStartRange = currentDocument.Range(start,start+1);
                Range binaryEndRange = currentDocument.Range(index, end+1);
                int startIndexRange = GetIndexPageNumber(binaryStartRange);
                int endIndexRange = GetIndexPageNumber(binaryEndRange);
                if (startIndexRange != endIndexRange)
                {
                    binaryStartRange.SetRange(start,index);
                    depth++;
                    Range[] startPageParts = BinaryTreeSplitPage(correctionCharacters.Take(splitPointer).ToList(), depth);
                    Range[] endPageParts = BinaryTreeSplitPage(correctionCharacters.Skip(splitPointer).ToList(), depth);
                    startIndexRange = GetIndexPageNumber(startPageParts.Last());
                    endIndexRange = GetIndexPageNumber(endPageParts.First());
                    if (startIndexRange >= endIndexRange)
                    {
                        startPageParts.Last().SetRange(startPageParts.Last().Start, endPageParts.First().End);
                        retRanges.AddRange(startPageParts);
                        if (endPageParts.Skip(1) is not null && endPageParts.Skip(1).Count() > 0)
                        {
                            retRanges.AddRange(endPageParts.Skip(1));
                        }
                    }
                    else
                    {
                        retRanges.AddRange(startPageParts);
                        retRanges.AddRange(endPageParts);
                    }
                }
                else
                {
                    retRanges.Add(fullRange);
                }
            }
            else
            {
                retRanges.Add(fullRange);
            }
            return retRanges.ToArray();
        }

        /// <summary>
        /// A picture or OMath counts as a formula when the characters right before and after it are
        /// empty or only break characters, so that it stands alone on its line. Any other
        /// neighbour, such as a letter or a space, makes the result false. An OMath with no text is
        /// never a formula. For a range starting at 0 or 1, the character at position 0 serves as
        /// the neighbour before it.
        /// </summary>
        private bool IsFormula(FormulaImageCorrectionSources imageCorrectionType, Range range)
        {
            bool isFormula = false;
            char[] badChar = new char[] { '\r', '\a', '\n', '\v', '\f' };
            string plainText = GetRangeText(range);
            //确定公式的前后都得是空格
            Range beforeRange = range.Start <= 1 ? CurrentDocument.Range(0, 1) : CurrentDocument.Range(range.Start - 1, range.Start);
            Range afterRange = range.End + 1 >= currentDocument.Content.End ? CurrentDocument.Range(range.End, currentDocument.Content.End) : CurrentDocument.Range(range.End, range.End + 1);
            if (beforeRange is not null && afterRange is not null)
            {
                string beforeText = GetRangeText(beforeRange);
                string afterText = GetRangeText(afterRange);
                if (((string.IsNullOrEmpty(beforeText) || string.IsNullOrEmpty(beforeText.Trim(badChar))) && (string.IsNullOrEmpty(afterText) || string.IsNullOrEmpty(afterText.Trim(badChar)))))
                {
                    isFormula = true;
                    if (imageCorrectionType == FormulaImageCorrectionSources.OMath && string.IsNullOrEmpty(plainText)) { 
                        return false;
                    }
                }
            }
            return isFormula;
        }

        private bool IsPhonetic(Field field,out string codeText,out string text,out string phonetic)
        {
            bool isPhonestic = false;
            codeText = field.Code.Text;
            text = string.Empty;
            phonetic = string.Empty;
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(phonetic))
            {
                System.Text.RegularExpressions.Regex pinyinExpressions = new System.Text.RegularExpressions.Regex("EQ .*?\\\\o(?:\\s?\\\\a[drl]{1})?\\((?:.*)?\\((.*)\\),(.*)\\)");
                System.Text.RegularExpressions.MatchCollection pinyinCollection = pinyinExpressions.Matches(codeText);
                if (pinyinCollection.Count > 0)
                {
                    foreach (System.Text.RegularExpressions.Match m in pinyinCollection)
                    {
                        System.Console.Write(m);
                        text = m.Groups[2].Value;
                        phonetic = m.Groups[1].Value;
                    }
                    isPhonestic = true;
                }
                else
                {
                    Log.Warning("Pattern: {0} do not match any result in string: {1}.", "EQ .*?\\\\o(?:\\s?\\\\a[drl]{1})?\\((?:.*)?\\((.*)\\),(.*)\\)", codeText);
                }
            }
            return isPhonestic;
        }

        /// <summary>
        /// 查拼音任何范围，开始位置必须与\25都一致
        /// </summary>
        private int[] searchPhonetic(string fileCodes, string text, string phonetic, int startAt)
        {
            // Puts phonetic and text into the pattern in place of \1 and \2 as they stand and
            // matches it in fileCodes. It returns the start and end of the matched text's first
            // occurrence at or after startAt. An empty array means empty inputs or no match.
            int[] index = new int[0];
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(phonetic))
            {
                string pattern = "\\n\\s?EQ .*?\\\\o(?:\\s?\\\\a[drl]{1})?\\((?:.*)?\\(\\1\\),\\2\\)\\u0015".Replace(@"\1", phonetic).Replace(@"\2", text);
                System.Text.RegularExpressions.Regex pinyinExpressions = new System.Text.RegularExpressions.Regex(pattern);
                System.Text.RegularExpressions.Match m = pinyinExpressions.Match(fileCodes);
                if (m.Success)
                {
                    string pinyin = m.Value;
                    index = new int[2];
                    index[0] = fileCodes.IndexOf(pinyin, startAt);
                    index[1] = index[0] + pinyin.Length;
                }
            }
            return index;
        }
        /// <summary>
        /// 拆分隐藏字符
        /// </summary>
        private string GetInvisibleCharacters(ref int articleIndex, string articlePart, int end, StringBuilder stringBuilder, List<CorrectionCharacter> characters, bool isFirst = true)
        {
            // Reads the document one character at a time from articleIndex and records each
            // character, marked visible when it contains the character being matched. With a
            // non-empty part, each of its characters is searched for in turn and everything read
            // is appended. With an empty part, it reads until a break character and appends the
            // others; that break is recorded but neither appended nor passed, so the caller can
            // append it. Empty text is read as '\n' and \x1E as '-'. Reaching end without a match
            // throws ArgumentOutOfRangeException, and articleIndex is moved to the first unread
            // position.
            int index = articleIndex;
            if (!isFirst)
            {
                articlePart = articlePart.RemoveInvisibleCharas();
            }

            // Only as many characters as fit before end are matched.
            int matchLength = articlePart.Length + articleIndex < end ? articlePart.Length : end - articleIndex;
            Range range = null;
            string endText;
            if (string.IsNullOrEmpty(articlePart))
            {
                string[] chars = new string[] { "\r", "\r\a", "\v", "\f" };
                endText = string.Empty;
                while (range is null || range.Text is null || !chars.Contains(endText))
                {
                    if (!string.IsNullOrEmpty(endText))
                    {
                        stringBuilder.Append(endText);
                        index++;
                    }
                    if (index >= end)
                    {
                        Serilog.Log.Error("Correction dictionary over length：{0}", stringBuilder.ToString());
                        throw (new System.ArgumentOutOfRangeException($"Not pair character: \\r \\f \\v \\r\\a, position {articleIndex}"));
                    }
                    range = CurrentDocument.Range(index, index + 1);
                    endText = GetRangeText(range);
                    switch (endText)
                    {
                        case "":
                            endText = "\n";
                            break;
                        case "\x1E":
                            endText = "-";
                            break;
                        default:
                            break;
                    }
                    characters.Add(new CorrectionCharacter(endText.First(), chars.Contains(endText), range.Start));
                }

            }
            else
            {
                // Matching "ab" over document characters a, hidden x, b appends "axb", records a
                // and b as visible and x as hidden, and moves articleIndex by 3.
                for (int partIndex = 0; partIndex < matchLength; partIndex++)
                {
                    string compare = articlePart[partIndex].ToString();
                    endText = string.Empty;
                    while (range is null || range.Text is null || !endText.Contains(compare))
                    {
                        if (index >= end)
                        {
                            Serilog.Log.Error("Correction dictionary over length：{0}", stringBuilder.ToString());
                            throw (new System.ArgumentOutOfRangeException($"Not pair character: {compare}, position {articleIndex}"));
                        }
                        range = CurrentDocument.Range(index, index + 1);
                        endText = GetRangeText(range);
                        switch (endText)
                        {
                            case "":
                                endText = "\n";
                                break;
                            case "\x1E":
                                endText = "-";
                                break;
                            default:
                                break;
                        }
                        stringBuilder.Append(endText);
                        index++;
                        characters.Add(new CorrectionCharacter(endText.First(), endText.Contains(compare), range.Start));
                    }
                }
            }
            articleIndex = index;
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Same walk as GetInvisibleCharacters, but with a single range object moved by SetRange
        /// instead of a new range per character. GenerateCorrectionDictionaryNew uses this variant.
        /// </summary>
        private string GetInvisibleCharactersNew(ref int articleIndex, string articlePart, int end, StringBuilder stringBuilder, List<CorrectionCharacter> characters, bool isFirst = true)
        {
            int index = articleIndex;
            if (!isFirst)
            {
                articlePart = articlePart.RemoveInvisibleCharas();
            }

            int matchLength = articlePart.Length + articleIndex < end ? articlePart.Length : end - articleIndex;
            Range range = CurrentDocument.Range(index, index + 1);
            string endText;
            if (string.IsNullOrEmpty(articlePart))
            {
                string[] chars = new string[] { "\r", "\r\a", "\v", "\f" };
                endText = string.Empty;
                while (range is null || range.Text is null || !chars.Contains(endText))
                {
                    if (!string.IsNullOrEmpty(endText))
                    {
                        stringBuilder.Append(endText);
                        index++;
                    }
                    range.SetRange(index, index + 1);
                    endText = GetRangeText(range);
                    switch (endText)
                    {
                        case "":
                            endText = "\n";
                            break;
                        case "\x1E":
                            endText = "-";
                            break;
                        default:
                            break;
                    }
                    characters.Add(new CorrectionCharacter(endText.First(), chars.Contains(endText), range.Start));
                }

            }
            else
            {
                for (int partIndex = 0; partIndex < matchLength; partIndex++)
                {
                    string compare = articlePart[partIndex].ToString();
                    endText = string.Empty;
                    while (range is null || range.Text is null || !endText.Contains(compare))
                    {
                        if (index >= end)
                        {
                            Serilog.Log.Error("Correction dictionary over length：{0}", stringBuilder.ToString());
                            throw (new System.ArgumentOutOfRangeException($"Not pair character: {compare}, position {articleIndex}"));
                        }
                        range.SetRange(index, index + 1);
                        endText = GetRangeText(range);
                        switch (endText)
                        {
                            case "":
                                endText = "\n";
                                break;
                            case "\x1E":
                                endText = "-";
                                break;
                            default:
                                break;
                        }
                        stringBuilder.Append(endText);
                        index++;
                        characters.Add(new CorrectionCharacter(endText.First(), endText.Contains(compare), range.Start));
                    }
                }
            }
            articleIndex = index;
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Builds the comma-separated ability list from a mistake type tree. For each top-level
        /// type not unchecked, every checked child adds its first ability id. Each subclass with a
        /// list adds the first id of its first checked item, and a subclass without a list adds its
        /// own first id when checked. Then an id for the accuracy or coverage preference is
        /// appended. Checked children with ids 3 and 7 give "3,7", followed by that preference id
        /// when there is one.
        /// </summary>
        public static string GetAbility(List<MistakeTypeModel> mistakeTypes)
        {
            List<int> abilities = new List<int>();
            foreach (MistakeTypeModel item in mistakeTypes)
            {
                if (item.IsChecked == false)
                {
                    continue;
                }
                foreach (MistakeTypeModel model in item.list)
                {
                    if (model.IsChecked == true)
                    {
                        if (model.ability_ids is not null)
                        {
                            abilities.Add(model.ability_ids[0]);
                        }
                    }
                }
                if (item.subclass is not null && item.subclass.Count > 0)
                {
                    foreach (MistakeTypeModel model in item.subclass)
                    {
                        if (model.list is not null && model.list.Any())
                        {
                            MistakeTypeModel subclassMistake = model.list.Find(x => x.IsChecked == true);
                            if (subclassMistake is not null && subclassMistake.ability_ids is not null && subclassMistake.ability_ids.Any())
                            {
                                abilities.Add(subclassMistake.ability_ids[0]);
                            }
                        }
                        else if (model.IsChecked == true && model.ability_ids is not null && model.ability_ids.Any())
                        {
                            abilities.Add(model.ability_ids[0]);
                        }
                    }
                }
            }
            // Only the HighAccuracy and FullItem preferences add an id; any other value adds none.
            switch (App.Expectation)
            {
                case HighAccuracyOrFullItem.HighAccuracy:
                    abilities.Add(Converter.EnumToInt(MistakeTypeAbilities.CorrectHighAccuracyAndFullItem));
                    break;
                case HighAccuracyOrFullItem.FullItem:
                    abilities.Add(Converter.EnumToInt(MistakeTypeAbilities.CorrectFullItemInPriority));
                    break;
                default:
                    break;
            }
            return string.Join(",", abilities);
        }

        /// <summary>
        /// Same result format as the overload above, with collection delegated to GetAbilities on
        /// the correction type model before the preference id is appended.
        /// </summary>
        public static string GetAbility(CorrectionTypeModel mistakeTypes)
        {
            List<string> abilities = new List<string>();
            mistakeTypes.GetAbilities(abilities);
            switch (App.Expectation)
            {
                case HighAccuracyOrFullItem.HighAccuracy:
                    abilities.Add(Converter.EnumToIntString(MistakeTypeAbilities.CorrectHighAccuracyAndFullItem));
                    break;
                case HighAccuracyOrFullItem.FullItem:
                    abilities.Add(Converter.EnumToIntString(MistakeTypeAbilities.CorrectFullItemInPriority));
                    break;
                default:
                    break;
            }
            return string.Join(",", abilities);
        }
        #endregion
    }
}
