using System;
using Quadalor_Common.Definitions;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// The current time as text without separators, so that it fits in a file name.
    /// </summary>
    public static class Datetime
    {
        public static string Format(Pattern pattern = Pattern.FullDateTime)
        {
            return DateTime.Now.ToString(pattern == Pattern.DateOnly ? "yyyyMMdd" : "yyyyMMddHHmmss");
        }
    }
}
