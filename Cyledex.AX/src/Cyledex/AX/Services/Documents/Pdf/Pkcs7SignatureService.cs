using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Contracts.Documents.Pdf.Signature;
using Cyledex.IsolatedServices.Buffers;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;
using Attribute = Org.BouncyCastle.Asn1.Cms.Attribute;
using AttributeTable = Org.BouncyCastle.Asn1.Cms.AttributeTable;

namespace Cyledex.AX.Services.Documents.Pdf
{
    /// <summary>
    /// Builds the detached CMS (PKCS#7) container of a PDF signature with BouncyCastle; the host's
    /// raw signer signs the attributes, so the private key stays with the host.
    /// </summary>
    internal sealed class Pkcs7SignatureService : IPkcs7SignatureService
    {
        public byte[] BuildSignedCms(Pkcs7SignatureRequestDto request, BinaryPayload rangeBytes, RawSigner signer)
        {
            X509Certificate[] chain = Chain(request);
            string signatureAlgorithm = request.DigestAlgorithmName + "WITH" + KeyAlgorithm(request);
            var attributes = new Asn1EncodableVector();
            // CAdES binds the signing certificate into the signed attributes.
            if (request.SignatureType == Pkcs7SignatureType.CADES)
                attributes.Add(new Attribute(PkcsObjectIdentifiers.IdAASigningCertificateV2, new DerSet(new SigningCertificateV2(new EssCertIDv2(
                    new AlgorithmIdentifier(DigestOid(request)), DigestUtilities.CalculateDigest(request.DigestAlgorithmName, chain[0].GetEncoded()))))));

            byte[] content;
            using (Stream stream = rangeBytes.OpenRead())
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                content = buffer.ToArray();
            }

            try
            {
                var generator = new CmsSignedDataGenerator();
                generator.AddSignerInfoGenerator(new SignerInfoGeneratorBuilder()
                    .WithSignedAttributeGenerator(new DefaultSignedAttributeTableGenerator(new AttributeTable(attributes)))
                    .Build(new RawSignatureFactory(signatureAlgorithm, request.DigestAlgorithmName, signer), chain[0]));
                generator.AddCertificates(CollectionUtilities.CreateStore(chain));
                return generator.Generate(new CmsProcessableByteArray(content), false).GetEncoded();
            }
            catch (Exception ex) when (ex is CmsException || ex is IOException)
            {
                throw new Pkcs7SignatureException(Pkcs7SignatureErrorCode.Pkcs7EncodingFailed, null, ex.Message);
            }
        }

        /// <summary>
        /// The certificates, the attributes and a signature of the largest key size, with room to spare.
        /// </summary>
        public int EstimateSignatureSize(Pkcs7SignatureRequestDto request) => request.CertificateChainDer.Sum(c => c.Length) + 4096;

        /// <summary>
        /// The chain, with an OCSP response and/or CRL for each certificate below its root, as the
        /// revocation source asks; a root is its own trust anchor.
        /// </summary>
        public LtvMaterialDto CollectLtvMaterial(Pkcs7SignatureRequestDto request)
        {
            X509Certificate[] chain = Chain(request);
            var ocspResponses = new List<byte[]>();
            var crls = new List<byte[]>();
            for (int i = 0; i < chain.Length; i++)
            {
                X509Certificate certificate = chain[i];
                if (certificate.IssuerDN.Equivalent(certificate.SubjectDN))
                    continue;
                string subject = certificate.SubjectDN.ToString();
                byte[] ocsp = null, crl = null;
                if (request.LtvRevocationSource != PdfLtvRevocationSource.CrlOnly && i + 1 < chain.Length)
                {
                    try
                    {
                        ocsp = new OcspResponseFetcher(null).GetEncoded(certificate, chain[i + 1], null);
                    }
                    catch (IOException ex)
                    {
                        throw new Pkcs7SignatureException(Pkcs7SignatureErrorCode.CertificateRevoked, subject, ex.Message);
                    }
                }

                if (request.LtvRevocationSource != PdfLtvRevocationSource.OcspOnly && (ocsp == null || request.LtvRevocationSource == PdfLtvRevocationSource.OcspAndCrl))
                {
                    try
                    {
                        crl = OcspResponderFactory.GetCrl(certificate)?.GetEncoded();
                    }
                    catch (Exception ex)
                    {
                        throw new Pkcs7SignatureException(Pkcs7SignatureErrorCode.CrlDownloadFailed, subject, ex.Message);
                    }
                }

                if (ocsp == null && crl == null)
                    throw new Pkcs7SignatureException(i == 0 ? Pkcs7SignatureErrorCode.NoRevocationDataForSigningCertificate : Pkcs7SignatureErrorCode.NoRevocationDataForChainCertificates,
                        subject, request.LtvRevocationSource.ToString());
                if (ocsp != null)
                    ocspResponses.Add(ocsp);
                if (crl != null)
                    crls.Add(crl);
            }

            return new LtvMaterialDto { Certificates = request.CertificateChainDer, Crls = crls.ToArray(), OcspResponses = ocspResponses.ToArray() };
        }

