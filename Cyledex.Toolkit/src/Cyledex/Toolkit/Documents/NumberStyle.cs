using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the style of page numbers.
    /// </summary>
    [ComVisible(true)]
    public enum NumberStyle
    {
        /// <summary>
        /// Display numbers as arabic numbers: 1, 2, 3, 4, ...
        /// </summary>
        Decimal,

        /// <summary>
        /// Display numbers as zero-prefixed arabic numbers: 01, 02, 03, 04, ...
        /// </summary>
        DecimalZero,

        /// <summary>
        /// Display numbers as uppercase Roman numerals: I, II, III, IV, ...
        /// </summary>
        UpperRoman,

        /// <summary>
        /// Display numbers as lowercase Roman numerals: i, ii, iii, iv, ...
        /// </summary>
        LowerRoman,

        /// <summary>
        /// Display numbers as uppercase alphabet letters: A, B, C, D, ...
        /// </summary>
        UpperLetter,

        /// <summary>
        /// Display numbers as lowercase alphabet letters: a, b, c, d, ...
        /// </summary>
        LowerLetter,

        /// <summary>
        /// Display numbers as bullets.
        /// </summary>
        Bullet,

        /// <summary>
        /// Suppress displaying of the numbers.
        /// </summary>
        None
    }
}
