using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxtaTor.Models.Interface
{
    /// <summary>
    /// Access to the add-in's host assemblies (one per open document), as AddinBase implements it.
    /// </summary>
    public interface IAssemblyAccess<T>
    {
        T GetActiveAssembly();

        T GetActiveDocumentAssembly();

        IList<T> GetHostAssemblyCollection();

        T GetMarkedActiveAssembly();

        T GetMarkedActiveDocumentAssembly();

        Task<T> RegistAssembly(object hoster);

        Task ReleaseAssembly(T assembly);

        void SaveCorrectMistakes(T assembly);

        void SetActiveAssembly(IList<T> collection, object doc);

        void SetAllAssemblyUnActive(IList<T> collection);
    }
}
