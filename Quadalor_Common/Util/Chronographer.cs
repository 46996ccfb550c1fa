using System;
using System.Collections.Generic;
using System.Linq;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// A stopwatch with laps: Count() ends the current part; the parts and the whole are read back
    /// for the result pages.
    /// </summary>
    public class Chronographer
    {
        private readonly DateTime start;

        private readonly List<DateTime> marks = new List<DateTime>();

        public Chronographer() : this(DateTime.Now)
        {
        }

        /// <summary>
        /// DateTime.MinValue means no start given: timing starts now.
        /// </summary>
        public Chronographer(DateTime start)
        {
            this.start = start == DateTime.MinValue ? DateTime.Now : start;
        }

        public void Count()
        {
            lock (marks)
            {
                marks.Add(DateTime.Now);
            }
        }

        /// <summary>
        /// From the start to the last Count(), or to now before the first one.
        /// </summary>
        public TimeSpan GetAll()
        {
            lock (marks)
            {
                return (marks.Any() ? marks.Last() : DateTime.Now) - start;
            }
        }

        /// <summary>
        /// The index-th part; zero when it has not been counted.
        /// </summary>
        public TimeSpan GetPart(int index)
        {
            lock (marks)
            {
                if (index < 0 || index >= marks.Count)
                {
                    return TimeSpan.Zero;
                }
                return marks[index] - (index == 0 ? start : marks[index - 1]);
            }
        }

        /// <summary>
        /// For example 1分5秒; with milliseconds 1分5秒30毫秒.
        /// </summary>
        public static string GetTimeSpendString(TimeSpan span, bool withMilliseconds)
        {
            string text = "";
            if (span.Hours + span.Days * 24 > 0)
            {
                text += (span.Hours + span.Days * 24) + "小时";
            }
            if (span.Minutes > 0)
            {
                text += span.Minutes + "分";
            }
            text += span.Seconds + "秒";
            if (withMilliseconds)
            {
                text += span.Milliseconds + "毫秒";
            }
            return text;
        }
    }
}
