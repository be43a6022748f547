/*
 * Fetches an OCSP response for a certificate and turns it into encoded bytes or an exception.
 * GetOcspResponse builds a request from the issuer certificate and the checked serial number and
 * sends it. FetchBasicResponse keeps only successful responses and, if a validator was given, has
 * it check the response against the issuer at the current UTC time. GetEncoded then reduces the
 * result to a single certificate status.
 */
using System;
using System.IO;
using Cyledex.AX.ResourceFiles.Localization;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;

internal sealed class OcspResponseFetcher : IRecipientEncryptor
{
	private readonly DelegatedOcspValidator ocspValidator;

	public OcspResponseFetcher(DelegatedOcspValidator ocspValidator)
	{
		this.ocspValidator = ocspValidator;
	}

	/// <summary>
	/// Returns null instead of throwing when a certificate is missing, no responder URL is found,
	/// the response status is not successful, or any exception occurs, including one from the
	/// validator.
	/// </summary>
	public BasicOcspResp FetchBasicResponse(X509Certificate checkCert, X509Certificate issuerCert, string url)
	{
		try
		{
			OcspResp response = GetOcspResponse(checkCert, issuerCert, url);
			if (response == null)
			{
				return null;
			}

			if (response.Status != OcspRespStatus.Successful)
			{
				return null;
			}

			BasicOcspResp basicResponse = (BasicOcspResp)response.GetResponseObject();
			if (ocspValidator != null)
			{
				ocspValidator.VerifyOcspCertificate(basicResponse, issuerCert, DateTime.UtcNow);
			}

			return basicResponse;
		}
		catch
		{
			return null;
		}
	}

	public byte[] GetEncoded(X509Certificate checkCert, X509Certificate issuerCert, string url)
	{
		// Declared outside the try so that a status read before an exception still decides the
		// outcome below.
		object status = null;
		try
		{
			BasicOcspResp basicResponse = FetchBasicResponse(checkCert, issuerCert, url);
			if (basicResponse != null)
			{
				SingleResp[] responses = basicResponse.Responses;
				// Only a response covering exactly one certificate is used; any other count leaves
				// status unset, so the method returns null.
				if (responses.Length == 1)
				{
					status = responses[0].GetCertStatus();
					if (status == CertificateStatus.Good)
					{
						return basicResponse.GetEncoded();
					}
				}
			}
		}
		catch
		{
		}

		// A revoked status and any other non-good status both become IOExceptions, while getting
		// no status at all yields null.
		if (status is RevokedStatus)
		{
			throw new IOException(Messages.CertificateOCSPStatusRevoked);
		}

		if (status != null)
		{
			throw new IOException(Messages.CertificateOCSPStatusUnknown);
		}

		return null;
	}

	private static OcspReq GenerateOcspRequest(X509Certificate issuerCert, BigInteger serialNumber)
	{
		return PdfSigningHelpers.CreateOcspRequest(PdfSigningHelpers.CreateCertificateId(issuerCert, serialNumber, "1.3.14.3.2.26"));
	}

	private OcspResp GetOcspResponse(X509Certificate checkCert, X509Certificate issuerCert, string url)
	{
		if (checkCert == null || issuerCert == null)
		{
			return null;
		}

		if (url == null)
		{
			url = OcspResponderFactory.GetOcspUrl(checkCert);
		}

		if (url == null)
		{
			return null;
		}

		OcspReq request = GenerateOcspRequest(issuerCert, checkCert.SerialNumber);
		return OcspResponderFactory.GetOcspResponse(new Uri(url), request);
	}
}
