namespace Quadalor_Common.Definitions
{
    public enum ClientLoginTypes
    {
        Mianfei,
        account,
        wechat,
        phoneNumber,
        inLan,
        // InternalUserLoginViewModel saves the internal login as All, UserLoginViewModel as inLan.
        All = inLan,
        Other
    }
}
