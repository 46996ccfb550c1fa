/*
 * Envelope for a mistake-type response: a status code, a message, the MistakeData payload and a
 * transaction id string.
 */
namespace IxtaTor.Models.Mistakes
{
    public class MistakeTypeRespondModel
    {
        public int code { get; set; }
        /// <summary>  
        /// 返回消息  
        /// </summary>  
        public string msg { get; set; }
        /// <summary>  
        /// 返回数据  
        /// </summary>  
        public MistakeData data { get; set; }

        public string quadalorTransactionId { get; set; }
    }
}
