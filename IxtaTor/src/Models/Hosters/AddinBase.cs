/*
 * Generic class implementing IAssemblyAccess<T> for any reference type T. Its members return
 * single items, a list or tasks. Every member body here throws NotImplementedException. The
 * Task-returning ones are not async, so they throw on the call itself rather than returning a
 * faulted task.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IxtaTor.Models.Interface;

namespace IxtaTor.Models.Hosters
{
    public class AddinBase<T> : IAssemblyAccess<T> where T : class
    {
        public T GetActiveAssembly()
        {
            throw new NotImplementedException();
        }

        public T GetActiveDocumentAssembly()
        {
            throw new NotImplementedException();
        }

        public IList<T> GetHostAssemblyCollection()
        {
            throw new NotImplementedException();
        }

        public T GetMarkedActiveAssembly()
        {
            throw new NotImplementedException();
        }

        public T GetMarkedActiveDocumentAssembly()
        {
            throw new NotImplementedException();
        }

        public Task<T> RegistAssembly(object hoster)
        {
            throw new NotImplementedException();
        }

        public Task ReleaseAssembly(T assembly)
        {
            throw new NotImplementedException();
        }

        public void SaveCorrectMistakes(T assembly)
        {
            throw new NotImplementedException();
        }

        public void SetActiveAssembly(IList<T> collection, object doc)
        {
            throw new NotImplementedException();
        }

        public void SetAllAssemblyUnActive(IList<T> collection)
        {
            throw new NotImplementedException();
        }
    }
}
