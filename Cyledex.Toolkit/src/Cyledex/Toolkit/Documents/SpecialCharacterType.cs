using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the special characters types that are supported.
    /// </summary>
    /// <remarks>
    /// This enumeration is used by the Symbol property of the <see cref="SpecialCharacter"/> class.
    /// </remarks>
    [ComVisible(true)]
    public enum SpecialCharacterType
    {
        /// <summary>
        /// A LineBreak character.
        /// </summary>
        LineBreak,

        /// <summary>
        /// A page break.
        /// </summary>
        PageBreak,

        /// <summary>
        /// A column break.
        /// </summary>
        ColumnBreak,

        /// <summary>
        /// A Tab character.
        /// </summary>
        Tab
    }
}
