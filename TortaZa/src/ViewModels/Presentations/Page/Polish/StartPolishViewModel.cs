/*
 * Prepares the page shown before polishing starts. The constructor blocks on an equities request,
 * then reads the active document's name, size, character counts and page count. On the Default,
 * MicrosoftCloud and PublicCloud lines it also copies the logged-in user's quota fields.
 * CanDoStartCorrect gates StartPolishCommand and also toggles StandardVisibility. DoStartPolish
 * starts the local server for PrivateServer and File lines, then replaces the host content with a
 * PolishingView carrying the name and size.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Office.Interop.Word;
using Serilog;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Common.Definitions;
using IxtaTor.Views.Presentations.Windows;
using TortaZa.Views.Presentations.Page.Polish;
using Application = Microsoft.Office.Interop.Word.Application;

namespace TortaZa.ViewModels.Presentations.Page.Polish
{
    public class StartPolishViewModel : NotifyBase
    {
        private BaseWindow host;
        private StartPolishView control;
        /// <summary>
        /// Kept as this placeholder when FullName is not an existing file.
        /// </summary>
        private string docSize = "未知";
        /// <summary>
        /// Filled through the out parameter of GetUnchineseChars; ChineseChars is derived from it.
        /// </summary>
        private int charsCount = 0;
        private int chineseChars = 0;
        private int unChineseChars = 0;
        private bool showEquities = false;
        private bool showStandardButton = true;
        /// <summary>
        /// Starts at Visible, the default Visibility value, until CanDoStartCorrect first runs.
        /// </summary>
        private Visibility standardVisibility;
        private bool showLetterEquities = false;
        private bool showLetterEquitiesButton = false;
        private long characterResidue = 0;
        private int letterResidue = 0;
        private CommandBase startPolishCommand = new CommandBase();

        public BaseWindow Host
        {
            get => host;
            set => host = value;
        }

        public StartPolishView Control
        {
            get => control;
            set => control = value;
        }

        public string DocName { get; set; }
        public string DocSize { get => docSize; set => docSize = value; }
        public int PagesCount { get; set; }
        public int CharsCount { get => charsCount; set => charsCount = value; }
        public int ChineseChars { get => chineseChars; set => chineseChars = value; }
        public int UnChineseChars { get => unChineseChars; set => unChineseChars = value; }
        public bool ShowEquities { get => showEquities; set => showEquities = value; }
        public bool ShowStandardButton { get => showStandardButton; set => showStandardButton = value; }
        public Visibility StandardVisibility
        {
            get => standardVisibility;
            set
            {
                standardVisibility = value;
                NotifyPropertyChanged("StandardVisibility");
            }
        }
        public bool ShowLetterEquities { get => showLetterEquities; set => showLetterEquities = value; }
        public bool ShowLetterEquitiesButton { get => showLetterEquitiesButton; set => showLetterEquitiesButton = value; }
        public long CharacterResidue { get => characterResidue; set => characterResidue = value; }
        public int LetterResidue { get => letterResidue; set => letterResidue = value; }
        public CommandBase StartPolishCommand { get => startPolishCommand; set => startPolishCommand = value; }

        public StartPolishViewModel()
        {
            // Wait() blocks the constructor, and so the UI thread creating it, until the task
            // ends. A failure surfaces here as an AggregateException.
            Service.PostEquities().Wait();
            StartPolishCommand.CommandAction = DoStartPolish;
            StartPolishCommand.CanExecuteFunc = CanDoStartCorrect;

            // 获取当前文档名称和路径
            Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.ActiveDocument;
            string filePath = doc.FullName;

            if (File.Exists(filePath))
            {
                FileInfo info = new FileInfo(filePath);
                DocSize = GetFileSize(info.Length);
            }

            DocName = doc.Name;

            // For the text "你好ab", charsCount is 4 and UnChineseChars is 2, so ChineseChars is 2.
            // Spaces, digits, punctuation and paragraph marks all count as non-Chinese.
            UnChineseChars = GetUnchineseChars(out charsCount);
            ChineseChars = charsCount - UnChineseChars;

            // On other lines the quota fields keep their initial values: zero residues,
            // ShowStandardButton true and the other flags false.
            var lineType = App.Setting.Systemd.MediumLine.GetValues<MediumLines>();
            if (lineType == MediumLines.Default || lineType == MediumLines.MicrosoftCloud || lineType == MediumLines.PublicCloud)
            {
                // These lines dereference LoginedUser directly, unlike CanDoStartCorrect, which
                // checks it for null.
                CharacterResidue = Service.LoginedUser.CharacterResidue;
                LetterResidue = Service.LoginedUser.LetterResidue;
                ShowEquities = Service.LoginedUser.ShowEquities;
                ShowStandardButton = Service.LoginedUser.ShowStandardButton;
                ShowLetterEquities = Service.LoginedUser.ShowLetterEquities;
                ShowLetterEquitiesButton = Service.LoginedUser.ShowLetterButton;
            }

            // get_Information returns an object, which is turned into a string and parsed.
            // int.Parse throws if that string is not an integer.
            PagesCount = int.Parse(System.Convert.ToString(doc.ActiveWindow.Selection.get_Information(WdInformation.wdNumberOfPagesInDocument)));
        }

        /// <summary>
        /// Returns true when no user is logged in or the user's version is not NewUser, STUDENT or
        /// PROFESSIONAL. For those three versions it returns false when the remaining character
        /// quota is below CharsCount. For example, with a residue of 1000 and 1200 characters it
        /// returns false and makes StandardVisibility Visible. Each evaluation first resets it to
        /// Collapsed.
        /// </summary>
        private bool CanDoStartCorrect()
        {
            StandardVisibility = Visibility.Collapsed;
            if (Service.LoginedUser != null)
            {
                var version = Service.LoginedUser.Version;
                switch (version)
                {
                    case UserTypeEnum.NewUser:
                    case UserTypeEnum.STUDENT:
                    case UserTypeEnum.PROFESSIONAL:
                        break;
                    default:
                        return true;
                }

                // Compares against the user's live residue, not the CharacterResidue copy taken in
                // the constructor.
                if (Service.LoginedUser.CharacterResidue < this.CharsCount)
                {
                    StandardVisibility = Visibility.Visible;
                    return false;
                }
            }

            return true;
        }

        public void DoStartPolish()
        {
            Log.Information($"PolishClicked");

            var lineType = App.Setting.Systemd.MediumLine.GetValues<MediumLines>();

            if (lineType == MediumLines.PrivateServer || lineType == MediumLines.File)
            {
                // Runs before PolishingView is created, whose loaded command then starts the
                // polish.
                Service.StartLocalCorrectServer();
            }

            TortaZa.Views.Presentations.Page.Polish.PolishingView polishingView = new PolishingView(Host);
            polishingView.ViewModel.DocName = this.DocName;
            polishingView.ViewModel.DocSize = this.DocSize;
            Host.ViewModel.AddContent(polishingView, "", false);
        }

        /// <summary>
        /// Same 1024-based formatting as in PolishingViewModel; 1048576 gives "1.00M".
        /// </summary>
        public string GetFileSize(long size)
        {
            double tsize = 1024.0;
            if (size < tsize) return size.ToString() + "B";
            else if (size < Math.Pow(tsize, 2)) return (size / tsize).ToString("f2") + "K";
            else if (size < Math.Pow(tsize, 3)) return (size / Math.Pow(tsize, 2)).ToString("f2") + "M";
            else if (size < Math.Pow(tsize, 4)) return (size / Math.Pow(tsize, 3)).ToString("f2") + "G";
            else return (size / Math.Pow(tsize, 4)).ToString("f2") + "T";
        }

        private int GetUnchineseChars(out int charCount)
        {
            // Matches any single character outside the CJK Unified Ideographs range U+4E00 to
            // U+9FA5.
            string pattern = "[^\u4e00-\u9fa5]";
            string origin = this.getTexts();
            // The out value is the full text length, so the returned count is always between 0 and
            // it.
            charCount = origin.Length;
            MatchCollection allMatch = Regex.Matches(origin, pattern);
            return allMatch.Count;
        }

        /// <summary>
        /// Any exception from the assembly is logged and swallowed, leaving an empty string, so all
        /// counts become 0.
        /// </summary>
        private string getTexts(bool needCompute = false)
        {
            string texts = string.Empty;
            try
            {
                var assemble = Globals.ThisAddIn.GetActiveDocumentAssembly();
                texts = assemble.GetRangeChars();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            return texts;
        }
    }
}
