/*
 * Empty class with only a parameterless constructor that does nothing, and no state.
 */
namespace IxtaTor.Resources.Sample
{
    public class ComponentsViewModel
    {
        public ComponentsViewModel()
        {
        }
    }
}
