/*
 * Models an EMF+ FillRects record whose flags, rectangle count and rectangle list are set once by
 * the constructor. Its size comes from the count and from whether the flags mark the rectangles as
 * integer-based. Flag bits are read from the high byte of the 16-bit flags.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;

#region internal class FillRectsRecord

internal sealed class FillRectsRecord : RecordBase
{
    #region private fields

    private uint _flags;

    //Number of rectangles in the rectangle list
    private uint _rectCount;

    //Rectangles that are filled.
    private List<object> _rects;

    #endregion

    #region public constructors

    /// <summary>
    /// Size and ToString use the stored count, not the list's length.
    /// </summary>
    public FillRectsRecord(ref MfDocReader reader, uint flags, uint rectCount, List<object> rects) : base(ref reader)
    {
        SetFlags(flags);
        SetRectCount(rectCount);
        SetRects(rects);
    }
    #endregion

    #region public override methods

    public override EmfRecords.RecordType RecordType()
    {
        return EmfRecords.RecordType.EmfPlusFillRects;
    }

    public override uint Size()
    {
        // Integer rectangles take 8 bytes each, others 16, plus 20 fixed bytes: 3 integer
        // rectangles give 3*8+20 = 44.
        return UsesIntegerRects()? RectCount()*8 + 20 : RectCount()*16 + 20;
    }

    public override uint DataSize()
    {
        // Subtracts 12 bytes, so the 44-byte example has 32 data bytes.
        return this.Size() - 12;
    }

    #endregion

    #region public properties/methods/fields

    public bool UsesIntegerRects()
    {
        // Tests the value returned by GetFlags, which is not declared in this class, rather than
        // reading _flags directly.
        return HasIntegerRects(GetFlags());
    }

    public bool UsesCompressedRects()
    {
        return HasCompressedRects(GetFlags());
    }

    public uint Flags()
    {
        return _flags;
    }

    private void SetFlags(uint value)
    {
        _flags = value;
    }

    /// <summary>
    /// Gets the number of rectangles in the rectangle list.
    /// </summary>
    public uint RectCount()
    {
        return _rectCount;
    }

    private void SetRectCount(uint value)
    {
        _rectCount = value;
    }

    /// <summary>
    /// Gets the rectangles that are filled.
    /// </summary>
    public List<object> Rects()
    {
        return _rects;
    }

    private void SetRects(List<object> value)
    {
        _rects = value;
    }

    internal static bool HasIntegerRects(ushort flags)
    {
        // Only the high byte is examined, at position 6 through BitUt.BGet.
        return BitUt.BGet((uint)(flags >> 8), 6);
    }

    internal static bool HasCompressedRects(ushort flags)
    {
        // Same high byte as the integer test, at position 7.
        return BitUt.BGet((uint)(flags >> 8), 7);
    }

    public override string ToString()
    {
        return string.Format("Drawing of {0} rectangles with the color {1:X}", RectCount(), Flags());
    }


    #endregion
}

#endregion
