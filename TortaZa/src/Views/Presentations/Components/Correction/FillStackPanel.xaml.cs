/*
 * Renders a word, and optionally its first suggestion after an arrow, as a horizontal row of small
 * TextBlocks inside ItemControl. Every dependency property's change callback calls Init, which
 * clears the items and rebuilds the whole row from the current values, so the properties may be
 * set in any order. The two foreground properties hold resource keys, not colours; AddCharacters
 * looks them up with FindResource for each block. When MaxShowCharacters is positive and IsChecked
 * is false, text is cut into short groups and capped with an ellipsis; otherwise every character
 * is shown.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Quadalor_Common.Common;

namespace TortaZa.Views.Presentations.Components.Correction
{
    /// <summary>
    /// 填充单词滚动条
    /// </summary>
    public partial class FillStackPanel : UserControl
    {
        /// <summary>
        /// Upper bound on the number of groups shown per text; the default 0, or any negative
        /// value, turns truncation off.
        /// </summary>
        public static readonly DependencyProperty MaxShowCharactersProperty = DependencyProperty.Register("MaxShowCharacters", typeof(int), typeof(FillStackPanel), new PropertyMetadata(0, new PropertyChangedCallback(MaxShowCharacterChanged)));
        [Bindable(true), Category("Appearance")]
        public int MaxShowCharacters
        {
            get { return (int)GetValue(MaxShowCharactersProperty); }
            set { SetValue(MaxShowCharactersProperty, value); }
        }
        /// <summary>
        /// Every change callback here follows one pattern: cast the sender, write the new value
        /// back with SetCurrentValue, then rebuild through Init. Because Init clears first,
        /// repeated calls while several properties are being set leave no duplicate blocks.
        /// </summary>
        private static void MaxShowCharacterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FillStackPanel control = d as FillStackPanel;
            if (control != null)
            {
                control.SetCurrentValue(MaxShowCharactersProperty, e.NewValue);
                control.Init();
            }
        }

        /// <summary>
        /// Main text; when it is null or empty Init leaves the row empty and the suggestion is not
        /// shown either.
        /// </summary>
        public static readonly DependencyProperty WordProperty = DependencyProperty.Register("Word", typeof(string), typeof(FillStackPanel), new PropertyMetadata(null, new PropertyChangedCallback(WordChanged)));
        [Bindable(true), Category("Appearance")]
        /// <summary>
        /// 需要显示的单词
        /// </summary>
        public string Word
        {
            get { return (string)GetValue(WordProperty); }
            set { SetValue(WordProperty, value); }
        }
        private static void WordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FillStackPanel control = d as FillStackPanel;
            if (control != null)
            {
                control.SetCurrentValue(WordProperty, e.NewValue);
                control.Init();
            }
        }

        /// <summary>
        /// Resource key of the brush for Word's characters; if it is null or empty those characters
        /// are skipped, though the arrow and suggestion can still appear.
        /// </summary>
        public static readonly DependencyProperty WordForegroundProperty = DependencyProperty.Register("WordForeground", typeof(string), typeof(FillStackPanel), new PropertyMetadata(null, new PropertyChangedCallback(WordForegroundChanged)));
        [Bindable(true), Category("Appearance")]
        /// <summary>
        /// 单词颜色
        /// </summary>
        public string WordForeground
        {
            get { return (string)GetValue(WordForegroundProperty); }
            set { SetValue(WordForegroundProperty, value); }
        }

        private static void WordForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FillStackPanel control = d as FillStackPanel;
            if (control != null)
            {
                control.SetCurrentValue(WordForegroundProperty, e.NewValue);
                control.Init();
            }
        }

        /// <summary>
        /// 联想词颜色
        /// </summary>
        public static readonly DependencyProperty SuggestForegroundProperty = DependencyProperty.Register("SuggestForeground", typeof(string), typeof(FillStackPanel), new PropertyMetadata(null, new PropertyChangedCallback(SuggestForegroundChanged)));
        /// <summary>
        /// Resource key of the brush for the suggestion, with the same empty-key rule as
        /// WordForeground.
        /// </summary>
        [Bindable(true), Category("Appearance")]
        public string SuggestForeground
        {
            get { return (string)GetValue(SuggestForegroundProperty); }
            set { SetValue(SuggestForegroundProperty, value); }
        }

        private static void SuggestForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FillStackPanel control = d as FillStackPanel;
            if (control != null)
            {
                control.SetCurrentValue(SuggestForegroundProperty, e.NewValue);
                control.Init();
            }
        }

        /// <summary>
        /// 联想词
        /// </summary>
        public static readonly DependencyProperty SuggestProperty = DependencyProperty.Register("Suggest", typeof(List<string>), typeof(FillStackPanel), new PropertyMetadata(new List<string>(), new PropertyChangedCallback(SuggestChanged)));
        /// <summary>
        /// Only Suggest[0] is drawn. The callback fires when a different list is assigned, so
        /// adding items to the current list in place does not rebuild the row.
        /// </summary>
        [Bindable(true), Category("Appearance")]
        public List<string> Suggest
        {
            get { return (List<string>)GetValue(SuggestProperty); }
            set { SetValue(SuggestProperty, value); }
        }

        private static void SuggestChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FillStackPanel control = d as FillStackPanel;
            if (control != null)
            {
                control.SetCurrentValue(SuggestProperty, e.NewValue);
                control.Init();
            }
        }

        /// <summary>
        /// 修改复选状态
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(FillStackPanel), new PropertyMetadata(false, new PropertyChangedCallback(IsCheckedChanged)));
        /// <summary>
        /// Two-way bindable; true sends AddCharacters down the branch that shows every character
        /// untruncated, and false restores the grouped, capped display.
        /// </summary>
        [Bindable(true, BindingDirection.TwoWay)]
        [Category("Action")]
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        private static void IsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FillStackPanel control = d as FillStackPanel;
            if (control != null)
            {
                control.SetCurrentValue(IsCheckedProperty, e.NewValue);
                control.Init();
            }
        }

        private CommandBase loadControlCommand = new CommandBase();

        public CommandBase LoadControlCommand {
            get { return loadControlCommand; }
            set { loadControlCommand = value; }
        }

        /// <summary>
        /// 构造填充单词滚动条
        /// </summary>
        public FillStackPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order of the row: Word's characters, then an arrow Path built from the Line-Arrow-Right
        /// geometry and Black33 brush resources, then Suggest[0]; the arrow is added only when
        /// Suggest has an entry.
        /// </summary>
        private void Init()
        {
            ItemControl.Items.Clear();
            if (Word != null && Word.Length > 0)
            {
                AddCharacters(Word, WordForeground);
                if (Suggest != null && Suggest.Count > 0)
                {
                    ItemControl.Items.Add(new Path
                    {
                        Data = FindResource("Line-Arrow-Right") as Geometry,
                        Fill = FindResource("Black33") as SolidColorBrush,
                        Width = 16,
                        Stretch = Stretch.Uniform,
                        Margin = new Thickness(10, 0, 10, 0)
                    });
                    AddCharacters(Suggest[0], SuggestForeground);
                }
            }
        }

        /// <summary>
        /// Adds 14-point TextBlocks for text using the brush found under the key foregroundBrush;
        /// FindResource throws if that key is not in scope.
        /// </summary>
        private void AddCharacters(string text, string foregroundBrush)
        {
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(foregroundBrush))
            {
                // Truncating path: txt keeps at most 2 × MaxShowCharacters characters, because no
                // group is longer than two characters, so that many always suffice to fill the
                // allowed groups.
                if (MaxShowCharacters > 0 && IsChecked == false)
                {
                    string txt = text.Substring(0, 2 * MaxShowCharacters > text.Length ? text.Length : 2 * MaxShowCharacters);
                    // A match is one or two consecutive characters in the range \x00–\xff, or a
                    // single character outside it. Example: limit 3 and "abcdefgh" give txt
                    // "abcdef", groups "ab", "cd", "ef", plus an ellipsis since txt is shorter
                    // than the text; "中文字词" with limit 2 gives "中", "文" and an ellipsis since four
                    // groups exceed two.
                    Regex regex = new Regex("([\x00-\xff]{1,2}|[^\x00-\xff])");
                    MatchCollection mc = regex.Matches(txt);
                    // Caps the blocks at MaxShowCharacters even when txt yields more groups.
                    int count = mc.Count > MaxShowCharacters ? MaxShowCharacters : mc.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ItemControl.Items.Add(new TextBlock { Text = mc[i].Value, Foreground = FindResource(foregroundBrush) as SolidColorBrush, FontSize = 14 });
                    }
                // The ellipsis appears when matches are left out or the text was cut to txt.
                if (mc.Count > MaxShowCharacters || txt.Length < text.Length)
                {
                    ItemControl.Items.Add(new TextBlock { Text = "...", Foreground = FindResource(foregroundBrush) as SolidColorBrush, FontSize = 14 });
                }
                }
                else
                {
                    // Used when MaxShowCharacters is not positive or IsChecked is true: one block
                    // per char, never an ellipsis.
                    foreach (var item in text)
                    {
                        ItemControl.Items.Add(new TextBlock { Text = item + "", Foreground = FindResource(foregroundBrush) as SolidColorBrush, FontSize = 14 });
                    }
                }
            }
        }
    }
}
