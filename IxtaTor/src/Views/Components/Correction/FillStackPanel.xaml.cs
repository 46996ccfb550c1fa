/*
 * Shows a word as one TextBlock per character or piece in ItemControl, and when suggestions exist,
 * an arrow followed by the first suggestion. Every dependency property's change callback calls
 * Init, which clears and rebuilds the whole list, so each property change costs a full rebuild.
 * When MaxShowCharacters is positive and IsChecked is false, each text is cut to that many pieces
 * plus an ellipsis; otherwise every character is shown. WordForeground and SuggestForeground hold
 * resource keys for brushes, not colors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using Quadalor_Common.Common;
using Quadalor_Common.Models.Corrections;

namespace IxtaTor.Views.Components.Correction
{
    /// <summary>
    /// FillStackPanel.xaml 的交互逻辑
    /// </summary>
    public partial class FillStackPanel : UserControl
    {
        /// <summary>
        /// The default of 0 turns truncation off.
        /// </summary>
        public static readonly DependencyProperty MaxShowCharactersProperty = DependencyProperty.Register(
         "MaxShowCharacters", typeof(int), typeof(FillStackPanel), new PropertyMetadata(0, MaxShowCharacterChanged));

        [Bindable(true)]
        [Category("Appearance")]
        public int MaxShowCharacters
        {
            get { return (int)GetValue(MaxShowCharactersProperty); }
            set { SetValue(MaxShowCharactersProperty, value); }
        }

        /// <summary>
        /// Writes the new value back with SetCurrentValue, which leaves any binding in place, then
        /// rebuilds the display. The other five callbacks follow the same pattern.
        /// </summary>
        private static void MaxShowCharacterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var stackPanel = d as FillStackPanel;
            if (stackPanel != null)
            {
                stackPanel.SetCurrentValue(MaxShowCharactersProperty, e.NewValue);
                stackPanel.Init();
            }
        }
        public static readonly DependencyProperty WordProperty = DependencyProperty.Register(
           "Word", typeof(string), typeof(FillStackPanel), new PropertyMetadata(null, WordChanged));

        [Bindable(true)]
        [Category("Appearance")]
        public string Word
        {
            get { return (string)GetValue(WordProperty); }
            set { SetValue(WordProperty, value); }
        }

        private static void WordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var stackPanel = d as FillStackPanel;
            if (stackPanel != null)
            {
                stackPanel.SetCurrentValue(WordProperty, e.NewValue);
                stackPanel.Init();
            }
        }

        /// <summary>
        /// A resource key; a null or empty key makes AddCharacters draw nothing for the word.
        /// </summary>
        public static readonly DependencyProperty WordForegroundProperty = DependencyProperty.Register(
           "WordForeground", typeof(string), typeof(FillStackPanel), new PropertyMetadata(null, WordForegroundChanged));

        [Bindable(true)]
        [Category("Appearance")]
        public string WordForeground
        {
            get { return (string)GetValue(WordForegroundProperty); }
            set { SetValue(WordForegroundProperty, value); }
        }

        private static void WordForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var stackPanel = d as FillStackPanel;
            if (stackPanel != null)
            {
                stackPanel.SetCurrentValue(WordForegroundProperty, e.NewValue);
                stackPanel.Init();
            }
        }
        public static readonly DependencyProperty SuggestForegroundProperty = DependencyProperty.Register(
           "SuggestForeground", typeof(string), typeof(FillStackPanel), new PropertyMetadata(null, SuggestForegroundChanged));

        [Bindable(true)]
        [Category("Appearance")]
        public string SuggestForeground
        {
            get { return (string)GetValue(SuggestForegroundProperty); }
            set { SetValue(SuggestForegroundProperty, value); }
        }

        private static void SuggestForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var stackPanel = d as FillStackPanel;
            if (stackPanel != null)
            {
                stackPanel.SetCurrentValue(SuggestForegroundProperty, e.NewValue);
                stackPanel.Init();
            }
        }

        /// <summary>
        /// The default list is a single instance stored in the metadata, so every panel without its
        /// own value shares it.
        /// </summary>
        public static readonly DependencyProperty SuggestProperty = DependencyProperty.Register(
       "Suggest", typeof(List<CorrectionMistakeSuggestion>), typeof(FillStackPanel), new PropertyMetadata(new List<CorrectionMistakeSuggestion>(), SuggestChanged));

        [Bindable(true)]
        [Category("Appearance")]
        public List<CorrectionMistakeSuggestion> Suggest
        {
            get { return (List<CorrectionMistakeSuggestion>)GetValue(SuggestProperty); }
            set { SetValue(SuggestProperty, value); }
        }

        private static void SuggestChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var stackPanel = d as FillStackPanel;
            if (stackPanel != null)
            {
                stackPanel.SetCurrentValue(SuggestProperty, e.NewValue);
                stackPanel.Init();
            }
        }
        /// <summary>
        /// True lifts truncation so the full text is shown.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
         "IsChecked", typeof(bool), typeof(FillStackPanel), new PropertyMetadata(false, IsCheckedChanged));

        [Bindable(true, BindingDirection.TwoWay)]
        [Category("Action")]
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        private static void IsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var stackPanel = d as FillStackPanel;
            if (stackPanel != null)
            {
                stackPanel.SetCurrentValue(IsCheckedProperty, e.NewValue);
                stackPanel.Init();
            }
        }
        CommandBase loadControlCommand = new CommandBase();

        public CommandBase LoadControlCommand { get => loadControlCommand; set => loadControlCommand = value; }



        public FillStackPanel()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Clears first so repeated calls do not stack items. An empty Word shows nothing, even
        /// when suggestions exist.
        /// </summary>
        private void Init()
        {
            ItemControl.Items.Clear();
            if (Word != null && Word.Length > 0)
            {
                AddCharacters(Word, WordForeground);
                if (Suggest != null && Suggest.Count > 0)
                {
                    // The arrow appears only when there is a suggestion to point to.
                    ItemControl.Items.Add(new Path()
                    {
                        Data = FindResource("Line-Arrow-Right") as Geometry,
                        Fill = FindResource("Black33") as SolidColorBrush,
                        Width = 16,
                        Stretch = Stretch.Uniform,
                        Margin = new Thickness(10, 0, 10, 0)
                    });
                    // Only the first suggestion is shown.
                    AddCharacters(Suggest[0].Suggestion, SuggestForeground);
                }
            }

        }

        /// <summary>
        /// Draws nothing unless both the text and the brush key are non-empty.
        /// </summary>
        private void AddCharacters(string text, string foregroundBrush)
        {
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(foregroundBrush))
            {
                if (MaxShowCharacters > 0 && !IsChecked)
                {
                    StringBuilder sb = new StringBuilder();
                    // Takes at most 2 × MaxShowCharacters characters, enough for the limit even if
                    // every piece is two characters. Example: MaxShowCharacters 3 and "abcdefgh"
                    // give headStr "abcdef".
                    var headStr = text.Substring(0, 2 * MaxShowCharacters > text.Length ? text.Length : 2 * MaxShowCharacters);
                    // A piece is one or two adjacent characters in the \x00-\xff range, or one
                    // character outside it. Example: "abcdef" gives "ab", "cd", "ef", and "a中b"
                    // gives "a", "中", "b".
                    Regex reg = new Regex(@"([\x00-\xff]{1,2}|[^\x00-\xff])");
                    MatchCollection pieces = reg.Matches(headStr);
                    // Caps the pieces shown at the limit. In the "abcdefgh" example, 3 pieces are
                    // shown, and the ellipsis still follows because headStr is shorter than the
                    // text.
                    int count = pieces.Count > MaxShowCharacters ? MaxShowCharacters : pieces.Count;
                    for (int i = 0; i < count; i++)
                    {

                        // FindResource throws when the brush key is missing, which stops the
                        // rebuild.
                        ItemControl.Items.Add(
                            new TextBlock()
                            {
                                Text = pieces[i].Value,
                                Foreground = FindResource(foregroundBrush) as SolidColorBrush,
                                FontSize = 14,
                            });
                    }
                    // The ellipsis follows when pieces are left out or the text was cut to headStr.
                    if (pieces.Count > MaxShowCharacters || headStr.Length < text.Length)
                    {
                        ItemControl.Items.Add(
                            new TextBlock()
                            {
                                Text = "...",
                                Foreground = FindResource(foregroundBrush) as SolidColorBrush,
                                FontSize = 14,
                            });
                    }

                }
                else
                {
                    // Without truncation, each char becomes its own TextBlock.
                    foreach (var character in text)
                    {
                        ItemControl.Items.Add(new TextBlock() { Text = character.ToString(), Foreground = FindResource(foregroundBrush) as SolidColorBrush, FontSize = 14 });
                    }

                }


            }
        }

    }
}
