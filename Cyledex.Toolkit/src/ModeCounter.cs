/*
 * Keeps a per-key tally in a dictionary and answers two queries over it: the count for one key, or
 * all keys tied at the top count.
 */
using System.Collections.Generic;

/// <summary>
/// Counts occurrences of integer keys and reports the most frequent ones.
/// </summary>
internal sealed class ModeCounter
{
    private readonly IDictionary<int, int> counts = new Dictionary<int, int>();

    public ModeCounter()
    { }

    public void Increment(int key)
    {
        // TryGetValue leaves value at 0 for a new key, so the first Increment stores 1.
        counts.TryGetValue(key, out int value);
        value++;
        counts[key] = value;
    }

    public int[] GetMostFrequentKeys()
    {
        // Starting at -1 lets the first entry take the lead; with no keys an empty array results.
        // Example: counts {3:2, 5:4, 7:4} give [5, 7], in dictionary enumeration order.
        int num = -1;
        List<int> list = new List<int>();
        foreach (KeyValuePair<int, int> item in counts)
        {
            if (item.Value > num)
            {
                num = item.Value;
                list.Clear();
                list.Add(item.Key);
            }
            else if (item.Value == num)
            {
                list.Add(item.Key);
            }
        }

        return list.ToArray();
    }

    internal int GetCount(int row)
    {
        if (!counts.ContainsKey(row))
        {
            return 0;
        }

        return counts[row];
    }
}
