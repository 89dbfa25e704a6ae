/*
 * Clock and time helpers built on a fixed ReferenceTime: dates are stored as whole milliseconds
 * since it, and Now is the local clock shifted by the settable DeltaTime. Other methods turn spans
 * into short texts such as "1h 30s ".
 */
using Assets.LorriTra.Core.Scripts.Utils;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.LorriTra.Core.Scripts.Utils.Time
{
    public struct DorrobexDate
    {
        public static DateTime ReferenceTime { get; } = new DateTime(2005, 1, 1, 0, 0, 0);
        /// <summary>
        /// Every value based on Now, including NowLong and NbDaysSinceLong, shifts with DeltaTime,
        /// which any code can assign.
        /// </summary>
        public static DateTime Now => DateTime.Now.Add(DeltaTime);

        public static long NowLong => (Now - ReferenceTime).Ticks / TimeSpan.TicksPerMillisecond;
        public static TimeSpan DeltaTime = new TimeSpan(0);

        public static long SerializeDate(DateTime dateToSerialize)
        {
            // Integer division drops sub-millisecond parts, so a round trip through LongToDate
            // loses up to one millisecond.
            return (dateToSerialize - ReferenceTime).Ticks / TimeSpan.TicksPerMillisecond;
        }

        public static DateTime LongToDate(long longToDate)
        {
            return ReferenceTime.AddMilliseconds(longToDate);
        }

        public static string LongToStringTime(long longToDate, int numberOfDetails = 2, int numberOfUnitIgnored = 0)
        {
            // Turns a millisecond count into a TimeSpan by adding it to DateTime's zero value and
            // subtracting that value again.
            return GetStringTimeSpan(new DateTime().AddMilliseconds(longToDate) - new DateTime(), numberOfDetails, numberOfUnitIgnored);
        }

        public static double GetElapsedTime(DateTime from, DateTime to)
        {
            return (to - from).TotalSeconds;
        }

        public static long GetElapsedTime(long from, long to)
        {
            // A plain difference, in milliseconds when both values come from SerializeDate or
            // NowLong.
            return to - from;
        }

        public static int NbDaysSinceLong(long start)
        {
            // Counts whole elapsed days, truncated: 1.5 days gives 1.
            return (int)((NowLong - start) / 1000 / 3600 / 24);
        }

        public static int ToMin(long duration)
        {
            // 150000 ms gives 2 minutes, with the remainder truncated.
            return (int)duration / 1000 / 60;
        }

        public static string GetStringDateBetween(DateTime from, DateTime to, int numberOfDetails = 2)
        {
            return GetStringTimeSpan(to.Subtract(from), numberOfDetails);
        }

        public static string GetStringDateBetween(long from, long to, int numberOfDetails = 2)
        {
            return GetStringTimeSpan(LongToDate(to).Subtract(LongToDate(from)), numberOfDetails);
        }

        public static string GetStringTimeSpan(long time, int numberOfDetails = 2, int numberOfUnitsIgnored = 0)
        {
            // new TimeSpan(long) reads the value as ticks of 100 nanoseconds, not as milliseconds.
            return GetStringTimeSpan(new TimeSpan(time), numberOfDetails, numberOfUnitsIgnored);
        }

        public static string GetStringTimeSpan(TimeSpan timeSpan, int numberOfDetails = 2, int numberOfUnitsIgnored = 0)
        {
            // Units run from largest to smallest and use the span's components (Hours is 0 to 23,
            // and so on), not its totals; only the day label is localized.
            var unitList = new Tuple<int, string>[] {
                new Tuple<int, string>(timeSpan.Days, "DateUnits_Days".Translate()),
                new Tuple<int, string>(timeSpan.Hours, "h"),
                new Tuple<int, string>(timeSpan.Minutes, "m"),
                new Tuple<int, string>(timeSpan.Seconds, "s"),
                new Tuple<int, string>(timeSpan.Milliseconds, "ms")
            };

            int detailCount = 0;
            string str = "";
            int ignored = 0;
            foreach (var unit in unitList)
            {
                ignored++;
                if (unit.Item1 > 0)
                {
                    // numberOfUnitsIgnored cuts the smallest units: with 2, reaching seconds or
                    // milliseconds ends the loop. This test only runs on a nonzero unit.
                    if (ignored > unitList.Length - numberOfUnitsIgnored) break;
                    str += unit.Item1 + unit.Item2 + " ";
                    detailCount++;

                    // Zero units are skipped without being counted, so the parts shown need not be
                    // adjacent: 1 h 0 m 30 s 200 ms with 2 details gives "1h 30s ", and with 2
                    // units ignored gives "1h ".
                    if (detailCount >= numberOfDetails)
                    {
                        break;
                    }
                }
            }
            return str;
        }

        public static string GetStringSecondsFromLong(long time)
        {
            // Rounds up to whole seconds: 1001 ms gives "2s".
            return Mathf.CeilToInt(time / 1000f) + "s";
        }

        public static double ToOADateDay(DateTime date)
        {
            // OLE Automation date of the day's midnight, a whole number of days.
            return date.Date.ToOADate();
        }
    }
}
