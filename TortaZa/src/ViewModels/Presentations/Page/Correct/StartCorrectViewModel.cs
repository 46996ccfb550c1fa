/*
 * Gathers statistics about the active Word document and the logged-in user's remaining quota, then
 * offers two commands that open a proofreading view in the host window. The constructor does all
 * the data gathering once: it may refresh the user's equities, reads the file size, name and page
 * count, and counts non-blank, Chinese and non-Chinese characters. The standard command's
 * can-execute check compares the user's balance with that character count and flips a visibility
 * property to show a notice. Both start methods use the host field, so Host must be assigned
 * before either command runs.
 */
using System;
using System.IO;
using System.Windows;
using TortaZa.Views.Presentations.Page.Correct;
using Quadalor_Common.Common;
using Quadalor_Common.Core;
using Quadalor_Definitions = Quadalor_Common.Definitions;
using Microsoft.Office.Interop.Word;
using System.Text.RegularExpressions;
using Serilog;

namespace TortaZa.ViewModels.Presentations.Page.Correct {
    /// <summary>
    /// 开始校对ViewModel
    /// </summary>
    public class StartCorrectViewModel : Quadalor_Common.Common.NotifyBase {
        #region 属性
        // 主体Window对象
        private IxtaTor.Views.Presentations.Windows.BaseWindow host;
        public IxtaTor.Views.Presentations.Windows.BaseWindow Host {
            get { return host; }
            set { host = value; }
        }

        // 主体控制器
        private StartCorrectView control;
        public StartCorrectView Control {
            get { return control; }
            set { control = value; }
        }

        // Word文档名称
        public string DocName { get; set; }

        // 文件大小
        private string docSize = "未知";
        public string DocSize {
            get { return docSize; }
            set { docSize = value; }
        }

        // Word文档页数
        public int PagesCount { get; set; }

        // Word文档字符数
        private int charsCount = 0;
        public int CharsCount {
            get { return charsCount; }
            set { charsCount = value; }
        }

        // 中文个数
        private int chineseChars = 0;
        public int ChineseChars {
            get { return chineseChars; }
            set { chineseChars = value; }
        }

        // 非法（中文外）字符个数
        private int unChineseChars = 0;
        public int UnChineseChars {
            get { return unChineseChars; }
            set { unChineseChars = value; }
        }

        // 用户权益显示
        private bool showEquities = false;
        public bool ShowEquities {
            get { return showEquities; }
            set { showEquities = value; }
        }
        private bool showStandardButton = true;
        public bool ShowStandardButton {
            get { return showStandardButton; }
            set { showStandardButton = value; }
        }
        /// <summary>
        /// Only the two Visibility properties raise change notification, so the notices toggled
        /// inside the can-execute checks are the only values here that update the view after
        /// binding.
        /// </summary>
        private Visibility standardVisibility;
        public Visibility StandardVisibility {
            get { return standardVisibility; }
            set {
                standardVisibility = value;
                NotifyPropertyChanged("StandardVisibility");
            }
        }

        private bool showLetterEquities = false;
        public bool ShowLetterEquities {
            get { return showLetterEquities; }
            set { showLetterEquities = value; }
        }
        private bool showLetterEquitiesButton = false;
        public bool ShowLetterEquitiesButton {
            get { return showLetterEquitiesButton; }
            set { showLetterEquitiesButton = value; }
        }

        private Visibility letterVisibility;
        public Visibility LetterVisibility {
            get { return letterVisibility; }
            set {
                letterVisibility = value;
                NotifyPropertyChanged("LetterVisibility");
            }
        }

        // 用户标准校对点数余额
        private long characterResidue = 0;
        public long CharacterResidue {
            get { return characterResidue; }
            set { characterResidue = value; }
        }
        // 用户文书校对剩余字数
        private int letterResidue = 0;
        public int LetterResidue {
            get { return letterResidue; }
            set { letterResidue = value; }
        }
        // 用户图片校对剩余字数
        private int imageResidue = 0;
        public int ImageResidue {
            get { return imageResidue; }
            set { imageResidue = value; }
        }

        // 开始校对Command
        CommandBase startCorrectCommand = null;
        public CommandBase StartCorrectCommand {
            get { return startCorrectCommand; }
            set { startCorrectCommand = value; }
        }

        // 开始字词校对Command
        CommandBase startCorrectLetterCommand = null;
        public CommandBase StartCorrectLetterCommand {
            get { return startCorrectLetterCommand; }
            set { startCorrectLetterCommand = value; }
        }

        #endregion

