using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyledex.AX.Reporting;
using Cyledex.AX.Reporting.Engines;
using Cyledex.AX.Reporting.Engines.Caching;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Contracts.Licensing;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.IsolatedServices.Buffers;
using Legacy = Cyledex.AX.Services.Contracts.Documents.Legacy;
using NextGen = Cyledex.AX.Services.Contracts.Documents.NextGen;

namespace Cyledex.AX.Services.Documents
{
    /// <summary>
    /// The document engines, each running in its own isolated domain.
    /// </summary>
    internal enum DocumentsEngineType
    {
        Legacy,
        NextGen
    }

    /// <summary>
    /// The caller's side of the documents service: picks the engine and turns the service's
    /// payload results into bytes or streams.
    /// </summary>
    internal sealed class DocumentsServiceGateway
    {
        private readonly EngineDispatcher<Legacy.IDocumentsService, NextGen.IDocumentsService> _engines;
        private readonly EngineTypeResolver _engineTypeResolver;

        public DocumentsServiceGateway(EngineDispatcher<Legacy.IDocumentsService, NextGen.IDocumentsService> engines, EngineTypeResolver engineTypeResolver)
        {
            _engines = engines;
            _engineTypeResolver = engineTypeResolver;
        }

        public DocumentGenerationResultDto GenerateDocument(DocumentsEngineType engine, string executionId, BinaryPayload template, string dataSourcePackageXml,
            DocumentSaveOptionsDto saveOptions, ILabelProviderCallback labelProvider, IDocumentConverterCallback documentConverter, out byte[] document)
        {
            var result = new BufferingConsumer();
            DocumentGenerationResultDto dto = _engines.Dispatch(engine,
                s => s.GenerateDocument(executionId, template, dataSourcePackageXml, saveOptions, labelProvider, documentConverter, result),
                s => s.GenerateDocument(executionId, template, dataSourcePackageXml, saveOptions, labelProvider, documentConverter, result));
            document = result.Result;
            return dto;
        }

        public DocumentGenerationResultDto GenerateDocumentAsEmfImages(DocumentsEngineType engine, string executionId, BinaryPayload template, string dataSourcePackageXml,
            int? pageRangeFrom, int? pageRangeTo, ILabelProviderCallback labelProvider, out IReadOnlyList<byte[]> images)
        {
            var result = new BufferingConsumer();
            DocumentGenerationResultDto dto = _engines.Dispatch(engine,
                s => s.GenerateDocumentAsEmfImages(executionId, template, dataSourcePackageXml, pageRangeFrom, pageRangeTo, labelProvider, result),
                s => s.GenerateDocumentAsEmfImages(executionId, template, dataSourcePackageXml, pageRangeFrom, pageRangeTo, labelProvider, result));
            images = result.Results;
            return dto;
        }

        public void ConvertWord(DocumentsEngineType engine, BinaryPayload word, DocumentSaveOptionsDto saveOptions, Stream destination) =>
            _engines.Dispatch(engine, s => s.ConvertWord(word, saveOptions, new StreamSinkConsumer(destination)), s => s.ConvertWord(word, saveOptions, new StreamSinkConsumer(destination)));

        public void ConvertWordToHtml(DocumentsEngineType engine, BinaryPayload word, Stream destination) =>
            _engines.Dispatch(engine, s => s.ConvertWordToHtml(word, new StreamSinkConsumer(destination)), s => s.ConvertWordToHtml(word, new StreamSinkConsumer(destination)));

        public IReadOnlyList<byte[]> ConvertWordToImages(DocumentsEngineType engine, BinaryPayload word, DocWordImageOptionsDto options)
        {
            var result = new BufferingConsumer();
            _engines.Dispatch(engine, s => s.ConvertWordToImages(word, options, result), s => s.ConvertWordToImages(word, options, result));
            return result.Results;
        }

        public void ConcatenateWord(DocumentsEngineType engine, BinaryPayload[] documents, Stream destination) =>
            _engines.Dispatch(engine, s => s.ConcatenateWord(documents, new StreamSinkConsumer(destination)), s => s.ConcatenateWord(documents, new StreamSinkConsumer(destination)));

