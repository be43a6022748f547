/*
 * Supplies long-term validation material for a signature, given its effective options.
 */
namespace Cyledex.AX.Documents.Pdf.DigitalSignature.Common
{
    internal interface IDocLtvDataProvider
    {
        Cyledex.AX.Services.Contracts.Documents.Pdf.LtvMaterialDto GetLtvMaterial(DocEffectiveSignatureOptions effectiveOptions);
    }
}
