using System.Collections.Generic;
using System.Linq;

namespace Quadalor_Common.Util
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Each item with its index: foreach (var (item, index) in list.WithIndex()).
        /// </summary>
        public static IEnumerable<(T item, int index)> WithIndex<T>(this IEnumerable<T> source)
        {
            return source.Select((item, index) => (item, index));
        }
    }
}
