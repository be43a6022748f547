/*
 * Counts how often each integer is seen. Increment adds one per call, and GetCount returns the
 * tally, or 0 for a value never counted. GetMostFrequent returns every value tied for the highest
 * count, in no guaranteed order, or an empty array if nothing was counted.
 */
using System.Collections.Generic;

internal sealed class FrequencyCounter
{
    private readonly IDictionary<int, int> counts;

    public FrequencyCounter()
    {
        this.counts = new Dictionary<int, int>();
    }

    public void Increment(int value)
    {
        int num;
        // TryGetValue leaves num at 0 for a new key, so the first Increment of a value stores 1.
        this.counts.TryGetValue(value, out num);
        num++;
        this.counts[value] = num;
    }

    public int[] GetMostFrequent()
    {
        int num = -1;
        List<int> list = new List<int>();
        foreach (KeyValuePair<int, int> current in this.counts)
        {
            if (current.Value > num)
            {
                num = current.Value;
                list.Clear();
                list.Add(current.Key);
            }
            else if (current.Value == num)
            {
                list.Add(current.Key);
            }
        }

        return list.ToArray();
    }

    public int GetCount(int value)
    {
        if (!this.counts.ContainsKey(value))
        {
            return 0;
        }

        return this.counts[value];
    }
}
