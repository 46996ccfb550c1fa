/*
 * Request body pairing a machineCode string with a CDKEY string.
 */
namespace IxtaTor.Models.Offlines.Activations
{
    public class ActiveRequestModel
    {
        public string machineCode { get; set; }
        public string CDKEY { get; set; }
    }
}
