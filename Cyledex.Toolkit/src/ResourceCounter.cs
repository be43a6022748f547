/*
 * Reads the font's horizontal header metrics from a binary reader in a single pass at
 * construction. These cover ascender, descender, line gap, caret slope and offset, metric data
 * format and the number of horizontal metrics. Fields are read in fixed byte order. Any read
 * failure is rethrown as InvalidOperationException with the original exception attached.
 */
using System;

internal sealed class ResourceCounter : BinaryRecord2
{
    public int Version;
    public ushort Ascender;
    public ushort Descender;
    public ushort LineGap;
    public ushort AdvanceWidthMax;
    public ushort MinLeftSideBearing;
    public ushort MinRightSideBearing;
    public ushort XMaxExtent;
    public ushort CaretSlopeRise;
    public ushort CaretSlopeRun;
    public ushort CaretOffset;
    public ushort Reserved1;
    public ushort Reserved2;
    public ushort MetricDataFormat;
    public ushort HorizontalMetricCount;

    public ResourceCounter(RecordSource source, BinaryDataReader reader)
        : base(source, ResourceStrings2.GetString(1197440371))
    {
        ReadFields(reader);
    }

    public void ReadFields(BinaryDataReader reader)
    {
        try
        {
            // The version is read as one 32-bit value, so the 16-bit reads that follow start 4
            // bytes into the table.
            Version = reader.ReadInt32();
            Ascender = reader.ReadUInt16();
            Descender = reader.ReadUInt16();
            LineGap = reader.ReadUInt16();
            AdvanceWidthMax = reader.ReadUInt16();
            MinLeftSideBearing = reader.ReadUInt16();
            MinRightSideBearing = reader.ReadUInt16();
            XMaxExtent = reader.ReadUInt16();
            CaretSlopeRise = reader.ReadUInt16();
            CaretSlopeRun = reader.ReadUInt16();
            CaretOffset = reader.ReadUInt16();
            Reserved1 = reader.ReadUInt16();
            Reserved2 = reader.ReadUInt16();
            // Two 16-bit words are read and discarded so that MetricDataFormat and
            // HorizontalMetricCount line up with their positions in the layout.
            reader.ReadUInt16();
            reader.ReadUInt16();
            MetricDataFormat = reader.ReadUInt16();
            HorizontalMetricCount = reader.ReadUInt16();
        }
        catch (Exception e)
        {
            throw new InvalidOperationException(ErrorMessages.FontTableReadFailed(), e);
        }
    }
}
