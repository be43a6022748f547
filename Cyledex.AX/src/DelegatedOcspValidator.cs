/*
 * Checks a certificate's revocation status against OCSP responses: first those supplied at
 * construction, then, if enabled and none matched, one fetched online. For each response, the
 * per-response Verify looks for an entry whose serial number and issuer match the certificate. It
 * skips entries whose validity window ends before the signing date, and accepts the first one
 * whose status is Good. Before accepting, VerifyOcspCertificate establishes the response's signer:
 * the issuer itself, an embedded certificate with the checked extended key usage, or a root-store
 * certificate. If none qualifies it throws DocCertificateVerificationException. Results from the
 * next verifier in the chain are appended after this one's own result.
 */
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;
using System;
using System.Collections.Generic;
using System.Linq;
using OcspObjectIdentifiers = Org.BouncyCastle.Asn1.Ocsp.OcspObjectIdentifiers;
using SignatureCommon = Cyledex.AX.Documents.Pdf.DigitalSignature.Common;
using SignatureExceptions = Cyledex.AX.Documents.Pdf.DigitalSignature.Exceptions;
using Localization = Cyledex.AX.ResourceFiles.Localization;
using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;

internal sealed class DelegatedOcspValidator : OcspVerifier
{
	/// <summary>
	/// Lifetime assumed for an entry without NextUpdate. An entry with ThisUpdate 10:00:00 is
	/// treated as valid until 10:03:00, so a document signed at 10:05:00 falls outside it.
	/// </summary>
	private const double OcspMaxValidityOnlineSeconds = 180d;

	protected internal IList<BasicOcspResp> Responses;
	/// <summary>
	/// Looked up in each embedded certificate's extended key usage list when searching for a
	/// delegated signer.
	/// </summary>
	protected internal DerObjectIdentifier OcspSigningOid = new DerObjectIdentifier("1.3.6.1.5.5.7.3.9");

	public DelegatedOcspValidator(OcspChainValidator nextVerifier, IList<BasicOcspResp> responses) : base(nextVerifier)
	{
		this.Responses = responses;
	}

	public override IList<OcspValidationResult> Verify(X509Certificate certificate
													   , X509Certificate issuerCertificate
													   , DateTime fileSignDate)
	{
		IList<OcspValidationResult> cv = new List<OcspValidationResult>();
		int nOcsps = 0;
		if (Responses != null)
		{
			foreach (var o in Responses)
			{
				if (Verify(o, certificate, issuerCertificate, fileSignDate))
					nOcsps++;
			}
		}
		bool online = false;
		// Short-circuiting means CheckOcspOnline is called only when enabled is set and no
		// supplied response matched. A null fetch result makes Verify return false.
		if (enabled && nOcsps == 0 && Verify(CheckOcspOnline(certificate, issuerCertificate), certificate, issuerCertificate, fileSignDate))
		{
			nOcsps++;
			online = true;
		}
		if (nOcsps > 0)
		{
			cv.Add(new OcspValidationResult(certificate
										  , GetType()
										  , "Valid OCSPs Found: " + nOcsps + (online ? " (online)" : "")));
		}
		// Chained verifiers run even when this one found nothing, so the returned list may hold
		// only their results.
		if (null != nextVerifier)
			TimeValidationHelper.AddAll(cv, nextVerifier.Verify(certificate, issuerCertificate, fileSignDate));
		return cv;
	}

	public bool Verify(BasicOcspResp ocspResp,
					   X509Certificate certificate,
					   X509Certificate issuerCertificate,
					   DateTime fileSignDate)
	{
		if (ocspResp == null)
			return false;

		SingleResp[] resps = ocspResp.Responses;
		foreach (var resp in resps)
		{
			// Check For Serial Number of Certificate
			if (certificate.SerialNumber.Equals(resp.GetCertID().SerialNumber))
			{
				try
				{
					// With no issuer given, the certificate serves as its own issuer, both for the
					// issuer comparison and for the signer checks that follow.
					if (issuerCertificate == null)
					{
						issuerCertificate = certificate;
					}

					if (!PdfSigningHelpers.IsIssuerMatch(resp.GetCertID(), issuerCertificate))
					{
						continue;
					}
				}
				catch (OcspException)
				{
					// An entry whose issuer cannot be compared is skipped like a mismatch.
					continue;
				}

				bool signedAfterValidity;
				if (resp.NextUpdate == null)
				{
					DateTime expectedTime = resp.ThisUpdate.AddSeconds(OcspMaxValidityOnlineSeconds);
					signedAfterValidity = TimeValidationHelper.IsAfter(fileSignDate, expectedTime);
				}
				else
				{
					signedAfterValidity = TimeValidationHelper.IsAfter(fileSignDate,
																	   resp.NextUpdate.Value);
				}

				if (signedAfterValidity)
				{
					continue;
				}

				// A matching entry that is not Good does not end the search, so a later entry in
				// the same response can still succeed.
				if (resp.GetCertStatus() == CertificateStatus.Good)
				{
					// Verify OCSP Certificate
					VerifyOcspCertificate(ocspResp, issuerCertificate, fileSignDate);
					// VerifyOcspCertificate reports failure only by throwing, so reaching this
					// line means the signer was accepted.
					return true;
				}
			}
		}
		return false;
	}

