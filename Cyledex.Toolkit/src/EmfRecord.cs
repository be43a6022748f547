// The EMF constants and the point type the EMF records name under other names.
global using fo = EmfConstants;
global using he = GeometryTypes;

/// <summary>
/// One record of an EMF metafile: its type and its size in bytes.
/// </summary>
internal abstract class EmfRecord
{
    public abstract EmfConstants.EmfRecordType GetRecordType();

    public abstract uint GetRecordSize();
}

internal static class EmfConstants
{
    /// <summary>
    /// EMF record types, numbered as in the EMF format.
    /// </summary>
    internal enum EmfRecordType : uint
    {
        EMR_EOF = 14,
        EMR_LINETO = 54,
    }
}

internal static class BitOps
{
    internal static bool IsBitSet(uint value, int bit)
    {
        return (value >> bit & 1) != 0;
    }
}
