/*
 * Times named sections by charging the interval between consecutive Mark calls to the section
 * marked earlier, keeping per-section hit counts and total durations in a static dictionary. Reset
 * must run before Mark's second call or any report, since the dictionary starts null. Both report
 * builders emit identical lines and a grand total, ordered either by name or by ascending total
 * time. The latest marked section is counted only after another Mark follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static class SectionProfiler
{
    private static string lastSection; // last executed function
    private static DateTime lastTimestamp; // last executed function's timestamp
    private static Dictionary<string, SectionProfiler.SectionStats> stats;

    public static void Mark(string section)
    {
        // note the current function's timestamp (notice we set it right at the beginning)
        DateTime now = DateTime.Now;

        if (lastSection != null)
        {
            // Example: Mark("A") then Mark("B") two seconds later gives A one hit and two seconds,
            // while B waits for the next call.
            TimeSpan elapsed = now - lastTimestamp;
            // if we know about the last function, then update its statistics
            if (stats.ContainsKey(lastSection))
            {
                // SectionStats is a class, so these updates change the stored entry in place.
                stats[lastSection].Hits = stats[lastSection].Hits + 1;
                stats[lastSection].TotalTime += elapsed;
            }
            else // otherwise add its statistics
            {
                stats.Add(lastSection, new SectionProfiler.SectionStats { Hits = 1, TotalTime = elapsed });
            }
        }
        // note the current function
        lastSection = section;
        lastTimestamp = now;
    }

    public static string BuildTextReport()
    {
        string time;
        StringBuilder report = new StringBuilder();
        foreach (var entry in stats.OrderBy(pair => pair.Key))
        {
            time = entry.Value.TotalTime.ToString();
            if (time.Contains('.'))
            {
                // A fractional TimeSpan string ends in seven digits, so dropping five keeps
                // hundredths: 00:00:02.1234567 becomes 00:00:02.12.
                time = time.Substring(0, time.Length - 5);
            }
            // The name is padded with dashes to 60 characters, then decoded separators surround
            // the formatted hit count and the trimmed time.
            string line = entry.Key.PadRight(60, '-') + ResourceStrings2.DecodeString(1197393019) + string.Format(ResourceStrings2.DecodeString(1197130573), entry.Value.Hits) + ResourceStrings2.DecodeString(1197393019) + time;
            report.Append(line + Environment.NewLine);
        }

        // Sums every section's time, and an empty dictionary yields 00:00:00.
        string total = stats.Aggregate(TimeSpan.Zero, (sum, pair) => sum + pair.Value.TotalTime).ToString();
        if (total.Contains('.'))
        {
            total = total.Substring(0, total.Length - 5);
        }
        report.Append(string.Format(ResourceStrings2.DecodeString(1197130576), total));
        return report.ToString();
    }

    public static string BuildSortedReport()
    {
        string time;
        StringBuilder report = new StringBuilder();
        // Ascending order puts the costliest sections last.
        foreach (var entry in stats.OrderBy(pair => pair.Value.TotalTime))
        {
            time = entry.Value.TotalTime.ToString();
            if (time.Contains('.'))
            {
                time = time.Substring(0, time.Length - 5);
            }

            string line = entry.Key.PadRight(60, '-') + ResourceStrings2.DecodeString(1197393019) + string.Format(ResourceStrings2.DecodeString(1197130573), entry.Value.Hits) + ResourceStrings2.DecodeString(1197393019) + time;
            report.Append(line + Environment.NewLine);
        }

        string total = stats.Aggregate(TimeSpan.Zero, (sum, pair) => sum + pair.Value.TotalTime).ToString();
        if (total.Contains('.'))
        {
            total = total.Substring(0, total.Length - 5);
        }
        report.Append(string.Format(ResourceStrings2.DecodeString(1197130576), total));
        return report.ToString();
    }

    public static void Reset()
    {
        // Only the statistics are replaced, while the pending section and timestamp survive, so
        // the next Mark charges time from before the reset.
        stats = new Dictionary<string, SectionProfiler.SectionStats>();
    }

    private sealed class SectionStats
    {
        public int Hits;
        public TimeSpan TotalTime;
    }
}
