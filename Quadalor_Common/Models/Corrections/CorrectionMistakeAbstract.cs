using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;
using Quadalor_Common.Models.Events;

namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// The data of one mistake as the correction service sends it and as history stores it
    /// (JSON). CorrectionMistake adds the behaviour; converters that only read data use this type.
    /// </summary>
    public abstract class CorrectionMistakeAbstract : NotifyBase
    {
        private string word;
        private string wordHtml;
        private string context;
        private string explanation;
        private string reference;
        private string description;
        private string contextInfo;
        private string extends;
        private List<CorrectionMistakeSuggestion> suggestions = new List<CorrectionMistakeSuggestion>();
        private CorrectionMistakeType type = new CorrectionMistakeType();
        private int positionStart;
        private int positionEnd;
        private bool isShow;
        private bool isPremium;
        private bool isSpeechData;
        private bool isCorrect;
        private bool isChecked;
        private bool isSelectAllMistakes;
        private int selectIndex;
        private MistakeCategoryTypes confidence;
        private MistakeCorrectTypes correctType;
        private ImportantWordImformation importantWord;
        private string ignoreText;
        private string modifyText;
        private List<ModifiedHighlightEntity> contentList = new List<ModifiedHighlightEntity>();
        private Dictionary<string, object> styleDic = new Dictionary<string, object>();

        /// <summary>
        /// The mistaken text and its marked-up form.
        /// </summary>
        public string Word { get => word; set => Set(ref word, value); }
        public string WordHtml { get => wordHtml; set => Set(ref wordHtml, value); }
        public string Context { get => context; set => Set(ref context, value); }
        public string Explanation { get => explanation; set => Set(ref explanation, value); }
        public string Reference { get => reference; set => Set(ref reference, value); }
        public string Description { get => description; set => Set(ref description, value); }
        public string ContextInfo { get => contextInfo; set => Set(ref contextInfo, value); }

        /// <summary>
        /// Extra data of the mistake kind as a JSON object text (chapter level, page number...).
        /// </summary>
        public string Extends { get => extends; set => Set(ref extends, value); }
        public List<CorrectionMistakeSuggestion> Suggestions { get => suggestions; set => Set(ref suggestions, value ?? new List<CorrectionMistakeSuggestion>()); }
        public CorrectionMistakeType Type { get => type; set => Set(ref type, value ?? new CorrectionMistakeType()); }

        /// <summary>
        /// The first suggestion's text.
        /// </summary>
        [JsonIgnore]
        public string SuggestionText => Suggestions.FirstOrDefault()?.Suggestion;

        /// <summary>
        /// All suggestions' texts, joined.
        /// </summary>
        public string GetSuggest()
        {
            return string.Join("、", Suggestions.Select(x => x.Suggestion));
        }

        /// <summary>
        /// Positions in the uploaded text as the service sends them, then document positions once
        /// the dictionary has relocated the mistake; a negative value means it was not found.
        /// </summary>
        public int PositionStart { get => positionStart; set => Set(ref positionStart, value); }
        public int PositionEnd { get => positionEnd; set => Set(ref positionEnd, value); }
        public bool IsShow { get => isShow; set => Set(ref isShow, value); }
        public bool IsPremium { get => isPremium; set => Set(ref isPremium, value); }
        public bool IsSpeechData { get => isSpeechData; set => Set(ref isSpeechData, value); }
        public string IgnoreText { get => ignoreText; set => Set(ref ignoreText, value); }
        public string ModifyText { get => modifyText; set => Set(ref modifyText, value); }

        /// <summary>
        /// Segments of the text shown for the mistake, each with how it differs from the original.
        /// </summary>
        public List<ModifiedHighlightEntity> ContentList { get => contentList; set => Set(ref contentList, value ?? new List<ModifiedHighlightEntity>()); }

        /// <summary>
        /// Host formatting saved before marking (for instance "Word.BackgroundColor"), put back
        /// when the mark is removed.
        /// </summary>
        public Dictionary<string, object> StyleDic { get => styleDic; set => Set(ref styleDic, value ?? new Dictionary<string, object>()); }

        /// <summary>
        /// "start,end" of the host range, set by the subclasses with the range.
        /// </summary>
        public virtual string Range { get; set; }
        public virtual bool IsCorrect { get => isCorrect; set => Set(ref isCorrect, value); }
        public virtual bool IsChecked { get => isChecked; set => Set(ref isChecked, value); }
        public virtual bool IsSelectAllMistakes { get => isSelectAllMistakes; set => Set(ref isSelectAllMistakes, value); }
        public virtual int SelectIndex { get => selectIndex; set => Set(ref selectIndex, value); }
        public virtual MistakeCategoryTypes Confidence { get => confidence; set => Set(ref confidence, value); }
        public virtual MistakeCorrectTypes CorrectType { get => correctType; set => Set(ref correctType, value); }
        public virtual ImportantWordImformation ImportantWord { get => importantWord; set => Set(ref importantWord, value); }

        /// <summary>
        /// Raises the modified event, called like a delegate by the subclasses:
        /// ModifiedEventPublisher(mistake, evt). In an invocation only this method is found under
        /// the name; everywhere else the name means CorrectionMistake's publisher property.
        /// </summary>
        protected void ModifiedEventPublisher(CorrectionMistake mistake, CorrectionMistakeModifiedEvents _event)
        {
            ((CorrectionMistake)this).ModifiedEventPublisher.Invoke(mistake, _event);
        }

        private void Set<T>(ref T field, T value, [CallerMemberName] string name = "")
        {
            field = value;
            NotifyPropertyChanged(name);
        }
    }

    /// <summary>
    /// The kind of a mistake: its ability id, the id of the type it belongs to, name and description.
    /// </summary>
    public class CorrectionMistakeType
    {
        public MistakeTypeAbilities id { get; set; }
        public int belongId { get; set; }
        public string name { get; set; }
        public string desc { get; set; }
    }
}