        public TemplateDocumentInfoDto InspectTemplate(DocumentsEngineType engine, BinaryPayload document) =>
            _engines.Dispatch(engine, s => s.InspectTemplate(document), s => s.InspectTemplate(document));

        public string ExtractSampleDataSource(DocumentsEngineType engine, BinaryPayload template) =>
            _engines.Dispatch(engine, s => s.ExtractSampleDataSource(template), s => s.ExtractSampleDataSource(template));

        public void PrintDocument(DocumentsEngineType engine, BinaryPayload word, PrintDocumentDto options) =>
            _engines.Dispatch(engine, s => s.PrintDocument(word, options), s => s.PrintDocument(word, options));

        /// <summary>
        /// Resets the defaults on every active engine.
        /// </summary>
        public void SetEngineDefaults()
        {
            foreach (DocumentsEngineType engine in _engineTypeResolver.ActiveEngines())
                _engines.Dispatch(engine, s => s.SetEngineDefaults(), s => s.SetEngineDefaults());
        }

        public bool HasEngineProperty(DocumentsEngineType engine, string propertyName) =>
            _engines.Dispatch(engine, s => s.HasEngineProperty(propertyName), s => s.HasEngineProperty(propertyName));

        public string GetEngineProperty(DocumentsEngineType engine, string propertyName) =>
            _engines.Dispatch(engine, s => s.GetEngineProperty(propertyName), s => s.GetEngineProperty(propertyName));

        /// <summary>
        /// Sets the property on every active engine; true when each of them took it.
        /// </summary>
        public bool SetEngineProperty(string propertyName, string value) =>
            _engineTypeResolver.ActiveEngines()
                .Select(engine => _engines.Dispatch(engine, s => s.SetEngineProperty(propertyName, value), s => s.SetEngineProperty(propertyName, value)))
                .ToList()
                .All(set => set);
    }
}

namespace Cyledex.AX.Services.Documents.Licensing
{
    internal sealed class LicenseServiceGateway
    {
        private readonly EngineDispatcher<Legacy.ILicenseService, NextGen.ILicenseService> _engines;

        public LicenseServiceGateway(EngineDispatcher<Legacy.ILicenseService, NextGen.ILicenseService> engines)
        {
            _engines = engines;
        }

        public LicenseDataDto ParseLicense(DocumentsEngineType engine, BinaryPayload license) =>
            _engines.Dispatch(engine, s => s.ParseLicense(license), s => s.ParseLicense(license));
    }
}

namespace Cyledex.AX.Services.Documents.Fonts
{
    /// <summary>
    /// Keeps each engine's fonts in step with the host's custom-font set: an engine reloads its
    /// fonts when the set's id changes, and failures are logged rather than thrown.
    /// </summary>
    internal sealed class FontServiceGateway
    {
        private readonly EngineDispatcher<Legacy.Fonts.IFontService, NextGen.Fonts.IFontService> _engines;
        private readonly IFontManagerVersionProvider _versionProvider;
        private readonly IFontLoadErrorLogger _errorLogger;
        private readonly ConcurrentDictionary<DocumentsEngineType, Guid> _loadedVersions = new ConcurrentDictionary<DocumentsEngineType, Guid>();

        public FontServiceGateway(EngineDispatcher<Legacy.Fonts.IFontService, NextGen.Fonts.IFontService> engines,
            IFontManagerVersionProvider versionProvider, IFontLoadErrorLogger errorLogger)
        {
            _engines = engines;
            _versionProvider = versionProvider;
            _errorLogger = errorLogger;
        }

        public bool IsValidFont(DocumentsEngineType engine, BinaryPayload font) =>
            _engines.Dispatch(engine, s => s.IsValidFont(font), s => s.IsValidFont(font));

        public string GetLoadedFontsReport(DocumentsEngineType engine) =>
            _engines.Dispatch(engine, s => s.GetLoadedFontsReport(), s => s.GetLoadedFontsReport());

        public long GetFontsLoadElapsedTime(DocumentsEngineType engine) =>
            _engines.Dispatch(engine, s => s.GetFontsLoadElapsedTime(), s => s.GetFontsLoadElapsedTime());