        private static X509Certificate[] Chain(Pkcs7SignatureRequestDto request)
        {
            var parser = new X509CertificateParser();
            return request.CertificateChainDer.Select(parser.ReadCertificate).ToArray();
        }

        private static DerObjectIdentifier DigestOid(Pkcs7SignatureRequestDto request) =>
            DigestUtilities.GetObjectIdentifier(request.DigestAlgorithmName)
            ?? throw new Pkcs7SignatureException(Pkcs7SignatureErrorCode.UnsupportedHashAlgorithm, request.DigestAlgorithmName, Messages.ElectronicSignatureUnsupportedHashAlgorithmUsed);

        private static string KeyAlgorithm(Pkcs7SignatureRequestDto request)
        {
            DigestOid(request);
            switch (request.PublicKeyOid)
            {
                case "1.2.840.113549.1.1.1":
                    return "RSA";
                case "1.2.840.10045.2.1":
                    return "ECDSA";
                case "1.2.840.10040.4.1":
                    return "DSA";
                default:
                    throw new Pkcs7SignatureException(Pkcs7SignatureErrorCode.UnsupportedPrivateKeyAlgorithm, request.PublicKeyOid, null);
            }
        }

        /// <summary>
        /// A signature factory whose signatures come from the raw signer: BouncyCastle streams the
        /// DER-encoded signed attributes into it, and the signer signs their digest.
        /// </summary>
        private sealed class RawSignatureFactory : ISignatureFactory
        {
            private readonly RawSigner _signer;
            private readonly string _digestAlgorithm;

            public RawSignatureFactory(string algorithm, string digestAlgorithm, RawSigner signer)
            {
                AlgorithmDetails = new DefaultSignatureAlgorithmIdentifierFinder().Find(algorithm);
                _digestAlgorithm = digestAlgorithm;
                _signer = signer;
            }

            public object AlgorithmDetails { get; }

            public IStreamCalculator<IBlockResult> CreateCalculator() => new Calculator(_signer, _digestAlgorithm);

            private sealed class Calculator : IStreamCalculator<IBlockResult>
            {
                private readonly RawSigner _signer;
                private readonly string _digestAlgorithm;
                private readonly MemoryStream _attributes = new MemoryStream();

                public Calculator(RawSigner signer, string digestAlgorithm)
                {
                    _signer = signer;
                    _digestAlgorithm = digestAlgorithm;
                }

                public Stream Stream => _attributes;

                public IBlockResult GetResult()
                {
                    try
                    {
                        return new SimpleBlockResult(_signer.SignAuthenticatedAttributes(DigestUtilities.CalculateDigest(_digestAlgorithm, _attributes.ToArray())));
                    }
                    catch (Exception ex) when (!(ex is Pkcs7SignatureException))
                    {
                        throw new Pkcs7SignatureException(Pkcs7SignatureErrorCode.AuthenticatedAttributesFailed, null, ex.Message);
                    }
                }
            }
        }
    }
}
