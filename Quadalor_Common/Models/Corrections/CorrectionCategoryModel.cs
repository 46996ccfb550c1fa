/*
 * A bindable entry for a mistake level or category with its count and its enabled and checked
 * state; each property setter raises a change notification through NotifyBase. The four-argument
 * constructor sets the fields directly, taking the name from GetCategoryName, so no notifications
 * fire during construction and Index stays zero.
 */
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;

namespace Quadalor_Common.Models.Corrections
{
    /// <summary>
    /// One entry of a panel's mistake levels or of a result's categories, with its count.
    /// </summary>
    public class CorrectionCategoryModel : NotifyBase
    {
        private MistakeCategoryTypes categoryID;
        private string categoryName;
        private int itemCount;
        private int index;
        private bool isEnabled;
        private bool isChecked;

        public MistakeCategoryTypes CategoryID { get => categoryID; set { categoryID = value; NotifyPropertyChanged(); } }
        public string CategoryName { get => categoryName; set { categoryName = value; NotifyPropertyChanged(); } }
        public int ItemCount { get => itemCount; set { itemCount = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// SelfId of the correction type the entry stands for, when it stands for one.
        /// </summary>
        public int Index { get => index; set { index = value; NotifyPropertyChanged(); } }
        public bool IsEnabled { get => isEnabled; set { isEnabled = value; NotifyPropertyChanged(); } }
        public bool IsChecked { get => isChecked; set { isChecked = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// Leaves every field at its default: a null name, zero count and index, not enabled and
        /// not checked.
        /// </summary>
        public CorrectionCategoryModel()
        {
        }

        public CorrectionCategoryModel(MistakeCategoryTypes categoryID, int itemCount, bool isEnabled, bool isChecked)
        {
            this.categoryID = categoryID;
            // The name is fixed here, and setting CategoryID later does not refresh CategoryName.
            categoryName = GetCategoryName(categoryID);
            this.itemCount = itemCount;
            this.isEnabled = isEnabled;
            this.isChecked = isChecked;
        }

        /// <summary>
        /// The shown name of a level; other values give their name.
        /// </summary>
        public static string GetCategoryName(MistakeCategoryTypes category)
        {
            // Several members share one text: the three all-levels members give 全部, and ProveadIt
            // and CORRECT give 已处理. For example, Ignore gives 已忽略, while a member not listed gives
            // its own name through ToString.
            switch (category)
            {
                case MistakeCategoryTypes.High: return "严重错误";
                case MistakeCategoryTypes.Normal: return "一般错误";
                case MistakeCategoryTypes.Low: return "疑似错误";
                case MistakeCategoryTypes.Custom: return "自定义词";
                case MistakeCategoryTypes.Risk: return "内容风险";
                case MistakeCategoryTypes.Ignore: return "已忽略";
                case MistakeCategoryTypes.AllMistakes:
                case MistakeCategoryTypes.ALL:
                case MistakeCategoryTypes.ALL_LEVELS: return "全部";
                case MistakeCategoryTypes.ProveadIt:
                case MistakeCategoryTypes.CORRECT: return "已处理";
                default: return category.ToString();
            }
        }
    }
}
