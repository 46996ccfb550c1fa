using Quadalor_Common.Definitions;

namespace Quadalor_Common.Models
{
    /// <summary>
    /// 一个文档要素；id 为其文档类型
    /// </summary>
    public class CommProDto
    {
        public DocType id { get; set; }
    }
}
