namespace Cyledex.Pdf.Drawing
{
    /// <summary>
    /// Specifies the direction of a linear gradient
    /// </summary>
    internal enum XLinearGradientMode
    {
        /// <summary>
        /// Specifies a gradient from left to right.
        /// </summary>
        Horizontal,            // # also exists in System.Drawing.Drawing2D

        /// <summary>
        /// Specifies a gradient from top to bottom.
        /// </summary>
        Vertical,              // # also exists in System.Drawing.Drawing2D

        /// <summary>
        /// Specifies a gradient from upper left to lower right.
        /// </summary>
        ForwardDiagonal,       // # also exists in System.Drawing.Drawing2D

        /// <summary>
        /// Specifies a gradient from upper right to lower left.
        /// </summary>
        BackwardDiagonal,      // # also exists in System.Drawing.Drawing2D
    }
}
