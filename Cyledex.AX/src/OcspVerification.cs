using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Ocsp;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;

/// <summary>
/// A link of the certificate checks: the certificate must be valid at the date and, given an
/// issuer, signed by it; then the next link checks it too.
/// </summary>
internal class OcspChainValidator
{
	protected internal OcspChainValidator nextVerifier;
	// Whether the checks may ask OCSP responders and CRL servers.
	protected internal bool enabled = true;

	public OcspChainValidator(OcspChainValidator nextVerifier)
	{
		this.nextVerifier = nextVerifier;
	}

	public void SetOnlineCheckingAllowed(bool onlineCheckingAllowed)
	{
		enabled = onlineCheckingAllowed;
	}

	public virtual IList<OcspValidationResult> Verify(X509Certificate certificate, X509Certificate issuerCertificate, DateTime fileSignDate)
	{
		certificate.CheckValidity(fileSignDate);
		if (issuerCertificate != null)
			certificate.Verify(issuerCertificate.GetPublicKey());
		return nextVerifier?.Verify(certificate, issuerCertificate, fileSignDate) ?? new List<OcspValidationResult>();
	}
}

/// <summary>
/// A check that may also trust the certificates of a root store.
/// </summary>
internal abstract class OcspVerifier : OcspChainValidator
{
	protected internal List<X509Certificate> rootStore;

	protected OcspVerifier(OcspChainValidator nextVerifier) : base(nextVerifier)
	{
	}

	public void SetRootStore(List<X509Certificate> rootStore)
	{
		this.rootStore = rootStore;
	}
}

/// <summary>
/// Checks a certificate against a CRL of its issuer.
/// </summary>
internal sealed class OcspResponseVerifier : OcspVerifier
{
	// The CRL to check is handed to Verify; no list is kept here.
	public OcspResponseVerifier(OcspChainValidator nextVerifier, IList<X509Crl> crls) : base(nextVerifier)
	{
	}

	/// <summary>
	/// False when the CRL, which must be signed by the issuer, lists the certificate or was issued
	/// after the date.
	/// </summary>
	public bool Verify(X509Crl crl, X509Certificate certificate, X509Certificate issuerCertificate, DateTime fileSignDate)
	{
		crl.Verify(issuerCertificate.GetPublicKey());
		return crl.ThisUpdate <= fileSignDate && !crl.IsRevoked(certificate);
	}
}

/// <summary>
/// A passed check; the checks count them.
/// </summary>
internal sealed class OcspValidationResult
{
	public OcspValidationResult(X509Certificate certificate, Type verifierType, string message)
	{
	}
}

internal static class TimeValidationHelper
{
	public static bool IsAfter(DateTime date, DateTime reference) => date > reference;

	public static void AddAll<T>(IList<T> target, IEnumerable<T> items)
	{
		foreach (T item in items)
			target.Add(item);
	}
}

/// <summary>
/// Finds and asks the revocation services a certificate names: its OCSP responder (authority
/// information access) and its CRL (distribution points).
/// </summary>
internal static class OcspResponderFactory
{
	/// <summary>
	/// The URL of the certificate's OCSP responder; null when it names none.
	/// </summary>
	public static string GetOcspUrl(X509Certificate certificate)
	{
		Asn1Object extension = X509ExtensionUtilities.FromExtensionValue(certificate.GetExtensionValue(X509Extensions.AuthorityInfoAccess));
		if (extension == null)
			return null;
		return AuthorityInformationAccess.GetInstance(extension).GetAccessDescriptions()
			.Where(d => d.AccessMethod.Equals(AccessDescription.IdADOcsp))
			.Select(d => Uri(d.AccessLocation))
			.FirstOrDefault(url => url != null);
	}

	/// <summary>
	/// The CRL from the certificate's first HTTP distribution point; null when it names none.
	/// </summary>
	public static X509Crl GetCrl(X509Certificate certificate)
	{
		Asn1Object extension = X509ExtensionUtilities.FromExtensionValue(certificate.GetExtensionValue(X509Extensions.CrlDistributionPoints));
		if (extension == null)
			return null;
		string url = CrlDistPoint.GetInstance(extension).GetDistributionPoints()
			.Where(p => p.DistributionPointName?.Type == DistributionPointName.FullName)
			.SelectMany(p => GeneralNames.GetInstance(p.DistributionPointName.Name).GetNames())
			.Select(Uri)
			.FirstOrDefault(u => u != null && u.StartsWith("http", StringComparison.OrdinalIgnoreCase));
		if (url == null)
			return null;
		using (var client = new WebClient())
			return new X509CrlParser().ReadCrl(client.DownloadData(url));
	}

	/// <summary>
	/// Posts the request to the responder and reads its answer.
	/// </summary>
	public static OcspResp GetOcspResponse(Uri url, OcspReq request)
	{
		using (var client = new WebClient())
		{
			client.Headers[HttpRequestHeader.ContentType] = "application/ocsp-request";
			client.Headers[HttpRequestHeader.Accept] = "application/ocsp-response";
			return new OcspResp(client.UploadData(url, request.GetEncoded()));
		}
	}

	private static string Uri(GeneralName name) =>
		name.TagNo == GeneralName.UniformResourceIdentifier ? DerIA5String.GetInstance(name.Name).GetString() : null;
}
