namespace Cyledex.Barcodes.Zxing.Datamatrix.Encoder
{
    /// <summary>
    /// FORCE_NONE is zero, so an unset hint forces no shape.
    /// </summary>
    internal enum SymbolShapeHint
    {
        /// <summary>
        /// No force
        /// </summary>
        FORCE_NONE,

        /// <summary>
        /// Force square.
        /// </summary>
        FORCE_SQUARE,

        /// <summary>
        /// Force rectangle.
        /// </summary>
        FORCE_RECTANGLE
    }
}
