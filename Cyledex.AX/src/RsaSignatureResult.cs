using System;
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Crypto;

internal sealed class RsaSignatureResult : IBlockResult
{
	private readonly RSA rsa;
	private readonly HashAlgorithmName hashAlgorithm;
	private readonly MemoryStream data;

	internal RsaSignatureResult(RSA rsa,
								HashAlgorithmName hashAlgorithm,
								MemoryStream data)
	{
		this.rsa = rsa;
		this.hashAlgorithm = hashAlgorithm;
		this.data = data;
	}

	public byte[] Collect()
	{
		// ToArray takes the whole buffer, whatever the stream Position.
		return rsa.SignData(data.ToArray(), hashAlgorithm, RSASignaturePadding.Pkcs1);
	}

	public int Collect(byte[] output, int offset)
	{
		byte[] buffer = Collect();

		byte[] destination = output;
		int destinationIndex = offset;
		
		buffer.CopyTo(destination, destinationIndex);
		return buffer.Length;
	}

	public int GetMaxResultLength()
	{
		// Length is found by signing, so every call runs a full RSA signature.
		return Collect().Length;
	}
}
