using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the built-in template that is used as a basis for creation of new list templates.
    /// </summary>
    [ComVisible(true)]
    public enum ListTemplateType
    {
        /// <summary>
        /// A template that presents the list items as unordered list with list bullets formatted with solid circles.
        /// </summary>
        BulletDisc,

        /// <summary>
        /// A template that presents the list items as unordered list with list bullets formatted with hollow circles.
        /// </summary>
        BulletCircle,

        /// <summary>
        /// A template that presents the list items as ordered list with Arabic numbers.
        /// </summary>
        ArabicDecimalNumber,

        /// <summary>
        /// A template that presents the list items as ordered list with upper case Roman numbers.
        /// </summary>
        UpperRomanNumber
    }
}
