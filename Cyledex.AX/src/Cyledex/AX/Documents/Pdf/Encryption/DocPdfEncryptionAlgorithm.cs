/*
 * PDF encryption choices: None, or RC4 and AES at the listed key lengths.
 */
namespace Cyledex.AX.Documents.Pdf.Encryption
{
    public enum DocPdfEncryptionAlgorithm
    {
        None = 0,
        Encryption_RC4_40bit = 1,
        Encryption_RC4_128bit = 2,
        Encryption_AES_128bit = 3,
        Encryption_AES_256bit = 4
    }
}
