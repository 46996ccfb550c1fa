// Stand-in for the Npoi.Mapper extension the task panel calls (the package is not served here):
// ForEach over any sequence.
using System;
using System.Collections.Generic;

namespace Npoi.Mapper
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> sequence, Action<T> action)
        {
            foreach (T item in sequence)
            {
                action(item);
            }
        }
    }
}
