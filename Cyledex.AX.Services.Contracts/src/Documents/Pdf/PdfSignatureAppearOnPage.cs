/*
 * Choice of the page or pages a signature appearance is placed on.
 */
using Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfSignatureAppearOnPage
{
    AllPages,
    UserDefinedPage,
    FirstPage,
    LastPage
}
