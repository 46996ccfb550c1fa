using System;
using System.Linq;

namespace Quadalor_Common.Util
{
    public static class DebugHelper
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// prefix followed by random letters and digits up to length characters; ties the parts of
        /// one correction together on the server.
        /// </summary>
        public static string GetUniqueKey(string prefix, int length)
        {
            const string chars = "abcdefghijklmnopqrstuvwxyz0123456789";
            lock (random)
            {
                return prefix + new string(Enumerable.Range(0, Math.Max(length - prefix.Length, 0)).Select(x => chars[random.Next(chars.Length)]).ToArray());
            }
        }

        /// <summary>
        /// Which part of how many, e.g. 2/3.
        /// </summary>
        public static string GetIndex(int page, int total)
        {
            return page + "/" + total;
        }
    }
}
