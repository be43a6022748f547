using System.Collections;

namespace Cyledex.AX.Documents.Pdf
{
    /// <summary>
    /// A PDF concatenation engine: joins the PDF byte arrays of the list, in list order.
    /// </summary>
    internal interface IPdfConcatenateEngine
    {
        byte[] Concatenate(ArrayList documents);
    }
}
