using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;

/// <summary>
/// The host supplies raw signatures via RawSigner; this service builds the surrounding CMS
/// structure.
/// </summary>
[ServiceContract(ServiceLifetime.Singleton)]
internal interface IPkcs7SignatureService
{
    /// <summary>
    /// Builds a full CMS/PKCS#7 SignedData blob for a PDF digital signature.
    /// </summary>
    /// <param name="request">Signing material and options.</param>
    /// <param name="rangeBytes">The bytes of the document being signed (byte range).</param>
    /// <param name="signer">Raw-signature callback supplied by the host.</param>
    /// <returns>DER-encoded CMS/PKCS#7 SignedData blob.</returns>
    /// <exception cref="Pkcs7SignatureException">Thrown when signing fails.</exception>
    byte[] BuildSignedCms(Pkcs7SignatureRequestDto request, BinaryPayload rangeBytes, RawSigner signer);

    /// <summary>
    /// Returns the required length of the hex signature content <c>&lt;Contents&gt;</c> placeholder for the given signing material.
    /// </summary>
    int EstimateSignatureSize(Pkcs7SignatureRequestDto request);

    /// <summary>
    /// Collects DSS material for the signing certificate and its chain.
    /// </summary>
    LtvMaterialDto CollectLtvMaterial(Pkcs7SignatureRequestDto request);
}
