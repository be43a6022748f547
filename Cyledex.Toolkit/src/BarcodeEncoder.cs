/// <summary>
/// Abstract base for byte-to-byte encoders: subclasses supply Encode and the two-argument
/// Transform, and the string overloads wrap them by converting text with the object returned by
/// ColorFormatter.jmt(). RemoveWhitespace is a protected helper for subclasses.
/// </summary>
internal abstract class BarcodeEncoder 
{
    public abstract byte[] Encode(byte[] p0);
    public abstract byte[] Transform(byte[] p0, PlaceholderType p1);

    protected BarcodeEncoder()
    {
    }

    /// <summary>
    /// Passes a null PlaceholderType, so subclasses must accept null there.
    /// </summary>
    public byte[] Transform(byte[] json) { return Transform(json, null); }

    public virtual byte[] Encode(string dat) 
    {
        byte[] json = ColorFormatter.jmt().GetBytes(dat);
        json = Encode(json);
        return json;
    }


    public virtual string DecodeToString(byte[] json, PlaceholderType properties) 
    {
        byte[] data = Transform(json, properties);
        return ColorFormatter.jmt().GetString(data, 0, data.Length);
    }

    public string DecodeToString(byte[] json) { return DecodeToString(json, null); }

    /// <summary>
    /// Compacts in place, so the input array is overwritten even when a copy is returned. For
    /// example, "a b\n" leaves p at 2 and returns a new two-byte array "ab".
    /// </summary>
    protected byte[] RemoveWhitespace(byte[] json) 
    {
        int index;
        int p = 0;

        int len = json.Length;

        for (index = 0; index < len; index++, p++) 
        {
            switch (json[index]) 
            {
                case (byte)'\0':
                case (byte)'\t':
                case (byte)'\n':
                case (byte)'\f':
                case (byte)'\r':
                case (byte)' ':
                    // Cancels the loop's p++, so p counts only the bytes kept.
                    p--;
                    continue;
                default:
                    if (index != p) 
                    {
                        json[p] = json[index];
                    }
                    break;
            }
        }

        if (p < len) 
        {
            var dest = new byte[p];
            for (int i = 0; i < p; i++)
            {
                dest[i] = json[i];
            }
            return dest;
        }

        // Nothing was removed, so the original array itself is returned.
        return json;
    }
}
