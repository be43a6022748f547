using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Documents.Pdf;
using Cyledex.AX.Documents.Pdf.Attachments;
using Cyledex.AX.Documents.Pdf.Concatenate;
using Cyledex.AX.Documents.Pdf.Conversion;
using Cyledex.AX.Documents.Pdf.DigitalSignature;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Exceptions;
using Cyledex.AX.Documents.Pdf.Encryption;
using Cyledex.AX.Documents.Pdf.PdfAConversion;
using Cyledex.AX.Documents.Pdf.Properties;
using Cyledex.AX.Licensing;
using Cyledex.AX.Services.Contracts.Documents.Pdf;
using Cyledex.AX.Services.Documents.Pdf;
using Cyledex.IsolatedServices.Buffers;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

public class PdfTests
{
    private static PdfServiceGateway Gateway => Bootstrapper.GetService<PdfServiceGateway>();

    internal static byte[] MakePdf(int pages)
    {
        using (var document = new PdfDocument())
        using (var output = new MemoryStream())
        {
            for (int i = 0; i < pages; i++)
                document.AddPage();
            document.Save(output, false);
            return output.ToArray();
        }
    }

    private static int PageCount(byte[] pdf) => PdfReader.Open(new MemoryStream(pdf), PdfDocumentOpenMode.Import).PageCount;

    private static byte[] Encrypt(byte[] pdf, string password)
    {
        var output = new MemoryStream();
        Gateway.EncryptPdf(BinaryPayload.FromBytes(pdf), new PdfEncryptionPropertiesDto { UserPassword = password, OwnerPassword = password, AllowPrinting = true }, output);
        return output.ToArray();
    }

    [Fact]
    public void Licence_checked_helpers_refuse_without_a_licence()
    {
        var source = new MemoryStream(MakePdf(1));
        Assert.Throws<DocFullEditionFeatureException>(() => DocPdfEncryptor.EncryptPdf(source, new MemoryStream(), new DocPdfEncryptionProperties("secret")));
        Assert.Throws<DocFullEditionFeatureException>(() => DocPdfAManager.ConvertToPdfA(source, new MemoryStream(), new DocPdfAConversionProperties()));
        Assert.Throws<DocFullEditionFeatureException>(() => DocPdfPropertyManager.SetProperties(source, new MemoryStream(), new DocPdfProperties()));
        Assert.Throws<DocFullEditionFeatureException>(() => DocPdfAttachmentManager.GetAttachments(source));
    }

    [Fact]
    public void Concatenate_joins_the_pages_in_list_order()
    {
        byte[] joined = DocPdfTools.Concatenate(new ArrayList { MakePdf(1), MakePdf(2), MakePdf(3) });

        Assert.Equal(6, PageCount(joined));
    }

    [Fact]
    public void An_encrypted_input_is_refused_by_the_default_engine_and_skipped_by_the_fallback()
    {
        var documents = new ArrayList { MakePdf(1), Encrypt(MakePdf(2), "secret"), MakePdf(3) };

        var refused = Assert.Throws<DocPdfConcatenateException>(() => new DocPdfConcatenateFactory().Concatenate(documents));
        Assert.Equal(DocPdfConcatenateError.EncryptedDocument, refused.ErrorCode);
        Assert.Equal(1, refused.DocumentIndex);
        Assert.Equal(4, PageCount(DocPdfTools.Concatenate(documents)));

        var notPdf = Assert.Throws<DocPdfConcatenateException>(() => DocPdfTools.Concatenate(new ArrayList { MakePdf(1), new byte[] { 1, 2, 3, 4 } }));
        Assert.Equal(DocPdfConcatenateError.InvalidPdfFormat, notPdf.ErrorCode);
    }

    [Fact]
    public void Encrypt_read_security_settings_and_decrypt()
    {
        byte[] encrypted = Encrypt(MakePdf(2), "secret");

        Assert.True(DocPdfEncryptor.IsEncrypted(new MemoryStream(encrypted)));
        IDocPdfEncryptionProperties settings = DocPdfEncryptor.ReadSecuritySettings(new MemoryStream(encrypted), "secret");
        Assert.Equal(DocPdfEncryptionAlgorithm.Encryption_AES_128bit, settings.EncryptionAlgorithm);
        Assert.True(settings.AllowPrinting);
        Assert.False(settings.AllowCopy);

        var decrypted = new MemoryStream();
        Gateway.DecryptPdf(BinaryPayload.FromBytes(encrypted), "secret", null, decrypted);
        Assert.False(DocPdfEncryptor.IsEncrypted(new MemoryStream(decrypted.ToArray())));
        Assert.Equal(2, PageCount(decrypted.ToArray()));
    }

    [Fact]
    public void A_wrong_password_is_refused()
    {
        byte[] encrypted = Encrypt(MakePdf(1), "secret");

        var ex = Assert.ThrowsAny<Exception>(() => DocPdfEncryptor.ReadSecuritySettings(new MemoryStream(encrypted), "wrong"));
        Assert.Contains("password", ex.Message);
    }

