using Org.BouncyCastle.X509;

internal interface IRecipientEncryptor
{
    /// <summary>
    /// Takes both sender and recipient certificates; the content goes in as text and comes out as
    /// bytes.
    /// </summary>
    byte[] Encrypt(X509Certificate senderCertificate, X509Certificate recipientCertificate, string content);
}
