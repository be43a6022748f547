/*
 * Signature crypto standard choice; CMS is zero and so the default.
 */
namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfSignatureCryptoStandard
{
    CMS,
    CADES
}
