/*
 * Runs whichever IInvocable is currently assigned when PerformInvoke is called. Until one is set,
 * the default NothingCanInvokeBehavior is what gets invoked.
 */
using Quadalor_Common.Interfaces.Menus;
using Quadalor_Common.Interfaces.Menus.Instances;

namespace TortaZa.ViewModels.Forms.Menus
{
    public class MenuBaseViewModel
    {
        private IInvocable invokeBehavior = new NothingCanInvokeBehavior();

        public IInvocable InvokeBehavior
        {
            get { return invokeBehavior; }
            set { invokeBehavior = value; }
        }

        public void PerformInvoke()
        {
            InvokeBehavior.Invoke();
        }
    }
}
