/*
 * Describes the settings tree as three sections (system, user info, custom theme) whose leaves are
 * SettingItem strings that are converted when read. Every property of reference type starts with a
 * new empty object, array, list or dictionary, so code can walk a newly created tree without null
 * checks. Newtonsoft.Json skips SelectedUpdateBranch, which is worked out from Branches and
 * UpdateBranch on each read instead of being stored.
 */
using System.Collections.Generic;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.CustomWords;

namespace Quadalor_Common.Models.Configuration.Entities
{
    /// <summary>
    /// Addin.setting 的根：系统、用户信息与自定义三部分
    /// </summary>
    public class SettingRoot
    {
        /// <summary>
        /// Created up front like the other two sections, so Systemd.Version.Values on a new root
        /// reads an empty string instead of throwing.
        /// </summary>
        public SystemdSetting Systemd { get; set; } = new SystemdSetting();

        public UserInfoSetting UserInfo { get; set; } = new UserInfoSetting();

        public CustomSetting Custom { get; set; } = new CustomSetting();
    }

    public class SystemdSetting
    {
        public SettingItem Version { get; set; } = new SettingItem();
        public SettingItem ProductName { get; set; } = new SettingItem();
        public SettingItem ProductEnglish { get; set; } = new SettingItem();
        public SettingItem PackageName { get; set; } = new SettingItem();
        public SettingItem ResultTitle { get; set; } = new SettingItem();
        public SettingItem CompanyHomePage { get; set; } = new SettingItem();
        public SettingItem MediumLine { get; set; } = new SettingItem();
        public SettingItem BizLine { get; set; } = new SettingItem();
        public SettingItem DebugMode { get; set; } = new SettingItem();
        /// <summary>
        /// Nested groups follow the same pattern: each is its own class of SettingItem properties,
        /// created along with its parent.
        /// </summary>
        public FeatureSetting Feature { get; set; } = new FeatureSetting();
        public PublishmentSetting Publishment { get; set; } = new PublishmentSetting();
        public NetworkSetting Network { get; set; } = new NetworkSetting();
        public List<CustomWordTypeModel> CustomWordTypes { get; set; } = new List<CustomWordTypeModel>();
    }

    public class FeatureSetting
    {
        public SettingItem Manual { get; set; } = new SettingItem();
        public SettingItem Customize { get; set; } = new SettingItem();
        public SettingItem ExportExcel { get; set; } = new SettingItem();
        public SettingItem ImportantNoteSwitcher { get; set; } = new SettingItem();
    }

    public class PublishmentSetting
    {
        public SettingItem ForceUpdate { get; set; } = new SettingItem();
        /// <summary>
        /// Holds a branch name as text; it picks an entry of Branches by name and is not itself
        /// checked against the list.
        /// </summary>
        public SettingItem UpdateBranch { get; set; } = new SettingItem();
        /// <summary>
        /// Empty by default. SelectedUpdateBranch returns the first entry whose Alias name equals
        /// UpdateBranch.Values ignoring case, and returns a new BranchUpdateSetting (default Alias,
        /// empty PublishmentVersion) when none matches, for example with no branches or an empty
        /// UpdateBranch. That fallback is a new object on each read, so changes made to it are not
        /// kept.
        /// </summary>
        public BranchUpdateSetting[] Branches { get; set; } = new BranchUpdateSetting[0];
        /// <summary>
        /// Branches 中 UpdateBranch 所指的一项：切换行业改的是 UpdateBranch，检查更新与关于页读的是这一项
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public BranchUpdateSetting SelectedUpdateBranch => System.Array.Find(Branches, x => string.Equals(x.Alias.ToString(), UpdateBranch.Values, System.StringComparison.OrdinalIgnoreCase)) ?? new BranchUpdateSetting();
    }

    /// <summary>
    /// 一个发布分支及其版本
    /// </summary>
    public class BranchUpdateSetting
    {
        /// <summary>
        /// Matched by its enum member name, so renaming an UpgradeBranches member stops an already
        /// saved UpdateBranch text from finding this entry.
        /// </summary>
        public UpgradeBranches Alias { get; set; }
        /// <summary>
        /// Starts empty, which is also what callers see from the fallback entry when no branch
        /// matches.
        /// </summary>
        public string PublishmentVersion { get; set; } = "";
    }

    public class NetworkSetting
    {
        public SettingItem ApiEndPoint { get; set; } = new SettingItem();

        /// <summary>
        /// 接口名称 → 地址
        /// </summary>
        public Dictionary<string, string> ApiMaps { get; set; } = new Dictionary<string, string>();
    }

    public class UserInfoSetting
    {
        public SettingItem LoginType { get; set; } = new SettingItem();
        public SettingItem AutoLogin { get; set; } = new SettingItem();
        public SettingItem Remember { get; set; } = new SettingItem();
        public SettingItem Token { get; set; } = new SettingItem();
        public SettingItem Username { get; set; } = new SettingItem();
        public SettingItem UserId { get; set; } = new SettingItem();
        public SettingItem Version { get; set; } = new SettingItem();
        public SettingItem MaxWordLimit { get; set; } = new SettingItem();
        public SettingItem Email { get; set; } = new SettingItem();
        public SettingItem Password { get; set; } = new SettingItem();
    }

    public class CustomSetting
    {
        public ThemeSetting Theme { get; set; } = new ThemeSetting();
    }

    /// <summary>
    /// 各错误等级的标记颜色
    /// </summary>
    public class ThemeSetting
    {
        /// <summary>
        /// One ColorSettingItem per mistake level; each starts enabled with no chosen color.
        /// </summary>
        public ColorSettingItem HighMistakeLevelColor { get; set; } = new ColorSettingItem();
        public ColorSettingItem NormalMistakeLevelColor { get; set; } = new ColorSettingItem();
        public ColorSettingItem LowMistakeLevelColor { get; set; } = new ColorSettingItem();
        public ColorSettingItem CustomMistakeLevelColor { get; set; } = new ColorSettingItem();
        public ColorSettingItem RiskMistakeLevelColor { get; set; } = new ColorSettingItem();
        public ColorSettingItem CorrectedistakeLevelColor { get; set; } = new ColorSettingItem();
    }
}
