/*
 * Holds a table of integer pairs read from a config store's buffer and turns them into content
 * boxes. The copy constructor reads two counts from the settings, rewinds the buffer and has
 * DateParser read the pairs from a copy of its bytes; RegisterEntries and GetEntry then use those
 * pairs.
 */
using System.IO;

internal sealed class ResourceTable : ConfigStore
{
    private readonly int[][] entries;

    public ResourceTable(ColorProfileHolder parent) : base(parent)
    {
    }

    internal ResourceTable(ConfigStore other) : base(other)
    {
        int coefficientsCount = this.GetSettings().GetInt32(ResourceStrings2.GetString(1197374095));
        int eccCount = this.GetSettings().GetInt32(ResourceStrings2.GetString(1197368025));

        this.GetBuffer().Rewind();
        MemoryStream ms = new MemoryStream(this.GetBuffer().ToArray());
        this.entries = new DateParser(null, ms).ReadEntries(coefficientsCount, eccCount);
    }

    internal void RegisterEntries(ResourceSink c)
    {
        for (int k = 0; k < entries.Length; k++)
        {
            int coefficients = entries[k][0];
            int ecc = entries[k][1];

            ContentBox encoded = new ContentBox(new PackedPosition(coefficients), -1);
            // Entries whose location the sink already holds are skipped, so registering twice adds
            // no duplicates.
            if (!c.Contains(encoded.GetLocation()))
            {
                c.Add(encoded);
            }
        }
    }

    internal ContentBox GetEntry(int index)
    {
        // Each call parses a fresh copy of the buffer, and index must lie within entries.
        return
            new DateParser(ApplicationHost, new MemoryStream(this.GetBuffer().ToArray())).ReadBox(
                entries[index][0], entries[index][1]);
    }
    public sealed class DefaultResourceKeys : ConfigStore.KeyGroup.Keys
    {
        public DefaultResourceKeys()
        {
        }
    }
}
