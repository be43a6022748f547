using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the result of comparing the positions of two elements in the document tree.
    /// </summary>
    [ComVisible(true)]
    public enum ElementDomPositionComparisonResult
    {
        /// <summary>
        /// The first element comes before the second element.
        /// </summary>
        FirstElementIsBeforeSecondElement,

        /// <summary>
        /// The first element comes after the second element.
        /// </summary>
        FirstElementIsAfterSecondElement,

        /// <summary>
        /// The first element is the same element as the second element.
        /// </summary>
        FirstElementIsSameAsSecondElement,

        /// <summary>
        /// The first element is an ancestor of the second element.
        /// </summary>
        FirstElementIsAncestorOfSecondElement,

        /// <summary>
        /// The first element is a descendant of the second element.
        /// </summary>
        FirstElementIsDescendentOfSecondElement,

        /// <summary>
        /// The elements do not belong to the same document tree.
        /// </summary>
        ElementsNotPartOfSameDomTree
    }
}
