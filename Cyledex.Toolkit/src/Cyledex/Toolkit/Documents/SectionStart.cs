using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies where section content appears relative to where the previous section ended in the document.
    /// </summary>
    [ComVisible(true)]
    public enum SectionStart
    {
        /// <summary>
        /// Start the new section on a new page.
        /// </summary>
        NewPage,

        /// <summary>
        /// Start the new section on the same page.
        /// </summary>
        Continuous,

        /// <summary>
        /// Start the new section on a new page. The next new secion starts on the next even page.
        /// </summary>
        EvenPage,

        /// <summary>
        /// Start the new section on a new page. The next new secion starts on the next odd page.
        /// </summary>
        OddPage
    }
}
