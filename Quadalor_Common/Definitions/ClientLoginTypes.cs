namespace Quadalor_Common.Definitions
{
    public enum ClientLoginTypes
    {
        Mianfei,
        account,
        wechat,
        phoneNumber,
        inLan,
        All,
        Other
    }
}