        /// <summary>
        /// Reloads the fonts of the given engines whether or not they are current; failures are thrown.
        /// </summary>
        public void LoadFonts(DocumentsEngineType[] engines)
        {
            Guid version = _versionProvider.GetCurrentVersionId();
            foreach (DocumentsEngineType engine in engines)
            {
                _engines.Dispatch(engine, s => s.ReloadFonts(), s => s.ReloadFonts());
                _loadedVersions[engine] = version;
            }
        }

        /// <summary>
        /// Reloads the engine's fonts only when the host's font set changed since its last load.
        /// </summary>
        public void EnsureFontsLoaded(DocumentsEngineType engine)
        {
            FontTarget target = engine == DocumentsEngineType.NextGen ? FontTarget.NextGenEngine : FontTarget.LegacyEngine;
            Guid version;
            try
            {
                version = _versionProvider.GetCurrentVersionId();
            }
            catch (Exception ex)
            {
                _errorLogger.LogFontSetReadFailure(target, ex);
                return;
            }

            if (_loadedVersions.TryGetValue(engine, out Guid loaded) && loaded == version)
                return;

            try
            {
                _engines.Dispatch(engine, s => s.ReloadFonts(), s => s.ReloadFonts());
                _loadedVersions[engine] = version;
            }
            catch (Exception ex)
            {
                _errorLogger.LogFontLoadFailure(target, ex);
            }
        }
    }
}

namespace Cyledex.AX.Services.Documents.XPath
{
    /// <summary>
    /// The caller's side of the XPath service of each engine.
    /// </summary>
    internal sealed class XPathServiceGateway
    {
        private readonly EngineDispatcher<Legacy.IXPathService, NextGen.IXPathService> _engines;

        public XPathServiceGateway(EngineDispatcher<Legacy.IXPathService, NextGen.IXPathService> engines)
        {
            _engines = engines;
        }

        public XPathSessionHandle CreateSession(DocumentsEngineType engine, string ddspXml, string cultureCode, XPathLabelCallback labelCallback) =>
            _engines.Dispatch(engine, s => s.CreateSession(ddspXml, cultureCode, labelCallback), s => s.CreateSession(ddspXml, cultureCode, labelCallback));

        public string Evaluate(DocumentsEngineType engine, XPathSessionHandle session, string dataSectionName, string xPathExpression) =>
            _engines.Dispatch(engine, s => s.Evaluate(session, dataSectionName, xPathExpression), s => s.Evaluate(session, dataSectionName, xPathExpression));

        public bool TryEvaluate(DocumentsEngineType engine, XPathSessionHandle session, string dataSectionName, string xPathExpression, out string result, out string errMsg)
        {
            string value = null, error = null;
            bool ok = _engines.Dispatch(engine,
                s => s.TryEvaluate(session, dataSectionName, xPathExpression, out value, out error),
                s => s.TryEvaluate(session, dataSectionName, xPathExpression, out value, out error));
            result = value;
            errMsg = error;
            return ok;
        }

        public bool Validate(DocumentsEngineType engine, XPathSessionHandle session) =>
            _engines.Dispatch(engine, s => s.Validate(session), s => s.Validate(session));

        public string GetDataSectionSchema(DocumentsEngineType engine, XPathSessionHandle session, string dataSectionName) =>
            _engines.Dispatch(engine, s => s.GetDataSectionSchema(session, dataSectionName), s => s.GetDataSectionSchema(session, dataSectionName));

        public void DisposeSession(DocumentsEngineType engine, XPathSessionHandle session) =>
            _engines.Dispatch(engine, s => s.DisposeSession(session), s => s.DisposeSession(session));
    }
}

namespace Cyledex.AX.Services.Documents.Pdf
{
    using Cyledex.AX.Services.Contracts.Documents.Pdf;

    /// <summary>
    /// The caller's side of the PDF service.
    /// </summary>
    internal sealed class PdfServiceGateway
    {
        private readonly IPdfService _pdfService;

