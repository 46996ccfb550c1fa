/*
 * Reply shape with a numeric code, a message and a data object holding an activationStatus flag
 * plus CDKEY and machineCode strings.
 */
namespace IxtaTor.Models.Offlines.Activations
{
    public class ActiveStatusModel
    {
        public int code { get; set; }
        public string message { get; set; }
        public ActiveStatusDataModel data { get; set; }
    }

    public class ActiveStatusDataModel
    {
        public bool activationStatus { get; set; }
        public string CDKEY { get; set; }
        public string machineCode { get; set; }
    }
}
