/*
 * Lists the user kinds that Account.Version can hold, with both English and Chinese member names.
 */
namespace Quadalor_Common.Definitions
{
    public enum UserTypeEnum
    {
        Normal,
        NORMAL_USER,
        Trial,
        Official,
        SwitchIndustry,
        NewUser,
        STUDENT,
        PROFESSIONAL,
        试用用户,
        注册用户,
        用户,
        文书服务试用,
        文书服务标准
    }
}