        public PdfServiceGateway(IPdfService pdfService)
        {
            _pdfService = pdfService;
        }

        public byte[] ConcatenatePdf(BinaryPayload[] pdfDocuments) => Buffer(result => _pdfService.ConcatenatePdf(pdfDocuments, result));

        public byte[] ConcatenatePdfSharp(BinaryPayload[] pdfDocuments) => Buffer(result => _pdfService.ConcatenatePdfSharp(pdfDocuments, result));

        public IReadOnlyList<byte[]> ConvertPdfToImages(BinaryPayload pdf, PdfImageConversionOptionsDto options)
        {
            var result = new BufferingConsumer();
            _pdfService.ConvertPdfToImages(pdf, options, result);
            return result.Results;
        }

        public void ConvertPdfToPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options, Stream destination) =>
            _pdfService.ConvertPdfToPdfA(sourcePdf, options, new StreamSinkConsumer(destination));

        public bool VerifyPdfA(BinaryPayload sourcePdf, PdfAConversionOptionsDto options) => _pdfService.VerifyPdfA(sourcePdf, options);

        public bool IsDigitallySigned(BinaryPayload sourcePdf, string openPassword) => _pdfService.IsDigitallySigned(sourcePdf, openPassword);

        public string GetPdfAConformanceLevel(BinaryPayload sourcePdf) => _pdfService.GetPdfAConformanceLevel(sourcePdf);

        public void EncryptPdf(BinaryPayload sourcePdf, PdfEncryptionPropertiesDto properties, Stream destination) =>
            _pdfService.EncryptPdf(sourcePdf, properties, new StreamSinkConsumer(destination));

        public void DecryptPdf(BinaryPayload sourcePdf, string userPassword, string ownerPassword, Stream destination) =>
            _pdfService.DecryptPdf(sourcePdf, userPassword, ownerPassword, new StreamSinkConsumer(destination));

        public bool IsEncrypted(BinaryPayload sourcePdf) => _pdfService.IsEncrypted(sourcePdf);

        public PdfEncryptionPropertiesDto ReadPdfSecuritySettings(BinaryPayload sourcePdf, string openPassword) =>
            _pdfService.ReadPdfSecuritySettings(sourcePdf, openPassword);

        public PdfInformationDto GetPdfProperties(BinaryPayload sourcePdf, string openPassword) => _pdfService.GetPdfProperties(sourcePdf, openPassword);

        public void SetPdfProperties(BinaryPayload sourcePdf, PdfPropertiesDto properties, Stream destination, XmpMetadataUpdateCallback xmpCallback) =>
            _pdfService.SetPdfProperties(sourcePdf, properties, xmpCallback, new StreamSinkConsumer(destination));

        public void AddPdfAttachments(BinaryPayload sourcePdf, PdfAttachmentDto[] attachments, Stream destination) =>
            _pdfService.AddPdfAttachments(sourcePdf, attachments, new StreamSinkConsumer(destination));

        /// <summary>
        /// Each description paired with its content; the service sends the contents in the order of the descriptions.
        /// </summary>
        public IReadOnlyList<(PdfAttachmentInfoDto info, byte[] content)> GetPdfAttachments(BinaryPayload sourcePdf, string openPassword)
        {
            var contents = new BufferingConsumer();
            PdfAttachmentInfoDto[] infos = _pdfService.GetPdfAttachments(sourcePdf, openPassword, contents);
            return infos.Select((info, i) => (info, contents.Results[i])).ToList();
        }

        public void SignPdf(BinaryPayload sourcePdf, PdfSignatureOptionsDto options, SignatureProvider signatureProvider, Stream destination) =>
            _pdfService.SignPdf(sourcePdf, options, signatureProvider, new StreamSinkConsumer(destination));

        public void GenerateSignatureAppearancePreview(PdfSignatureOptionsDto options, string signerName, Stream destination) =>
            _pdfService.GenerateSignatureAppearancePreview(options, signerName, new StreamSinkConsumer(destination));

        private byte[] Buffer(Action<BinaryPayloadConsumer> call)
        {
            var result = new BufferingConsumer();
            call(result);
            return result.Result;
        }
    }
}
