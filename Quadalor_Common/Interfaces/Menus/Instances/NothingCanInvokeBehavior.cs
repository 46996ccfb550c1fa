/*
 * An IInvocable whose Invoke returns at once without doing anything.
 */
namespace Quadalor_Common.Interfaces.Menus.Instances
{
    /// <summary>
    /// 不做任何事的菜单动作
    /// </summary>
    public class NothingCanInvokeBehavior : IInvocable
    {
        public void Invoke()
        {
        }
    }
}
