using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Quadalor_Common.Definitions;
using Quadalor_Common.Interfaces.Corrections;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;
using Quadalor_Common.Models.Events;

namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// A mistake found in a document. The host subclasses (Word, PowerPoint...) bind it to a host
    /// range and mark it; a group mistake holds its occurrences in MistakeList.
    /// </summary>
    public class CorrectionMistake : CorrectionMistakeAbstract
    {
        private ObservableCollection<CorrectionMistake> mistakeList = new ObservableCollection<CorrectionMistake>();

        [JsonIgnore]
        public CorrectionMistakeModifiedEventPublisher ModifiedEventPublisher { get; } = new CorrectionMistakeModifiedEventPublisher();

        /// <summary>
        /// The occurrences grouped under this mistake.
        /// </summary>
        [JsonIgnore]
        public virtual ObservableCollection<CorrectionMistake> MistakeList
        {
            get => mistakeList;
            set
            {
                mistakeList = value;
                NotifyPropertyChanged();
            }
        }

        #region Host range
        public virtual void InitRange(AddinHost host)
        {
        }

        public virtual object[] GetRanges(Type[] types)
        {
            return new object[0];
        }

        public virtual object GetFirstRange()
        {
            return GetRanges(null).FirstOrDefault();
        }

        public virtual object GetLastRange()
        {
            return GetRanges(null).LastOrDefault();
        }

        public virtual void SetRanges(Type[] types, object[] ranges)
        {
        }

        /// <summary>
        /// This mistake when its positions cover start..end, else null.
        /// </summary>
        public virtual CorrectionMistake InRange(int start, int end)
        {
            return PositionStart <= start && end <= PositionEnd ? this : null;
        }
        #endregion

        #region Marking
        public virtual void MarkMistake(bool isFix, AddinHost host = AddinHost.Word)
        {
        }

        public virtual void UnmarkMistake(AddinHost host = AddinHost.Word)
        {
        }

        /// <summary>
        /// Marks the mistake when it passes the panel's filters, unmarks it otherwise. A filter
        /// is off when empty: belongIds (type ids as text), isCorrect (null: any state) and the
        /// confidence (only a concrete level High..Risk filters).
        /// </summary>
        public virtual void DispatchMarkMistake(MistakeCategoryTypes confidence, string[] belongIds, bool? isCorrect, AddinHost host = AddinHost.Word)
        {
            bool typeShown = belongIds == null || belongIds.Length == 0
                || belongIds.Contains(Type.belongId.ToString()) || belongIds.Contains(Convert.ToInt32(Type.id).ToString());
            bool levelShown = !IsConfidenceLevel(confidence) || confidence == Confidence;
            if (typeShown && levelShown && (isCorrect == null || isCorrect == IsCorrect))
            {
                MarkMistake(IsCorrect, host);
            }
            else
            {
                UnmarkMistake(host);
            }
        }

        private static bool IsConfidenceLevel(MistakeCategoryTypes level)
        {
            return level == MistakeCategoryTypes.High || level == MistakeCategoryTypes.Normal || level == MistakeCategoryTypes.Low
                || level == MistakeCategoryTypes.Custom || level == MistakeCategoryTypes.Risk;
        }

        /// <summary>
        /// IsShow from a bool condition, or shown while one occurrence is.
        /// </summary>
        public virtual void SetIsShow(params object[] conditions)
        {
            if (conditions?.Length > 0 && conditions[0] is bool show)
            {
                IsShow = show;
            }
            else if (MistakeList?.Count > 0)
            {
                IsShow = MistakeList.Any(x => x.IsShow);
            }
        }

        /// <summary>
        /// IsCorrect from a bool condition, or corrected once every occurrence is.
        /// </summary>
        public virtual void SetIsCorrect(params object[] conditions)
        {
            if (conditions?.Length > 0 && conditions[0] is bool correct)
            {
                IsCorrect = correct;
            }
            else if (MistakeList?.Count > 0)
            {
                IsCorrect = MistakeList.All(x => x.IsCorrect);
            }
        }

        public virtual void SetIgnoreText()
        {
        }

        /// <summary>
        /// The modify button accepts the suggestion, or deletes the text when there is none.
        /// </summary>
        public void SetModifyText()
        {
            ModifyText = Suggestions.Any(x => !string.IsNullOrEmpty(x.Suggestion)) ? "接受" : "删除";
        }
        #endregion

        #region Navigation among the occurrences
        public virtual void PrevMistake(SelectMistakeSource source = SelectMistakeSource.None)
        {
            if (MistakeList?.Count > 0)
            {
                SelectIndex = Math.Max(0, Math.Min(SelectIndex, MistakeList.Count) - 1);
                MistakeList[SelectIndex].SelectMistake(null, source);
            }
        }

        public virtual void NextMistake(SelectMistakeSource source = SelectMistakeSource.None)
        {
            if (MistakeList?.Count > 0)
            {
                SelectIndex = Math.Min(MistakeList.Count - 1, Math.Max(SelectIndex, -1) + 1);
                MistakeList[SelectIndex].SelectMistake(null, source);
            }
        }

        /// <summary>
        /// Moves SelectIndex to the given occurrence; true when it is one of this group's.
        /// </summary>
        public virtual bool SelectMistake(CorrectionMistake mistake = null, SelectMistakeSource source = SelectMistakeSource.None)
        {
            int index = mistake == null || MistakeList == null ? -1 : MistakeList.IndexOf(mistake);
            if (index >= 0)
            {
                SelectIndex = index;
            }
            return index >= 0;
        }
        #endregion

        #region Actions
        public virtual void FixMistakes()
        {
        }

        public virtual void IgnoreMistakes()
        {
        }

        public virtual void AddRightWord()
        {
        }

        public virtual void AddMistake(CorrectionMistake mistake, bool isSub = true)
        {
            if (mistake != null && !MistakeList.Contains(mistake))
            {
                MistakeList.Add(mistake);
            }
        }

        public virtual void AddMistakeRange(List<CorrectionMistake> mistakes, bool isSub = true)
        {
            mistakes?.ForEach(x => AddMistake(x, isSub));
        }

        public virtual void RemoveMistake(CorrectionMistake mistake, bool isSub = true)
        {
            MistakeList.Remove(mistake);
        }

        public virtual void RemoveMistakeRange(List<CorrectionMistake> mistakes, bool isSub = true)
        {
            mistakes?.ForEach(x => RemoveMistake(x, isSub));
        }
        #endregion

        /// <summary>
        /// Fills ContentList with the difference from origin to modified, by characters: the
        /// common text gets the given category, inserted text Add and removed text Del. For
        /// example "他门" to "他们" gives 他 (category), 门 (Del), 们 (Add).
        /// </summary>
        public void DiffContent(string origin, string modified, CorrectionMistakeModifiedCategories category)
        {
            origin ??= string.Empty;
            modified ??= string.Empty;
            // lcs[i, j] = length of the longest common subsequence of origin[i..] and modified[j..]
            int[,] lcs = new int[origin.Length + 1, modified.Length + 1];
            for (int i = origin.Length - 1; i >= 0; i--)
            {
                for (int j = modified.Length - 1; j >= 0; j--)
                {
                    lcs[i, j] = origin[i] == modified[j] ? lcs[i + 1, j + 1] + 1 : Math.Max(lcs[i + 1, j], lcs[i, j + 1]);
                }
            }
            List<ModifiedHighlightEntity> list = new List<ModifiedHighlightEntity>();
            void Append(CorrectionMistakeModifiedCategories c, char ch)
            {
                if (list.Count > 0 && list[list.Count - 1].Category == c)
                {
                    list[list.Count - 1].Content += ch;
                }
                else
                {
                    list.Add(new ModifiedHighlightEntity { Category = c, Content = ch.ToString() });
                }
            }
            int x = 0, y = 0;
            while (x < origin.Length || y < modified.Length)
            {
                if (x < origin.Length && y < modified.Length && origin[x] == modified[y])
                {
                    Append(category, origin[x++]);
                    y++;
                }
                else if (y >= modified.Length || (x < origin.Length && lcs[x + 1, y] >= lcs[x, y + 1]))
                {
                    Append(CorrectionMistakeModifiedCategories.Del, origin[x++]);
                }
                else
                {
                    Append(CorrectionMistakeModifiedCategories.Add, modified[y++]);
                }
            }
            ContentList = list;
        }

        /// <summary>
        /// A copy of this mistake's data as another mistake class, through JSON. Base-class data
        /// is written and read first, so the subclass setters see it; a member a subclass cannot
        /// take is left at its default. The copy has its own publisher and no occurrences.
        /// </summary>
        public T Clone<T>() where T : CorrectionMistake, new()
        {
            string json = JsonConvert.SerializeObject(this, cloneSettings);
            T clone = new T();
            JsonConvert.PopulateObject(json, clone, cloneSettings);
            return clone;
        }

        private static readonly JsonSerializerSettings cloneSettings = new JsonSerializerSettings
        {
            ContractResolver = new BaseFirstContractResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Error = (sender, args) => args.ErrorContext.Handled = true,
        };

        private class BaseFirstContractResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return base.CreateProperties(type, memberSerialization).OrderBy(p => Depth(p.DeclaringType)).ToList();
            }

            private static int Depth(Type type)
            {
                int depth = 0;
                for (; type?.BaseType != null; type = type.BaseType)
                {
                    depth++;
                }
                return depth;
            }
        }
    }
}
