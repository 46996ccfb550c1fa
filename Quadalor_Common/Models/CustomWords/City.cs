/*
 * Data holder of three MechanismModel arrays named level_one through level_three.
 */
namespace Quadalor_Common.Models.CustomWords
{
    public class City
    {
        public MechanismModel[] level_one { get; set; }
        public MechanismModel[] level_two { get; set; }
        public MechanismModel[] level_three { get; set; }
    }
}
