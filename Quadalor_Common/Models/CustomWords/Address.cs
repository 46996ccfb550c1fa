/*
 * Data holder with five AddressData arrays, one per level property. Each AddressData entry carries
 * a name plus integer id, pid, level and type values.
 */
namespace Quadalor_Common.Models.CustomWords
{
    public class Address
    {
        public AddressData[] level_one { get; set; }
        public AddressData[] level_two { get; set; }
        public AddressData[] level_three { get; set; }
        public AddressData[] level_four { get; set; }
        public AddressData[] level_five { get; set; }
    }

    public class AddressData
    {
        public int id { get; set; }
        public string name { get; set; }
        public int pid { get; set; }
        public int level { get; set; }
        public int type { get; set; }
    }
}
