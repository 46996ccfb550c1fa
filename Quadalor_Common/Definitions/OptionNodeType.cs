/*
 * Four node types numbered 0 to 3; the default is Radio.
 */
namespace Quadalor_Common.Definitions
{
    public enum OptionNodeType
    {
        Radio,
        Multiple,
        CustomRadio,
        Title
    }
}
