using Quadalor_Common.Common;
using Quadalor_Common.Definitions;

namespace Quadalor_Common.Models.CustomWords
{
    /// <summary>
    /// 一个自定义词
    /// </summary>
    public class CustomWordModel : NotifyBase
    {
        private bool isSelected;
        public bool IsSelected { get => isSelected; set { isSelected = value; NotifyPropertyChanged(); } }

        public int detection_lexicon_id { get; set; }
        public string word_text { get; set; }
        public string word_reason { get; set; }
        public CustomizeWordTypes word_type { get; set; }
    }
}
