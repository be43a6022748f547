using System.IO;
using Cyledex.AX.Documents.Pdf.DigitalSignature;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using PdfLtvMaterialDto = Cyledex.AX.Services.Contracts.Documents.Pdf.LtvMaterialDto;


namespace Cyledex.AX.Dynamics.AX.Application.Infrastructure.Pdf
{
	/// <summary>
	/// Implementation of a signature provider based on an existing external signature provider.
	/// </summary>
	internal sealed class DocSignatureProvider : SignatureProvider
	{
		private readonly IDocExternalSignatureProvider _signatureProvider;

		/// <summary>
		/// Initializes a new instance of the <see cref="DocSignatureProvider"/> class.
		/// </summary>
		/// <param name="signatureProvider">An existing signature provider.</param>
		internal DocSignatureProvider(IDocExternalSignatureProvider signatureProvider)
		{
			_signatureProvider = signatureProvider;
		}

		/// <summary>
		/// Gets the name of the signer certificate.
		/// </summary>
		public override string GetCertificateCommonName()
		{
			return _signatureProvider.Certificate.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, false);
		}

		/// <summary>
		/// Gets the signed CMS from the bytes provided of the data to be signed.
		/// </summary>
		/// <param name="contentToSign">The data that needs to be signed.</param>
		/// <param name="options">Additional options for the generating the signature.</param>
		/// <returns>Content that represents a digital signature.</returns>
		public override byte[] GetSignedCms(byte[] contentToSign, PdfEffectiveSignatureOptionsDto options)
		{
			// The stream wraps the caller's byte range without copying it, and is disposed once
			// the external provider returns its signed bytes.
			using (var byteRange = new MemoryStream(contentToSign))
			{
				// The external provider returns the signed content as a byte array, which is
				// passed through to the caller unchanged.
				return _signatureProvider.GetSignedCms(byteRange, ToEffectiveSignatureOptionsInternal(options));
			}
		}

		/// <summary>
		/// Estimates the size of the signature included in the document.
		/// </summary>
		/// <param name="options">Additional options for the generating the signature.</param>
		/// <returns>The estimated size of the signature that is generated when signing the document with the specified options.</returns>
		public override int EstimateSignatureSize(PdfEffectiveSignatureOptionsDto options)
		{
			// A single placeholder byte stands in for the content, since the estimate depends on
			// the options rather than on the data itself.
			using (var contentToSign = new MemoryStream(new byte[1]))
			{
				var size = _signatureProvider.EstimateSignatureSize(contentToSign,
					ToEffectiveSignatureOptionsInternal(options));

				return size;
			}
		}

		/// <summary>
		/// Retrieves digital signature validation material that must be used to construct a LTV signature.
		/// </summary>
		/// <param name="options">Options for the operation.</param>
		/// <returns>The digital signature validation material.</returns>
		public override PdfLtvMaterialDto GetLtvMaterial(PdfEffectiveSignatureOptionsDto options)
		{
			// Long-term validation material is optional: only providers that also implement
			// IDocLtvDataProvider can supply it.
			var ltvDataProvider = _signatureProvider as IDocLtvDataProvider;
			if (ltvDataProvider == null)
			{
				// Without such a provider an empty material object is returned instead of null, so
				// callers need no null check.
				return PdfLtvMaterialDto.Empty();
			}

			return ltvDataProvider.GetLtvMaterial(ToEffectiveSignatureOptionsInternal(options));
		}

		/// <summary>
		/// The digest algorithm name is wrapped in HashAlgorithmName as given, with no check that
		/// the name is a known algorithm.
		/// </summary>
		private static DocEffectiveSignatureOptions ToEffectiveSignatureOptionsInternal(PdfEffectiveSignatureOptionsDto options)
		{
			return new DocEffectiveSignatureOptions((DocCryptoStandard)options.SignatureType,
				options.EnsureLtvSignature,
				(DocLtvRevocationSource)options.LtvRevocationSource,
				new System.Security.Cryptography.HashAlgorithmName(options.DigestAlgorithm));
		}
	}
}
