/*
 * Sample WPF user control that serves as its own DataContext and exposes an observable Mistakes
 * collection of CorrectionMistake items for its XAML to bind. When a TextBlock wired to
 * SpeechContentTB_Initialized initializes, the handler builds its text from the bound mistake's
 * ContentList and paints NameTitile segments red and heavy.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Corrections;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;

namespace IxtaTor.Resources.Sample
{
    /// <summary>
    /// Components.xaml 的交互逻辑
    /// </summary>
    public partial class Components : UserControl
    {
        private ObservableCollection<CorrectionMistake> mistakes = new ObservableCollection<CorrectionMistake>();

        /// <summary>
        /// The setter swaps the collection without raising a change notification, so bindings only
        /// see additions and removals made inside the current collection.
        /// </summary>
        public ObservableCollection<CorrectionMistake> Mistakes { get => mistakes; set => mistakes = value; }

        public Components()
        {
            InitializeComponent();

            DataContext = this;
        }

        /// <summary>
        /// Reads the mistake from the TextBlock's own DataContext at initialization. Nothing is
        /// added when that context is not a CorrectionMistake or when IsSpeechData is false.
        /// </summary>
        private void SpeechContentTB_Initialized(object sender, EventArgs e)
        {
            TextBlock sourceTextblock = sender as TextBlock;
            CorrectionMistake mistake = sourceTextblock.DataContext as CorrectionMistake;

            if (mistake is not null && mistake.IsSpeechData)
            {
                // Each ContentList entry becomes one Run, in list order. Inlines.Add appends, so
                // any inlines already present stay in front of these runs.
                foreach (ModifiedHighlightEntity item in mistake.ContentList)
                {
                    if (item.Category == CorrectionMistakeModifiedCategories.NameTitile)
                    {
                        sourceTextblock.Inlines.Add(new Run()
                        {
                            Text = item.Content,
                            Foreground = Brushes.Red,
                            FontWeight = FontWeights.Black
                        });
                    }
                    else
                    {
                        sourceTextblock.Inlines.Add(new Run() { Text = item.Content });
                    }
                }
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void sw_Checked(object sender, RoutedEventArgs e)
        {

        }
    }
}
