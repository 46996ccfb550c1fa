/*
 * A node in a tree of mistake categories that a UI can bind to. IsChecked, IsDefault and
 * disabled_status raise change notifications through NotifyBase, and child nodes live in list.
 * ClearMistakes recurses through every descendant. SetIsChecked, AddPropertyChanged and
 * RemovePropertyChanged reach only the node and its direct children in list, not grandchildren.
 * None of these methods touch subclass. Clone copies identity and check state but gives the copy
 * an empty child list.
 */
using Serilog;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Quadalor_Common.Common;
using Quadalor_Common.Models.Corrections;

namespace IxtaTor.Models.Mistakes
{
    public class MistakeTypeModel : NotifyBase
    {
        public int p_main_id { get; set; } = 0;
        public int[] ability_ids { get; set; } = new int[] { };

        /// <summary>
        /// A nullable bool, so null is a third state besides true and false. The setter raises
        /// IsChecked only when the value actually differs.
        /// </summary>
        private bool? isChecked;
        private bool isDefault = false;

        public List<CorrectionMistake> Mistakes = new List<CorrectionMistake>();

        private int disabledStatus = 0;     //0不屏蔽，1屏蔽

        public MistakeTypeModel()
        {
            // The backing field starts as null, so this assignment counts as a change and raises a
            // notification. Every new instance starts checked.
            this.IsChecked = true;
        }

        public override string ToString()
        {
            return main_cate ;
        }

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value != isChecked)
                {
                    isChecked = value;
                    NotifyPropertyChanged("IsChecked");
                }
            }
        }


        /// <summary>
        /// Unlike IsChecked, this raises IsDefault on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
                NotifyPropertyChanged("IsDefault");
            }
        }


        public string Title { set; get; }

        public int main_id { set; get; }
        public string duplicate_content_number { set; get; }
        public string main_cate { set; get; }
        public List<MistakeTypeModel> list { set; get; }

        public List<MistakeTypeModel> subclass { set; get; }

        public int undefault { get; set; }          //已经默认为不检查,0默认检查，1不检查


        public int MistakesCount { get; set; }      //错误的个数

        public int disabled_status
        {
            get { return disabledStatus; }
            set
            {
                if (value != disabledStatus)
                {
                    disabledStatus = value;
                    NotifyPropertyChanged("disabled_status");
                }
            }
        }

        private bool isEnabled = true;              //是否是开会员用户（均衡还是权威）

        /// <summary>
        /// Plain property with no change notification, so bound views do not refresh when it is
        /// set.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
            }
        }

        //递归清除错误
        public void ClearMistakes()
        {
            Mistakes.Clear();
            // Reset together with Mistakes so the count never outlives the cleared entries.
            MistakesCount = 0;
            if (this.list != null && this.list.Count > 0)
            {
                foreach (var item in this.list)
                {
                    item.ClearMistakes();
                }
            }
        }

        /// <summary>
        /// 递归修改选中状态(主要用于重置到默认设置)
        /// </summary>
        /// <param name="isChecked"></param>
        public void SetIsChecked(bool isChecked )
        {
            this.IsChecked = isChecked;
            // Only direct children are updated, and they get no further recursion. Grandchildren
            // keep their previous state.
            if (this.list != null && this.list.Count > 0)
            {
                foreach (var item in this.list)
                {
                    item.IsChecked = isChecked;
                }
            }
        }


        //移除属性改变
        public void RemovePropertyChanged(PropertyChangedEventHandler handler)
        {
            // Removing with -= is a no-op for a handler that was never attached, so calling this
            // twice is harmless.
            PropertyChanged -= handler;
            if (this.list != null && this.list.Count > 0)
            {
                foreach (var item in this.list)
                {
                    item.PropertyChanged -= handler;
                }
            }
        }

        //添加属性改变
        public void AddPropertyChanged(PropertyChangedEventHandler handler)
        {
            // Each call adds the handler again, so calling this twice makes the handler fire twice
            // per change.
            this.PropertyChanged += handler;
            if (this.list != null && this.list.Count > 0)
            {
                foreach (var item in this.list)
                {
                    item.PropertyChanged += handler;
                }
            }
        }

        //复制类型（不含子类型）
        public MistakeTypeModel Clone()
        {
            var clone = new MistakeTypeModel();
            clone.main_cate = main_cate;
            // Writes the backing field directly, skipping the setter. No notification fires, and a
            // null source state stays null instead of the constructor's true.
            clone.isChecked = isChecked;
            clone.main_id = main_id;
            // Copying into a new array means the clone and the source never share ability_ids. A
            // null source becomes an empty array.
            var abilityIds = new List<int>();
            if (ability_ids != null)
            {
                abilityIds.AddRange(ability_ids);
            }
            clone.ability_ids = abilityIds.ToArray();
            // Children, Mistakes, Title, IsDefault, disabled_status and the other fields are not
            // carried over.
            clone.list = new List<MistakeTypeModel>();
            return clone;
        }
    }
}