        /// <summary>
        /// Everything is read once here, so the counts shown and passed on reflect the document as
        /// it was when the view model was built.
        /// </summary>
        public StartCorrectViewModel() {
            // 开始校对Command初始化
            startCorrectCommand = new CommandBase() {
                CommandAction = new Action(DoStartCorrect),
                CanExecuteFunc = CanDoStartCorrect
            };
            startCorrectLetterCommand = new CommandBase() {
                CommandAction = new Action(DoStartLetterCorrect),
                CanExecuteFunc = CanDoLetterCorrect
            };

            // 刷新用户权益
            if (App.Setting.Systemd.MediumLine.GetValues<Quadalor_Definitions.MediumLines>() == Quadalor_Definitions.MediumLines.远程校对
                || App.Setting.Systemd.MediumLine.GetValues<Quadalor_Definitions.MediumLines>() == Quadalor_Definitions.MediumLines.远程校对) {
                // Wait blocks the calling thread until the refresh completes, so the LoginedUser
                // values copied further down are the refreshed ones.
                Service.PostEquities().Wait();
            }

            // 获取Word明细信息
            var doc = Globals.ThisAddIn.Application.ActiveDocument;
            var fullName = doc.FullName;
            // When FullName is not an existing file path, for example a document that has never
            // been saved, DocSize keeps its default text.
            if (System.IO.File.Exists(fullName)) {
                var info = new System.IO.FileInfo(fullName);
                this.docSize = GetFileSize(info.Length);
            }
            // Word文档名称
            DocName = doc.Name;

            // 获取中文或非法字符
            UnChineseChars = GetUnchineseChars(out this.charsCount);
            // Both counts leave blanks out, so the difference is the Chinese characters.
            ChineseChars = this.charsCount - UnChineseChars;

            // 用户资源初始化
            var mediumLine = App.Setting.Systemd.MediumLine.GetValues<Quadalor_Definitions.MediumLines>();
            // For any other service line the residues stay 0 and both equity flags stay false.
            if (mediumLine == Quadalor_Definitions.MediumLines.文通平台
                || mediumLine == Quadalor_Definitions.MediumLines.远程校对
                || mediumLine == Quadalor_Definitions.MediumLines.私有云校对) {
                CharacterResidue = Service.LoginedUser.CharacterResidue;
                LetterResidue = Service.LoginedUser.LetterResidue;
                this.ShowEquities = Service.LoginedUser.ShowEquities;
                this.ShowLetterEquities = Service.LoginedUser.ShowLetterEquities;
            }

            // get_Information returns an object, which is turned into a string and parsed, so a
            // non-integer result would throw a FormatException.
            this.PagesCount = int.Parse(Convert.ToString(doc.ActiveWindow.Selection.get_Information(WdInformation.wdNumberOfPagesInDocument)));
        }

        /// <summary>
        /// 能否开始标准模式校对
        /// </summary>
        /// <returns></returns>
        private bool CanDoStartCorrect() {
            // Reset on every evaluation so a notice stays visible only while the check that raised
            // it keeps failing.
            this.StandardVisibility = Visibility.Collapsed;
            if (Service.LoginedUser != null) {
                switch (Service.LoginedUser.Version) {
                    case Quadalor_Definitions.UserTypeEnum.试用用户:
                    case Quadalor_Definitions.UserTypeEnum.注册用户:
                    case Quadalor_Definitions.UserTypeEnum.用户:
                        // This reads the live balance from LoginedUser, not the cached
                        // CharacterResidue property. Example: a balance of 500 and a count of 800
                        // shows the notice and disables the command; 800 against 800 passes.
                        if (Service.LoginedUser.CharacterResidue < this.CharsCount) {
                            this.StandardVisibility = Visibility.Visible;
                            return false;
                        }
                        break;
                    case Quadalor_Definitions.UserTypeEnum.文书服务试用:
                    case Quadalor_Definitions.UserTypeEnum.文书服务标准:
                        // Letter-service users are blocked only once their remaining letter quota
                        // is zero or negative, and that raises the letter notice instead of the
                        // standard one.
                        if (Service.LoginedUser.LetterResidue <= 0) {
                            this.LetterVisibility = Visibility.Visible;
                            return false;
                        }
                        break;
                }
            }
            // A null user or any version not listed is allowed to start.
            return true;
        }

        /// <summary>
        /// 能否开始字词模式校对
        /// </summary>
        /// <returns></returns>
        private bool CanDoLetterCorrect() {
            // Always allows the letter command; its only effect is hiding a letter notice the
            // standard check may have shown.
            this.LetterVisibility = Visibility.Collapsed;
            return true;
        }

