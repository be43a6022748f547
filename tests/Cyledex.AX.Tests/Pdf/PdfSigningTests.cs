using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Documents.Pdf.DigitalSignature;
using Cyledex.AX.Dynamics.AX.Application.Infrastructure.Pdf;
using Cyledex.AX.Licensing;
using Cyledex.AX.Services.Contracts.Certificates;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.AX.Tests.Storage;
using Cyledex.Stubs.KeyVault;
using Cyledex.IsolatedServices.Buffers;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Cms;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using OcspReq = Org.BouncyCastle.Ocsp.OcspReq;
using BasicOcspRespGenerator = Org.BouncyCastle.Ocsp.BasicOcspRespGenerator;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

public class PdfSigningTests : LoopbackTest
{
    private static X509Certificate2 SelfSignedCertificate(int validDays = 30, int keyUsage = KeyUsage.DigitalSignature) =>
        Issue(NewKeyPair(), "CN=Jane Doe", validDays, keyUsage);

    private static AsymmetricCipherKeyPair NewKeyPair()
    {
        var keys = new RsaKeyPairGenerator();
        keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
        return keys.GenerateKeyPair();
    }

    /// <summary>
    /// A certificate with its private key, self-signed unless an issuer signs it; an OCSP URL goes
    /// into its authority information access.
    /// </summary>
    private static X509Certificate2 Issue(AsymmetricCipherKeyPair pair, string subject, int validDays, int keyUsage,
        X509Certificate2 issuer = null, AsymmetricKeyParameter issuerKey = null, string ocspUrl = null)
    {
        var generator = new X509V3CertificateGenerator();
        generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
        generator.SetIssuerDN(new X509Name(issuer?.Subject ?? subject));
        generator.SetSubjectDN(new X509Name(subject));
        generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
        generator.SetNotAfter(DateTime.UtcNow.AddDays(validDays));
        generator.SetPublicKey(pair.Public);
        generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(keyUsage));
        if (ocspUrl != null)
            generator.AddExtension(X509Extensions.AuthorityInfoAccess, false,
                new AuthorityInformationAccess(new AccessDescription(AccessDescription.IdADOcsp, new GeneralName(GeneralName.UniformResourceIdentifier, ocspUrl))));
        Org.BouncyCastle.X509.X509Certificate certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", issuerKey ?? pair.Private));
        Pkcs12Store store = new Pkcs12StoreBuilder().Build();
        store.SetKeyEntry("key", new AsymmetricKeyEntry(pair.Private), new[] { new X509CertificateEntry(certificate) });
        var pfx = new MemoryStream();
        store.Save(pfx, "pfx".ToCharArray(), new SecureRandom());
        return new X509Certificate2(pfx.ToArray(), "pfx", X509KeyStorageFlags.Exportable);
    }

    /// <summary>
    /// Signs the way DocPdfSigner.SignPdf does behind its licence check: its own option mapping,
    /// the host's signature provider, the PDF service.
    /// </summary>
    private static byte[] Sign(byte[] pdf, IDocExternalSignatureProvider provider)
    {
        var options = (PdfSignatureOptionsDto)typeof(DocPdfSigner).GetMethod("GetPdfSignatureOptions", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { provider.SignatureOptions, null, null, 0d, 0d, PdfPageOrientation.Portrait });
        var signed = new MemoryStream();
        Bootstrapper.GetService<PdfServiceGateway>().SignPdf(BinaryPayload.FromBytes(pdf), options, new DocSignatureProvider(provider), signed);
        return signed.ToArray();
    }

    [Fact]
    public void The_certificate_service_refuses_expired_certificates_and_other_key_usages()
    {
        var service = Bootstrapper.GetService<ICertificateService>();
        using (X509Certificate2 valid = SelfSignedCertificate())
        using (X509Certificate2 expired = SelfSignedCertificate(validDays: -1))
        using (X509Certificate2 encryptionOnly = SelfSignedCertificate(keyUsage: KeyUsage.KeyEncipherment))
        {
            service.VerifyCertificate(valid.RawData);
            Assert.Equal(CertificateStatus.HasExpired, Assert.Throws<CertificateVerificationException>(() => service.VerifyCertificate(expired.RawData)).CertificateStatus);
            Assert.Equal(CertificateStatus.InvalidCertificateUsage, Assert.Throws<CertificateVerificationException>(() => service.VerifyCertificate(encryptionOnly.RawData)).CertificateStatus);
        }
    }

    [Fact]
    public void Signing_is_refused_without_a_licence()
    {
        Assert.Throws<DocFullEditionFeatureException>(() => DocPdfSigner.SignPdf(new MemoryStream(), new MemoryStream(), null));
    }

    /// <summary>
    /// True when the CMS in /Contents is the certificate's signature of the byte ranges around it.
    /// </summary>
    private static bool HasValidSignature(byte[] signed, X509Certificate2 certificate)
    {
        string text = Encoding.GetEncoding("ISO-8859-1").GetString(signed);
        int[] range = Regex.Match(text, @"/ByteRange\s*\[\s*(\d+)\s+(\d+)\s+(\d+)\s+(\d+)").Groups.Cast<Group>().Skip(1).Select(g => int.Parse(g.Value)).ToArray();
        byte[] signedBytes = signed.Skip(range[0]).Take(range[1]).Concat(signed.Skip(range[2]).Take(range[3])).ToArray();
        string hex = text.Substring(range[1] + 1, range[2] - range[1] - 2);
        byte[] contents = Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        // The placeholder is longer than the CMS: the rest is zero padding.
        var cms = new CmsSignedData(new CmsProcessableByteArray(signedBytes), ContentInfo.GetInstance(new Asn1InputStream(contents).ReadObject()));
        return cms.GetSignerInfos().GetSigners().Single().Verify(new X509CertificateParser().ReadCertificate(certificate.RawData));
    }

    [Fact]
    public void A_pdf_signed_with_a_local_certificate_carries_a_valid_signature()
    {
        byte[] pdf = PdfTests.MakePdf(1);
        using (X509Certificate2 certificate = SelfSignedCertificate())
        using (var provider = new DocLocalCertificateExternalSignatureProvider(certificate))
        {
            provider.SignatureOptions.Reason = "Approval";
            provider.SignatureOptions.SignatureAppearance.Visible = true;
            byte[] signed = Sign(pdf, provider);

            Assert.False(DocPdfSigner.IsSigned(new MemoryStream(pdf)));
            Assert.True(DocPdfSigner.IsSigned(new MemoryStream(signed)));
            Assert.True(HasValidSignature(signed, certificate));

            var again = Assert.ThrowsAny<Exception>(() => Sign(signed, provider));
            Assert.Contains("only one signature", again.Message, StringComparison.OrdinalIgnoreCase);
        }
    }

    [Fact]
    public void An_ltv_signature_stores_the_issuers_ocsp_answer_in_the_document()
    {
        AsymmetricCipherKeyPair caKeys = NewKeyPair();
        int port = AxServicesTests.FreePort();
        var responder = new HttpListener();
        responder.Prefixes.Add($"http://127.0.0.1:{port}/");
        responder.Start();

        // The CA, which the chain building must find, is put in the user's CA store for the test.
        using (X509Certificate2 ca = Issue(caKeys, "CN=Test CA", 30, KeyUsage.KeyCertSign | KeyUsage.CrlSign))
        using (X509Certificate2 signer = Issue(NewKeyPair(), "CN=Jane Doe", 30, KeyUsage.DigitalSignature, ca, caKeys.Private, $"http://127.0.0.1:{port}/"))
        using (var store = new X509Store(StoreName.CertificateAuthority, StoreLocation.CurrentUser))
        using (responder)
        using (var provider = new DocLocalCertificateExternalSignatureProvider(signer))
        {
            store.Open(OpenFlags.ReadWrite);
            store.Add(new X509Certificate2(ca.RawData));
            responder.BeginGetContext(result =>
            {
                HttpListenerContext context = responder.EndGetContext(result);
                var request = new OcspReq(new BinaryReader(context.Request.InputStream).ReadBytes((int)context.Request.ContentLength64));
                var answer = new BasicOcspRespGenerator(new X509CertificateParser().ReadCertificate(ca.RawData).GetPublicKey());
                answer.AddResponse(request.GetRequestList().Single().GetCertID(), Org.BouncyCastle.Ocsp.CertificateStatus.Good);
                byte[] response = new Org.BouncyCastle.Ocsp.OCSPRespGenerator().Generate(Org.BouncyCastle.Ocsp.OCSPRespGenerator.Successful,
                    answer.Generate(new Asn1SignatureFactory("SHA256WITHRSA", caKeys.Private), null, DateTime.UtcNow)).GetEncoded();
                context.Response.OutputStream.Write(response, 0, response.Length);
                context.Response.Close();
            }, null);
            try
            {
                string signed = Encoding.GetEncoding("ISO-8859-1").GetString(Sign(PdfTests.MakePdf(1), provider));

                Assert.Matches(@"/DSS\s+\d+ 0 R", signed);
                Assert.Matches(@"/OCSPs\s*\[\s*\d+ 0 R\s*\]", signed);
            }
            finally
            {
                store.Remove(new X509Certificate2(ca.RawData));
            }
        }
    }

    [Fact]
    public void A_pdf_is_signed_with_a_key_held_in_Key_Vault()
    {
        using (X509Certificate2 certificate = SelfSignedCertificate())
        using (var vault = new KeyVaultServer(LoopbackCertificate(), "8f1c2d3e-4b5a-4c6d-9e8f-0a1b2c3d4e5f", Setting("CYLEDEX_TEST_KEYVAULT_HOST", "vault.localhost")))
        {
            vault.RegisterApplication("ax-app", "app-secret");
            Environment.SetEnvironmentVariable("CYLEDEX_AX_ENTRA_AUTHORITY_HOST", vault.Uri.ToString());
            try
            {
                // The vault signs with the key; the secret the provider reads holds the certificate alone.
                vault.ImportCertificate("signing", certificate);
                vault.SetSecret("signing-public", Convert.ToBase64String(certificate.RawData));
                using (var provider = new DocAzureKeyVaultExternalSignatureProvider("ax-app", "app-secret", vault.Uri + "secrets/signing-public", vault.Uri + "keys/signing"))
                {
                    Assert.False(provider.Certificate.HasPrivateKey);
                    Assert.True(HasValidSignature(Sign(PdfTests.MakePdf(1), provider), certificate));
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("CYLEDEX_AX_ENTRA_AUTHORITY_HOST", null);
            }
        }
    }
}