    [Fact]
    public void Convert_to_PdfA_then_read_and_verify_the_level()
    {
        // As DocPdfAManager.ConvertToPdfA does behind its licence check: the source XMP goes along.
        byte[] source = MakePdf(1);
        string sourceXmp = Gateway.GetPdfProperties(BinaryPayload.FromBytes(source), null).XmpMetadataXml;
        var converted = new MemoryStream();
        Gateway.ConvertPdfToPdfA(BinaryPayload.FromBytes(source), new PdfAConversionOptionsDto { PdfAConformanceLevel = "PdfA_2B", SourceXmpMetadataXml = sourceXmp }, converted);

        Assert.Equal(DocPdfAConformanceLevel.PdfA_2B, DocPdfAManager.GetPdfAConformanceLevel(new MemoryStream(converted.ToArray())));
        Assert.True(DocPdfAManager.VerifyPdfA(new MemoryStream(converted.ToArray()), new DocPdfAVerifyProperties { ConformanceLevel = DocPdfAConformanceLevel.PdfA_2B }));
        Assert.False(DocPdfAManager.VerifyPdfA(new MemoryStream(converted.ToArray()), new DocPdfAVerifyProperties { ConformanceLevel = DocPdfAConformanceLevel.PdfA_3A }));
    }

    [Fact]
    public void A_pdf_that_is_not_PdfA_has_no_level_and_fails_verification()
    {
        byte[] plain = MakePdf(1);

        Assert.Equal(DocPdfAConformanceLevel.None, DocPdfAManager.GetPdfAConformanceLevel(new MemoryStream(plain)));
        Assert.False(DocPdfAManager.VerifyPdfA(new MemoryStream(plain), new DocPdfAVerifyProperties { ConformanceLevel = DocPdfAConformanceLevel.PdfA_3B }));
    }

    [Fact]
    public void Attachments_are_added_and_read_back()
    {
        var withAttachment = new MemoryStream();
        using (var content = BinaryPayload.FromBytes(Encoding.UTF8.GetBytes("<invoice/>")))
            Gateway.AddPdfAttachments(BinaryPayload.FromBytes(MakePdf(1)), new[]
            {
                new PdfAttachmentDto { Filename = "invoice.xml", Description = "the invoice data", MimeType = "application/xml", Relationship = PdfAttachmentRelationshipDto.Data, Content = content }
            }, withAttachment);

        var (info, bytes) = Gateway.GetPdfAttachments(BinaryPayload.FromBytes(withAttachment.ToArray()), null).Single();
        Assert.Equal("invoice.xml", info.Filename);
        Assert.Equal("the invoice data", info.Description);
        Assert.Equal("application/xml", info.MimeType);
        Assert.Equal(PdfAttachmentRelationshipDto.Data, info.Relationship);
        Assert.Equal("<invoice/>", Encoding.UTF8.GetString(bytes));
    }

    [Fact]
    public void Properties_and_xmp_are_set_and_read_back()
    {
        var output = new MemoryStream();
        var properties = new PdfPropertiesDto { Title = "Invoice 42", Author = "Sales", CustomProperties = new[] { new PdfCustomPropertyDto { Name = "Client", Value = "Contoso" } } };
        // The XMP handler adds a property through the metadata manager.
        using (var callback = new XmpMetadataUpdateCallback(xml =>
        {
            XDocument xmp = XDocument.Parse(xml);
            DocPdfMetadataManager.CreateFrom(xmp).UpsertTextElement("http://ns.example/invoice/", "inv", "number", "42");
            return xmp.ToString();
        }))
            Gateway.SetPdfProperties(BinaryPayload.FromBytes(MakePdf(1)), properties, output, callback);

        DocPdfInformation read = DocPdfPropertyManager.GetProperties(new MemoryStream(output.ToArray()));
        Assert.Equal("Invoice 42", read.Properties.Title);
        Assert.Equal("Sales", read.Properties.Author);
        Assert.Equal("Contoso", read.Properties.CustomProperties.Single(p => p.Name == "Client").Value);
        Assert.Equal("42", read.XmpMetadata.Descendants(XNamespace.Get("http://ns.example/invoice/") + "number").Single().Value);
    }

    [Fact]
    public void Pages_are_converted_to_png_images()
    {
        var images = DocPdfToImageConverter.ConvertToImage(new MemoryStream(MakePdf(3)), new DocImageConversionOptions(DocImageFormat.Png) { ImageResolution = 72, StartPage = 2 });

        Assert.Equal(2, images.Count);
        Assert.All(images, image => Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, image.Take(4)));
    }

    [Fact]
    public void The_signature_appearance_preview_is_a_pdf_and_bad_appearances_are_refused()
    {
        var options = new DocPdfSignatureOptions { Reason = "Approval", Location = "Ljubljana" };
        options.SignatureAppearance.Visible = true;
        var preview = new MemoryStream();

        DocPdfSigner.GenerateSignatureAppearancePreview(preview, options, new DocSignatureAppearancePreviewOptions { SignerName = "Jane Doe" });
        Assert.Equal(1, PageCount(preview.ToArray()));

        options.SignatureAppearance.SignatureFontSize = 4;
        Assert.Throws<DocElectronicSignatureSignatureApperanceFontToSmallException>(() => DocPdfSigner.GenerateSignatureAppearancePreview(new MemoryStream(), options));
        options.SignatureAppearance.SignatureFontSize = 11;
        options.SignatureAppearance.SetSignaturePositionInMillimeters(5, 5, 33, 2);
        Assert.Throws<DocElectronicSignatureSignatureApperanceRectangleToSmallException>(() => DocPdfSigner.GenerateSignatureAppearancePreview(new MemoryStream(), options));
    }
}
