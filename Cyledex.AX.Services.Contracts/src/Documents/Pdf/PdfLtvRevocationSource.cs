/*
 * Revocation data sources; OcspWithCrlFallback is zero, hence the default value.
 */
using Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfLtvRevocationSource
{
    OcspWithCrlFallback = 0,
    OcspAndCrl = 1,
    CrlOnly = 2,
    OcspOnly = 3
}
