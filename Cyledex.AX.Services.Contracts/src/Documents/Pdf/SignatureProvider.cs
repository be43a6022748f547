/*
 * Abstract base, derived from InfiniteMarshalByRefObject, for the signing side of PDF signing.
 * Implementers supply four things: the certificate common name, a signed CMS built from given
 * range bytes, a signature size estimate and LTV material. The last three each take the same
 * PdfEffectiveSignatureOptionsDto.
 */
#pragma warning disable CA1416

using System.Reflection;

using Cyledex.IsolatedServices.CrossAppDomainDelegates;


namespace Cyledex.AX.Services.Contracts.Documents.Pdf
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S3442:\"abstract\" classes should not have \"public\" constructors", Justification = "Required by .Net framework")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UnusedMember.Global", Justification = "Required by .Net framework")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "UnusedMemberInSuper.Global", Justification = "Required by .Net framework")]
	internal abstract class SignatureProvider : InfiniteMarshalByRefObject
	{
		public abstract string GetCertificateCommonName();

		/// <summary>
		/// Takes the range bytes and effective options and returns the signed CMS as raw bytes.
		/// </summary>
		public abstract byte[] GetSignedCms(byte[] rangeBytes, PdfEffectiveSignatureOptionsDto effectiveOptions);

		public abstract int EstimateSignatureSize(PdfEffectiveSignatureOptionsDto effectiveOptions);

		public abstract LtvMaterialDto GetLtvMaterial(PdfEffectiveSignatureOptionsDto effectiveOptions);
	}
}
