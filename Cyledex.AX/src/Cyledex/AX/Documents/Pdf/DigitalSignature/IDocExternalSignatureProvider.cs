/*
 * Contract for a disposable signer that holds a certificate, PDF passwords and signature options,
 * returns CMS signature bytes for a PDF stream, and can estimate the signature's size for the same
 * stream and options.
 */
namespace Cyledex.AX.Documents.Pdf.DigitalSignature
{
    public interface IDocExternalSignatureProvider : System.IDisposable
    {
        System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; }

        string OpenPdfPassword { get; set; }

        string OwnerPassword { get; set; }

        DocPdfSignatureOptions SignatureOptions { get; set; }

        byte[] GetSignedCms(System.IO.Stream stream, DocEffectiveSignatureOptions effectiveOptions);

        int EstimateSignatureSize(System.IO.Stream stream, DocEffectiveSignatureOptions effectiveOptions);
    }
}
