/*
 * Turns the current local time into compact timestamp text, and a DateTime into Unix seconds.
 */
using System;
using Quadalor_Common.Definitions;

namespace Quadalor_Common.Util
{
    public static class Datetime
    {
        /// <summary>
        /// Now as text: DateOnly 20261214, FullDateTime 20261214153005.
        /// </summary>
        public static string Format(Pattern pattern = Pattern.FullDateTime)
        {
            // Any pattern other than DateOnly gets the full form with the time.
            return DateTime.Now.ToString(pattern == Pattern.DateOnly ? "yyyyMMdd" : "yyyyMMddHHmmss");
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC.
        /// </summary>
        public static long DateTime2Unix(this DateTime time)
        {
            // A Local or Unspecified time is taken as local and shifted by the machine's offset;
            // only a Utc time is used as is.
            return new DateTimeOffset(time).ToUnixTimeSeconds();
        }
    }
}
