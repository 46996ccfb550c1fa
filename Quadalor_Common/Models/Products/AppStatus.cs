namespace Quadalor_Common.Models.Products
{
    /// <summary>
    /// 运行状态：ApiFrom 是每个接口请求上报的客户端来源（ClientSources 的整数值）
    /// </summary>
    public static class AppStatus
    {
        public static string ApiFrom { get; set; } = "";
    }
}
