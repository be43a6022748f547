/*
 * Lists eight story kinds: body, text box, and six header and footer kinds in HeaderFooterType's
 * order.
 */
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    [ComVisible(true)]
    public enum StoryType
    {
        Body,
        TextBox,
        HeaderDefault,
        HeaderFirstPage,
        HeaderEvenPages,
        FooterDefault,
        FooterFirstPage,
        FooterEvenPages
    }
}