        /// <summary>
        /// 开始标准模式校对
        /// </summary>
        public void DoStartCorrect() {
            Log.Information("CorrectClicked");
            var mediumLine = App.Setting.Systemd.MediumLine.GetValues<Quadalor_Definitions.MediumLines>();
            // On the two local lines the local correction server is started before the view is
            // added.
            if (mediumLine == Quadalor_Definitions.MediumLines.本地内部校对 || mediumLine == Quadalor_Definitions.MediumLines.本地公共校对) {
                Service.StartLocalCorrectServer();
            }

            // 切换View至校对界面
            CorrectingView desktopView = new CorrectingView(this.Host, Quadalor_Definitions.CorrectTypes.标准) {
                ViewModel = {
                    DocName = this.DocName,
                    DocSize = this.DocSize,
                    CharsCount = this.CharsCount
                }
            };
            // Uses the field directly, so a Host that was never set makes this throw.
            host.ViewModel.AddContent(desktopView);

            // 修改最近一次校对的字符总数
            var documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
            // Stores the counted total on the active document's assembly as the latest proofread
            // character count; the letter path does not do this.
            documentAssembly.LatestCorrectCharNum = this.CharsCount;
        }

        /// <summary>
        /// 开始字词模式校对
        /// </summary>
        public void DoStartLetterCorrect() {
            var mediumLine = App.Setting.Systemd.MediumLine.GetValues<Quadalor_Definitions.MediumLines>();
            if (mediumLine == Quadalor_Definitions.MediumLines.本地内部校对 || mediumLine == Quadalor_Definitions.MediumLines.本地公共校对) {
                Service.StartLocalCorrectServer();
            }
            Log.Information("BookCorrectClicked");

            // 切换View至校对界面
            CorrectingView desktopView = new CorrectingView(this.Host, Quadalor_Definitions.CorrectTypes.字词);
            host.ViewModel.AddContent(desktopView);
        }

        /// <summary>
        /// Picks the largest 1024-based unit the size reaches and formats it with two decimals in
        /// the current culture. Examples: 500 gives "500B", 1536 gives 1536/1024 = "1.50K", 1048576
        /// gives "1.00M".
        /// </summary>
        public string GetFileSize(long size) {
            // 转换单位，1M=1024K
            double uintSize = 1024.00;
            // 如果小于1K
            if (size < uintSize) return size.ToString() + "B";
            // 大于等于1K小于1M
            else if (size >= Math.Pow(uintSize, 1) && size < Math.Pow(uintSize, 2))
                return (size / uintSize).ToString("f2") + "K";
            // 大于等于1M小于1G
            else if (size >= Math.Pow(uintSize, 2) && size < Math.Pow(uintSize, 3))
                return (size / Math.Pow(uintSize, 2)).ToString("f2") + "M";
            // 大于等于1G小于1T
            else if (size >= Math.Pow(uintSize, 3) && size < Math.Pow(uintSize, 4))
                return (size / Math.Pow(uintSize, 3)).ToString("f2") + "G";
            // 大于1T
            else
                return (size / Math.Pow(uintSize, 4)).ToString("f2") + "T";
        }

        /// <summary>
        /// 获取非中文个数，并在输出参数返回文件字符总数
        /// </summary>
        /// <param name="charCount"></param>
        /// <returns></returns>
        private int GetUnchineseChars(out int charCount) {
            // Every character outside U+4E00–U+9FA5 matches, so digits, Latin letters and
            // full-width Chinese punctuation all count as non-Chinese.
            string pattern = "[^\\u4e00-\\u9fa5]";
            string text = getTexts(false);
            // Runs of spaces, ideographic and non-breaking spaces, line breaks, tabs and the other
            // listed characters are removed before counting.
            Regex blankPattern = new Regex("[ \u3000\u00A0\f\n\r\t\a\v\ud835]{1,}");

            string noBlank = blankPattern.Replace(text, "");
            // Length counts UTF-16 code units, so a character outside the Basic Multilingual Plane
            // counts as two. Example: "ab 中文\r" becomes "ab中文", giving 4 in total and 2 matches,
            // so 2 non-Chinese and 2 Chinese.
            charCount = noBlank.Length;
            MatchCollection mts = Regex.Matches(noBlank, pattern);
            return mts.Count;
        }

        private string getTexts(bool needCompute = false) {
            string text = string.Empty;

            // Any failure while reading the document text is logged and an empty string is
            // returned, so every count then comes out 0 instead of the constructor throwing.
            try {
                var documentAssembly = Globals.ThisAddIn.GetActiveDocumentAssembly();
                text = documentAssembly.GetRangeChars();
            }
            catch (Exception ex) {
                Serilog.Log.Error(ex, ex.Message);
            }

            return text;
        }
    }
}
