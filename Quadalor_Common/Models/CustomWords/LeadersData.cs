/*
 * Gives the preset options for leader entries: central and local organs, duties and addresses.
 * Each member starts as an empty object or array, so a response that leaves a section out still
 * reads as empty instead of null.
 */
namespace Quadalor_Common.Models.CustomWords
{
    /// <summary>
    /// 领导人的预设选项（customWord.getLeaderSelections）：机构、职务与地区
    /// </summary>
    public class LeadersData
    {
        public MechanismData mechanism { get; set; } = new MechanismData();
        public PostModel[] post { get; set; } = new PostModel[0];
        public Address address { get; set; } = new Address();
    }

    /// <summary>
    /// 中央与地方的机构
    /// </summary>
    public class MechanismData
    {
        public Center center { get; set; } = new Center();
        public City city { get; set; } = new City();
    }

    /// <summary>
    /// 一个机构；p_id 为上级机构的 detection_organ_id
    /// </summary>
    public class MechanismModel
    {
        public int detection_organ_id { get; set; }
        /// <summary>
        /// A parent's detection_organ_id lets a flat list of organs be built into a tree.
        /// </summary>
        public int p_id { get; set; }
        public int level { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// 一个职务；administrative_type 1 为中央，2 为地方
    /// </summary>
    public class PostModel
    {
        /// <summary>
        /// This is a plain int, not an enum, so it is compared by number.
        /// </summary>
        public int administrative_type { get; set; }
        public string name { get; set; }
    }
}
