/*
 * Where long-term validation gets revocation data: OCSP, CRL, or both.
 */
namespace Cyledex.AX.Documents.Pdf.DigitalSignature.Common
{
    public enum DocLtvRevocationSource
    {
        OcspWithCrlFallback = 0,
        OcspAndCrl = 1,
        CrlOnly = 2,
        OcspOnly = 3
    }
}
