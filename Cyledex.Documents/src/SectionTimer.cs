/*
 * Accumulates wall-clock time per named section in shared static state. Each Mark closes the
 * section that was running, adding its elapsed time and one to its count, and starts timing the
 * named section. Reset must run before the first Mark that closes a section, because entries is
 * created only there. The two report methods list every section, ordered by name or by ascending
 * time. Each line shows the name padded with dashes to 60 characters, the count and the time, and
 * a total line comes last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

internal static class SectionTimer
{
    /// <summary>
    /// Null while no section runs; Mark records time only when a section is open.
    /// </summary>
    private static string currentSection;

    private static DateTime sectionStart;

    private static Dictionary<string, SectionTimer.TimingEntry> entries;

    public static void Mark(string section)
    {
        // One timestamp both ends the previous section and starts the next, so no time falls
        // between them. DateTime.Now is local time, so a clock change during a section alters its
        // measured length.
        DateTime now = DateTime.Now;
        if (SectionTimer.currentSection != null)
        {
            TimeSpan timeSpan = now - SectionTimer.sectionStart;
            if (SectionTimer.entries.ContainsKey(SectionTimer.currentSection))
            {
                // TimingEntry is a class, so the entry stored in the dictionary is updated in
                // place.
                SectionTimer.entries[SectionTimer.currentSection].Count = SectionTimer.entries[SectionTimer.currentSection].Count + 1;
                SectionTimer.entries[SectionTimer.currentSection].Elapsed += timeSpan;
            }
            else
            {
                SectionTimer.TimingEntry entry = new SectionTimer.TimingEntry();
                entry.Count = 1;
                entry.Elapsed = timeSpan;
                SectionTimer.entries.Add(SectionTimer.currentSection, entry);
            }
        }

        // Mark(null) closes the current section without opening another, since a null section is
        // never recorded.
        SectionTimer.currentSection = section;
        SectionTimer.sectionStart = now;
    }

    public static string ReportByName()
    {
        // Entries are sorted by section name before each one is formatted as a line.
        string report = SectionTimer.entries.OrderBy(pair => pair.Key).Aggregate(new StringBuilder(), delegate(StringBuilder builder, KeyValuePair<string, SectionTimer.TimingEntry> pair)
        {
            string elapsed = pair.Value.Elapsed.ToString();
            if (elapsed.Contains('.'))
            {
                // TimeSpan text carries seven fractional digits, and dropping the last five keeps
                // two. For example, 00:00:01.2345678 becomes 00:00:01.23.
                elapsed = elapsed.Substring(0, elapsed.Length - 5);
            }

            string line = pair.Key.PadRight(60, '-') + ResourceStrings.GetString(1626224429) + string.Format(ResourceStrings.GetString(1626190517), pair.Value.Count) + ResourceStrings.GetString(1626224429) + elapsed;
            builder.Append(line + System.Environment.NewLine);
            return builder;
        }).ToString();
        // The total sums the time of every section and does not depend on report order.
        string total = SectionTimer.entries.Aggregate(System.TimeSpan.Zero, (sum, pair) => sum + pair.Value.Elapsed).ToString();
        if (total.Contains('.'))
        {
            total = total.Substring(0, total.Length - 5);
        }

        StringBuilder result = new StringBuilder(report);
        string totalLine = string.Format(ResourceStrings.GetString(1626190466), total);
        return result.Append(totalLine).ToString();
    }

    public static string ReportByTime()
    {
        // Sorting by ascending elapsed time puts the longest section last, just above the total
        // line.
        string report = SectionTimer.entries.OrderBy(pair => pair.Value.Elapsed).Aggregate(new StringBuilder(), delegate(StringBuilder builder, KeyValuePair<string, SectionTimer.TimingEntry> pair)
        {
            string elapsed = pair.Value.Elapsed.ToString();
            if (elapsed.Contains('.'))
            {
                elapsed = elapsed.Substring(0, elapsed.Length - 5);
            }

            string line = pair.Key.PadRight(60, '-') + ResourceStrings.GetString(1626224429) + string.Format(ResourceStrings.GetString(1626190517), pair.Value.Count) + ResourceStrings.GetString(1626224429) + elapsed;
            builder.Append(line + System.Environment.NewLine);
            return builder;
        }).ToString();
        string total = SectionTimer.entries.Aggregate(System.TimeSpan.Zero, (sum, pair) => sum + pair.Value.Elapsed).ToString();
        if (total.Contains('.'))
        {
            total = total.Substring(0, total.Length - 5);
        }

        StringBuilder result = new StringBuilder(report);
        string totalLine = string.Format(ResourceStrings.GetString(1626190466), total);
        return result.Append(totalLine).ToString();
    }

    public static void Reset()
    {
        // Replaces the dictionary, so all earlier counts and times are discarded. A section still
        // open at this point keeps running, and its time is recorded by the next Mark.
        SectionTimer.entries = new Dictionary<string, SectionTimer.TimingEntry>();
    }

    /// <summary>
    /// Holds one section's totals: how many times it was closed, and the summed time of those runs.
    /// </summary>
    private sealed class TimingEntry
    {
        public int Count;

        public System.TimeSpan Elapsed;
    }
}
