using System.Runtime.InteropServices;

namespace Cyledex.CyledexTypeSystem.Metadata
{
    /// <summary>
    /// Specifies the kind of a simple type.
    /// </summary>
    [ComVisible(true)]
    public enum SimpleTypeKind
    {
        /// <summary>
        /// Numbering starts at 1, so default(SimpleTypeKind) is 0 and names no kind. TypeKind below
        /// follows the same rule.
        /// </summary>
        Text = 1,
        Number = 2,
        Boolean = 3,
        DateTime = 4,
        Binary = 5,
    }

    /// <summary>
    /// Specifies the kind of a type.
    /// </summary>
    [ComVisible(true)]
    public enum TypeKind
    {
        Simple = 1,
        Complex = 2,
        List = 3,
        Group = 4,
    }
}