	public void VerifyOcspCertificate(BasicOcspResp ocspResp,
									  X509Certificate issuerCertificate,
									  DateTime fileSignDate)
	{
		X509Certificate signingCert = null;
		// A response signed directly by the issuer needs no further signer checks.
		if (IsSignatureValid(ocspResp, issuerCertificate))
		{
			signingCert = issuerCertificate;
		}

		if (signingCert == null)
		{
			if (ocspResp.GetCerts() != null)
			{
				foreach (X509Certificate signature in PdfSigningHelpers.GetResponseCertificates(ocspResp))
				{
					IList<DerObjectIdentifier> keys = null;
					try
					{
						keys = signature.GetExtendedKeyUsage();
						// A certificate whose extensions fail to parse is passed over rather than
						// aborting the search.
						if (keys != null && keys.Contains(OcspSigningOid) && IsSignatureValid(ocspResp, signature))
						{
							signingCert = signature;
							break;
						}
					}
					catch (Org.BouncyCastle.Security.Certificates.CertificateParsingException)
					{
						//  Certificate is Invalid
					}
				}
				if (signingCert == null)
				{
					throw new SignatureExceptions.DocCertificateVerificationException(new X509Certificate2(issuerCertificate.GetEncoded()), SignatureCommon.DocCertificateStatus.OcspCheckFailed, Localization.Messages.CertificateOCSPStatusInvalid);
				}
				// A delegated signer must be signed by the issuer and valid at the signing date;
				// both calls throw on failure.
				signingCert.Verify(issuerCertificate.GetPublicKey());
				signingCert.CheckValidity(fileSignDate);
				// Without the no-check extension, the signer's own revocation is checked against a
				// CRL. If the CRL cannot be obtained, that check is skipped.
				if (signingCert.GetExtensionValue(new Org.BouncyCastle.Asn1.DerObjectIdentifier(OcspObjectIdentifiers.PkixOcspNocheck.Id)) == null)
				{
					X509Crl crl;
					try
					{
						crl = OcspResponderFactory.GetCrl(signingCert);
					}
					catch (Exception)
					{
						crl = null;
					}
					if (crl != null)
					{
						OcspResponseVerifier revocation = new OcspResponseVerifier(null, null);
						revocation.SetRootStore(rootStore);
						revocation.SetOnlineCheckingAllowed(enabled);
						if (!revocation.Verify(crl, signingCert, issuerCertificate, fileSignDate))
						{
							throw new SignatureExceptions.DocCertificateVerificationException(new X509Certificate2(issuerCertificate.GetEncoded()), SignatureCommon.DocCertificateStatus.CertificateWasRevoked, Localization.Messages.CertificateOCSPIssuerCertificateRevoked);
						}
					}
				}
			}
			else
			{
				// With no embedded certificates, candidates come from the root store. An error
				// during the search leaves no signer, which leads to the throw below.
				if (rootStore != null)
				{
					try
					{
						foreach (X509Certificate iss in PdfSigningHelpers.GetOcspCerts(rootStore))
						{
							if (IsSignatureValid(ocspResp, iss))
							{
								signingCert = iss;
								break;
							}
						}
					}
					catch (Exception)
					{
						signingCert = null;
					}
				}
				if (signingCert == null)
				{
					throw new SignatureExceptions.DocCertificateVerificationException(new X509Certificate2(issuerCertificate.GetEncoded()), SignatureCommon.DocCertificateStatus.OcspCheckFailed, Localization.Messages.CertificateOCSPResponseInvalid);
				}
			}
		}
	}

	public bool IsSignatureValid(BasicOcspResp resp, X509Certificate signCert)
	{
		try
		{
			return PdfSigningHelpers.VerifyBasicOCSPResponseSignature(resp, signCert);
		}
		catch (Exception)
		{
			// Any exception counts as an invalid signature, so callers can try several candidate
			// signers in turn.
			return false;
		}
	}

	public BasicOcspResp CheckOcspOnline(X509Certificate certificate, X509Certificate issuerCertificate)
	{
		if (certificate == null && issuerCertificate == null)
		{
			return null;
		}

		BasicOcspResp resp = new OcspResponseFetcher(null).FetchBasicResponse(certificate, issuerCertificate, null);
		if (resp == null)
		{
			return null;
		}
		// The fetched response is returned if any entry is Good, whichever certificate that entry
		// covers; Verify re-checks serial number and issuer afterwards.
		foreach (var r in resp.Responses)
		{
			if (r.GetCertStatus() == CertificateStatus.Good)
			{
				return resp;
			}
		}
		return null;
	}
}
