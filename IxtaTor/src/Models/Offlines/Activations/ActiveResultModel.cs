/*
 * Reply shape with a numeric code, a message and a data object holding one CDKEY string.
 */
namespace IxtaTor.Models.Offlines.Activations
{
    public class ActiveResultModel
    {
        public int code { get; set; }
        public string message { get; set; }
        public ActiveResultData data { get; set; }
    }

    public class ActiveResultData
    {
        public string CDKEY { get; set; }
    }
}
