namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

/// <summary>
/// Serializable container for revocation and certificate material used to build PDF signature Long Term Validation (LTV)
/// data, including certificates, Certificate Revocation Lists (CRLs) and Online Certificate Status Protocol (OCSP)
/// responses.
/// </summary>
/// <remarks>
/// The material is typically collected from revocation sources referenced by a signature certificate chain and then
/// embedded into the signed PDF as LTV material. Embedding the material allows signatures to remain verifiable later,
/// even if the original chain certificates have expired or revocation information is unavailable online.
/// </remarks>
[Serializable]
internal sealed record LtvMaterialDto
{
    /// <summary>
    /// Gets the collection of DER-encoded X.509 certificates included in the LTV material.
    /// </summary>
    /// <remarks>
    /// The property represents X.509 certificates encoded in DER (Distinguished Encoding Rules),
    /// used as LTV material enrichment within the DSS dictionary, one of the parts supported by
    /// PAdES B-LT and B-LTA formats for long-term signature validation.
    /// </remarks>
    public required byte[][] Certificates { get; init; }

    /// <summary>
    /// Gets the collection of DER-encoded Certificate Revocation Lists included in the LTV material.
    /// </summary>
    /// <remarks>
    /// The property represents Certificate Revocation Lists encoded in DER (Distinguished Encoding Rules),
    /// used as LTV material enrichment within the DSS dictionary, one of the parts supported by
    /// PAdES B-LT and B-LTA formats for long-term signature validation.
    /// </remarks>
    public required byte[][] Crls { get; init; }

    /// <summary>
    /// Gets the collection of DER-encoded OCSP (Online Certificate Status Protocol) responses included in the LTV
    /// material.
    /// </summary>
    /// <remarks>
    /// The OCSP responses are stored in DER (Distinguished Encoding Rules) binary format and used as LTV material
    /// enrichment within the DSS dictionary, as required by the PAdES B-LT and B-LTA standards for long-term signature
    /// validation.
    /// </remarks>
    public required byte[][] OcspResponses { get; init; }

    /// <summary>
    /// Creates a new <see cref="LtvMaterialDto"/> instance with empty collections for all LTV material categories.
    /// </summary>
    /// <remarks>
    /// This method is useful when a PDF signature workflow requires a valid DTO
    /// but no long-term validation material is available yet.
    /// </remarks>
    /// <returns>
    /// A new <see cref="LtvMaterialDto"/> where:
    /// <list type="bullet">
    /// <item><description><see cref="Certificates"/> is empty.</description></item>
    /// <item><description><see cref="Crls"/> is empty.</description></item>
    /// <item><description><see cref="OcspResponses"/> is empty.</description></item>
    /// </list>
    /// </returns>
    public static LtvMaterialDto Empty()
    {
        // Empty arrays, never null, are assigned because the required properties must be set and
        // consumers can iterate the collections without null checks. Each call returns a new
        // instance with its own arrays, so a caller can replace one collection via a
        // with-expression without touching another result. The DTO stays serializable with no
        // material, letting a signing workflow pass it across the process boundary before any
        // certificates, CRLs or OCSP responses have been collected.
        return new LtvMaterialDto()
        {
            Certificates = [],
            Crls = [],
            OcspResponses = []
        };
    }
}
