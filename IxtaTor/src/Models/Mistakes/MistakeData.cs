/*
 * Plain data shapes for a returned mistake-type payload. It holds two arrays of type entries,
 * default ability settings, a global config with its own type array, and two integer flags for
 * display status and remaining words.
 */
namespace IxtaTor.Models.Mistakes
{
    /*
     * 均衡版本返回的错误类型
     */
    public class MistakeData
    {
        public MistakeTypeModel[] list { set; get; }
        public MistakeTypeModel[] listNew { set; get; }
        public Defaulted defaulted { set; get; }
        public GlobalConfig globalConfig { set; get; }
        //是否需要显示会员专服务环绕操作
        public int importantNoteStatus { set; get; }
        //剩余字数
        public int wordleft_nums { set; get; }
    }
    public class Defaulted
    {
        public string ability { set; get; }
        public string duplicate_content_number { set; get; }
    }

    public class GlobalConfig
    {
        public MistakeTypeModel[] accuracy { set; get; }
    }
}
