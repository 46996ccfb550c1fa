/*
 * Plain data holder of ten strings: a leader name, province, city, county, town and village names,
 * three mechanism fields and a duty name.
 */
namespace IxtaTor.Models.CustomizeWord
{
    public class AddrCity
    {
        public string leader_name { get; set; }
        public string province_name { get; set; }
        public string city_name { get; set; }
        public string county_name { get; set; }
        public string town_name { get; set; }
        public string village_name { get; set; }
        public string mechanism_one { get; set; }
        public string mechanism_two { get; set; }
        public string mechanism_three { get; set; }
        public string duty_name { get; set; }
    }
}
