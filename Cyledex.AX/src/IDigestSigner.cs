/*
 * Pairs a BouncyCastle digest with a signature computed over raw bytes.
 */
using Org.BouncyCastle.Crypto;

internal interface IDigestSigner
{
    int DigestLength();

    IDigest GetDigest();

    byte[] ComputeSignature(byte[] data);
}
