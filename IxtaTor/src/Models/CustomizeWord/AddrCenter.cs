/*
 * Plain data holder of five strings: a leader name, three mechanism fields and a duty name.
 */
namespace IxtaTor.Models.CustomizeWord
{
    public class AddrCenter
    {
        public string leader_name { get; set; }
        public string mechanism_one { get; set; }
        public string mechanism_two { get; set; }
        public string mechanism_three { get; set; }
        public string duty_name { get; set; }
    }
}
