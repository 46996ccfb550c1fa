/*
 * One-member contract whose implementers run their action through a parameterless, void Invoke
 * call.
 */
namespace Quadalor_Common.Interfaces.Menus
{
    /// <summary>
    /// 菜单按钮对应的动作
    /// </summary>
    public interface IInvocable
    {
        void Invoke();
    }
}
