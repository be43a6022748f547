namespace Cyledex.AX.Vendor.Cyledex.Drawing.Metafiles
{
    /// <summary>
    /// Enumeration that specifies a unit of measure.
    /// </summary>
    internal enum LengthUnit
    {
        /// <summary>
        /// No explicit values, so members number 0 to 8 by order, and reordering them changes the
        /// numbers.
        /// </summary>
        Point,
        Centimeter,
        Inch,
        Millimeter,
        Pica,
        Twip,
        HalfPoint,
        EighthPoint,
        Emu,
    }
}
