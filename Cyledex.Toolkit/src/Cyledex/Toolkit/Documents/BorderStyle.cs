using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies border line style of document spans (such as Hyperlink, Field, SpecialCharacter,
    /// Image, Shape, Table, Table row and Table cell) or paragraph line (top or bottom).
    /// </summary>
    [ComVisible(true)]
    public enum BorderStyle
    {
        /// <summary>
        /// The border is not drawn.
        /// </summary>
        None,

        /// <summary>
        /// A single border line.
        /// </summary>
        Single,

        /// <summary>
        /// A double border line.
        /// </summary>
        Double,

        /// <summary>
        /// A triple border line.
        /// </summary>
        Triple,

        /// <summary>
        /// The border line is Dotted.
        /// </summary>
        Dotted,

        /// <summary>
        /// Specifies the the border line dash type is dashed.
        /// </summary>
        Dashed,

        /// <summary>
        /// Specifies the the border line dash type is "Dot-Dash"
        /// </summary>
        DotDash,

        /// <summary>
        /// Specifies the the border line dash type is "Dot-Dot-Dash"
        /// </summary>
        DotDotDash,

        /// <summary>
        /// A wavy border line.
        /// </summary>
        Wave,

        /// <summary>
        /// A wavy double border line.
        /// </summary>
        DoubleWave,
    }
}
