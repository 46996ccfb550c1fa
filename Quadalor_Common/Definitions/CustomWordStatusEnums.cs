namespace Quadalor_Common.Definitions
{
    /// <summary>
    /// 自定义词的状态，值即服务端的 status
    /// </summary>
    public enum CustomWordStatusEnums
    {
        启用 = 1,
        停用 = 2
    }
}
