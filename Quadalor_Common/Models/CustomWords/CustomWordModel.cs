/*
 * Holds one custom word as the service sends it and turns it into form fields. IsSelected and
 * word_status raise change notifications for bound views. AsKeyValuePairs reads the properties by
 * reflection and flattens them into strings.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Quadalor_Common.Common;
using Quadalor_Common.Definitions;
using Quadalor_Common.Util;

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

        private CustomWordStatusEnums wordStatus;
        /// <summary>
        /// The setter notifies, so a bound status switch refreshes when the status is changed.
        /// </summary>
        public CustomWordStatusEnums word_status { get => wordStatus; set { wordStatus = value; NotifyPropertyChanged(); } }

        /// <summary>
        /// 服务端的状态值：1 启用，2 停用
        /// </summary>
        public int GetServerWordStatus()
        {
            // The number sent is the enum's underlying value, so the numbering of
            // CustomWordStatusEnums must follow the server's values.
            return (int)word_status;
        }

        /// <summary>
        /// 表单字段：flags 对本类与各子类各取一次（DeclaredOnly 时子类的字段与本类的字段都在内）；
        /// 枚举按整数、数组以逗号连接
        /// </summary>
        public List<KeyValuePair<string, string>> AsKeyValuePairs(BindingFlags flags)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            // The walk runs from the runtime type up to CustomWordModel and stops there. For
            // LeaderModel it visits LeaderModel, then CustomWordModel, and never NotifyBase. With
            // DeclaredOnly, each level gives only its own properties. Fields such as
            // customWordType are not properties, so they are never read.
            for (var type = GetType(); typeof(CustomWordModel).IsAssignableFrom(type); type = type.BaseType)
            {
                foreach (var property in type.GetProperties(flags))
                {
                    var value = property.GetValue(this);
                    // An enum becomes its integer string, and a string[] is joined with commas, so
                    // {"3","7"} gives "3,7". A null value is sent as "".
                    var text = value is Enum e ? e.EnumToIntString() : value is string[] a ? string.Join(",", a) : value?.ToString();
                    pairs.Add(new KeyValuePair<string, string>(property.Name, text ?? ""));
                }
            }
            return pairs;
        }
    }
}
