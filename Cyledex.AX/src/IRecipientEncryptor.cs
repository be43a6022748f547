using Org.BouncyCastle.X509;

internal interface IRecipientEncryptor
{
    /// <summary>
    /// Takes the certificate to check and its issuer's; the responder URL goes in as text and the
    /// encoded OCSP response comes out as bytes.
    /// </summary>
    byte[] GetEncoded(X509Certificate checkCert, X509Certificate issuerCert, string url);
}
