/*
 * Holds a leader entry as a custom word with its place, organs and duty. Because it derives from
 * CustomWordModel, AsKeyValuePairs also sends these properties. The organ arrays go out
 * comma-joined and administrative_type goes out as an integer.
 */
using Newtonsoft.Json;
using Quadalor_Common.Definitions;

namespace Quadalor_Common.Models.CustomWords
{
    /// <summary>
    /// 领导人职务：领导人姓名（word_text）及其地区、机构与职务
    /// </summary>
    public class LeaderModel : CustomWordModel
    {
        /// <summary>
        /// 所属的词库类型（字段，不随表单发送）
        /// </summary>
        [JsonIgnore]
        public CustomWordTypeModel customWordType;

        /// <summary>
        /// Both arrays are sent as one comma-separated field each.
        /// </summary>
        public string[] organ_str { get; set; }
        public string[] organ_id { get; set; }
        public GovernmentLevel administrative_type { get; set; }
        public string province_name { get; set; }
        public string city_name { get; set; }
        public string county_name { get; set; }
        public string town_name { get; set; }
        public string village_name { get; set; }
        public string organ_str_one { get; set; }
        public string organ_str_two { get; set; }
        public string organ_str_three { get; set; }
        public string duty_str { get; set; }
    }
}
