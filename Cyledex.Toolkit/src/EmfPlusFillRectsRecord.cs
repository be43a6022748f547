/*
 * Holds the decoded fields of a fill-rectangles record: a brush index or color value, a rectangle
 * count and the rectangle objects, all set once through the constructor and read back through
 * getters. The record's length is derived from the count and from the compressed flag, which is
 * read from the record code the base class supplies.
 */
using System;
using System.Collections.Generic;

#region EmfPlusFillRects Object

/// <summary>
/// The EMFPLUSFILLRECTS record specifies rectangles that are filled on the playback device. The size of the record is variable, based on how many rectangles are specified. 
/// </summary>
internal sealed class EmfPlusFillRectsRecord : BinaryRecord
{
    
    #region Constructors

    public EmfPlusFillRectsRecord(ref RecordBuffer source, uint brushId, uint rectCount, List<object> rectangles)
        : base(ref source)
    {
        SetBrushId(brushId);
        SetRectCount(rectCount);
        SetRectangles(rectangles);
    }
    #endregion Constructors
    #region Methods
    public override BinaryRecordKind.RecordType GetRecordType()
    {
        return BinaryRecordKind.RecordType.EmfPlusFillRects;
    }

    /// <summary>
    /// Each rectangle takes 8 bytes when compressed and 16 otherwise, on top of 20 fixed bytes, so
    /// 3 rectangles give 44 or 68. The stored count is used, not the size of the rectangle list.
    /// </summary>
    public override uint GetLength()
    {
        if (IsCompressed())
        {
            return GetRectCount() * 8 + 20;
        }
        return GetRectCount() * 16 + 20;
    }

    /// <summary>
    /// Takes 12 bytes off the length, so 3 compressed rectangles give 32.
    /// </summary>
    public override uint ComputeSize()
    {
        return GetLength() - 12;
    }

    public bool IsCompressed()
    {
        return CheckCompressedFlag(GetRecordCode());
    }

    public bool IsExtended()
    {
        return CheckExtendedFlag(GetRecordCode());
    }

    private uint brushIndexOrColor;
    public uint GetBrushId()
    {
        return brushIndexOrColor;
    }

    private void SetBrushId(uint value)
    {
        brushIndexOrColor = value;
    }

    private uint count;
    public uint GetRectCount()
    {
        return count;
    }

    private void SetRectCount(uint value)
    {
        count = value;
    }

    private List<object> rects;
    public List<object> GetRectangles()
    {
        return rects;
    }

    private void SetRectangles(List<object> value)
    {
        rects = value;
    }

    /// <summary>
    /// Shifts the upper byte of the flags down and asks BitOps about bit 6 of it; CheckExtendedFlag
    /// does the same with bit 7.
    /// </summary>
    internal static bool CheckCompressedFlag(UInt16 Flags)
    {
        return BitOps.IsBitSet((uint)(Flags >> 8), 6);
    }

    internal static bool CheckExtendedFlag(UInt16 Flags)
    {
        return BitOps.IsBitSet((uint)(Flags >> 8), 7);
    }

    public override string ToString()
    {
        return string.Format("Count : {0}, BrushIndexOrColor : {1}", GetRectCount(), GetBrushId());
    }

    #endregion Methods
}
#endregion EmfPlusFillRects Object
