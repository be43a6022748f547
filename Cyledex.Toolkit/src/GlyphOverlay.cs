/*
 * Holds a GlyphIndexTable and, on save, writes it as a text CMap resource with one single-code
 * bfrange line per code. PrepareForSave inverts the mapping pairs and writes the header, code
 * space range, ranges and footer as ASCII. Depending on a runtime check, it passes the bytes
 * through an encoder before storing them as the object's stream data.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class GlyphOverlay : ConfigStore
{
    /// <summary>
    /// The one-argument constructor leaves this null, and PrepareForSave reads it, so it must be
    /// set before saving.
    /// </summary>
    private GlyphIndexTable mapping;

    #region Children definitioons
    public sealed class CMapKeys : ConfigStore.aly.Keys
    {
    }
    #endregion

    #region Construction
    public GlyphOverlay(ColorProfileHolder holder)
        : base(holder)
    {
    }

    public GlyphOverlay(ColorProfileHolder holder, GlyphIndexTable mapping)
        : base(holder)
    {
        this.mapping = mapping;
    }
    #endregion

    #region Preferences
    public GlyphIndexTable GetMapping()
    {
        return mapping;
    }

    public void SetMapping(GlyphIndexTable value)
    {
        mapping = value;
    }
    #endregion

    #region Preferences serialization
    internal override void PrepareForSave()
    {
        base.PrepareForSave();

        //prepare serialized version of char mapping
        string header = @"/CIDInit /ProcSet findresource begin
12 dict begin
begincmap
/CIDSystemInfo
<< /Registry (Adobe)
/Ordering (UCS)
/Supplement 0
 >> def
/CMapName /Adobe-Identity-UCS def
/CMapType 2 def
";
        string footer = @"endcmap
CMapName currentdict /CMap defineresource pop
end
end";
        // Keyed by each pair's Value, so when two Keys share a Value the later one wins; min and
        // max track the Values for the code space range.
        var dictionary = new Dictionary<int, int>();
        int min = 0x10000;
        int max = -1;
        foreach (KeyValuePair<int, int> pair in mapping.aejp)
        {
            int code = pair.Value;

            min = Math.Min(min, code);
            max = Math.Max(max, code);
            dictionary[code] = pair.Key;
        }

        var stream = new System.IO.MemoryStream();
        var writer = new System.IO.StreamWriter(stream, System.Text.Encoding.ASCII);
        writer.Write(header);

        writer.WriteLine("1 begincodespacerange");
        writer.WriteLine(string.Format("<{0:X04}> <{1:X04}>", min, max));
        writer.WriteLine("endcodespacerange");

        writer.WriteLine(string.Format("{0} beginbfrange", dictionary.Count));
        foreach (KeyValuePair<int, int> pair in dictionary)
        {
            // Each line is a one-code range, e.g. code 0x41 mapped to 0x20AC gives <0041> <0041>
            // <20AC>.
            writer.WriteLine(string.Format(@"<{0:X04}> <{0:X04}> <{1:X04}>", pair.Key, pair.Value));
        }
        writer.WriteLine("endbfrange");

        writer.Write(footer);

        // Closing the writer flushes its buffer into the MemoryStream; ToArray still works on the
        // closed stream, so data is complete.
        writer.Close();
        byte[] data = stream.ToArray();
        stream.Close();

        // compress
        if (__nb6d25cccc85ed7cdb7e7a103().jkw().tyw())
        {
            qok().qpe(ResourceStrings2.GetString(1197374275), Convert.ToString(16));
            data = BarcodeEncoderFactory.GetEncoderD().__n6ba6e2644697e6aa0de0cb8d(data, ApplicationHost.jkw().tza());
        }
        else
        {
            qok().Remove(ResourceStrings2.GetString(1197374275));
        }

        // Without an existing stream object the data goes to qon; otherwise that object takes the
        // data and an entry is updated from its qqk value.
        if (qol() == null)
        {
            qon(data);
        }
        else
        {
            qol().qqp(data);
            qok().qox(ResourceStrings2.GetString(1197373600), qol().qqk());
        }
    }
    #endregion
}
