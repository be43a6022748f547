using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml.Linq;
using ImagingMetafile = System.Drawing.Imaging.Metafile;
using ImagingGraphics = System.Drawing.Graphics;
using ImagingBitmap = System.Drawing.Bitmap;
using System.Web.Hosting;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Licensing;
using Cyledex.AX.Logging;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.AX.Services.Documents;
using Cyledex.AX.Documents;
using Cyledex.IsolatedServices.Buffers;
using SystemIOMemoryStream = System.IO.MemoryStream;


namespace Cyledex.AX.Reporting
{
    /// <summary>
    /// Helper methods for accessing the Cyledex.AX.Reporting engine.
    /// </summary>
    public static class ReportEngineHelper
    {
        /// <summary>
        /// Holds the value for the "DocumentConversionTimeout" property. It lives only in this
        /// process and is never sent to the engine. It starts at 0 and is set to 180 by the static
        /// constructor.
        /// </summary>
        private static int defaultConversionTimeout;

        /// <summary>
        /// Runs once, on first use of any member of this class, and pushes the engine defaults and
        /// the 180 conversion timeout before anything else runs. The call resolves the documents
        /// service through the Bootstrapper, so that container must already be set up. If this
        /// throws, the runtime wraps the error in a TypeInitializationException, and every later
        /// use of the class fails the same way.
        /// </summary>
        static ReportEngineHelper()
        {
            InitializeEngineSettings();
        }

        internal static int GetDefaultConversionTimeout() => defaultConversionTimeout;

        private static void SetDefaultConversionTimeout(int value) => defaultConversionTimeout = value;

        /// <summary>Lock object for ReportEngine.</summary>
        public static readonly object engineSettingsLock = new object();

        /// <summary>
        /// Returns the documents service gateway.
        /// </summary>
        private static DocumentsServiceGateway GetDocumentsService() => Bootstrapper.GetService<DocumentsServiceGateway>();

        private static EngineTypeResolver GetEngineTypeResolver() => Bootstrapper.GetService<EngineTypeResolver>();

        private static DocumentsEngineType GetManipulationEngine() => GetEngineTypeResolver().ForManipulation();

        /// <summary>
        /// Runs the static constructor now, so the engine defaults are pushed at session start and a
        /// failure shows there.
        /// </summary>
        internal static void Initialize()
        {
        }

        internal static void InitializeEngineSettings()
        {
            ResetDefaultEngineSettings();
        }

        /// <summary>
        /// Extracts a sample data source (report schema and data) from a template package.
        /// </summary>
        /// <param name="templateStream">A <c>Stream</c> object that contains the template package.</param>
        /// <returns>An <c>XDocument</c> object that represents the sample data source.</returns>
        public static XDocument ExtractSampleDataSource(Stream templateStream)
        {
            EngineSelection engineHandle = null;
            try
            {
                // The validation sits inside the try, so an invalid stream is logged by the
                // general catch below. engineHandle is still null at that point, so the finally
                // block must allow for null.
                templateStream.ThrowIfNullOrEmtpy(nameof(templateStream), nameof(ExtractSampleDataSource));
                engineHandle = ReportEngineHelper.GetEngineTypeResolver().OpenForInspection(templateStream);
                
                string sampleDataSource;
                // Reads from the stream returned by OpenForInspection, not from templateStream
                // directly, so the resolver's handle must stay open until this block has finished.
                using (var templateStreamHandle = BinaryPayload.FromStream(engineHandle.Stream, AccessPattern.RandomRead))
                    sampleDataSource = GetDocumentsService().ExtractSampleDataSource(engineHandle.Engine, templateStreamHandle);
                
                return XDocument.Parse(sampleDataSource);
            }
            catch (TemplateFileFormatException ex)
            {
                throw new FileFormatException(ex.Message, ex);
            }
            catch (Exception ex)
            {
                // This method takes no execution ID, so each logged failure gets a fresh GUID.
                // That GUID is not returned to the caller.
                string executionId = Guid.NewGuid().ToString();
                DocAxLogManager.GetInstance().LogException(executionId, ex);
                throw;
            }
            finally
            {
                // Runs on success and on failure, which releases the inspection handle even when
                // parsing the XML throws.
                engineHandle?.Dispose();
            }
        }

        /// <summary>
        /// Generates a document.
        /// </summary>
        /// <param name="executionId">Unique ID of the current execution.</param>
        /// <param name="template">Specifies the template package used for document generation.</param>
        /// <param name="dataSourcePackageXml">Specifies the data source package which will be used for document generation.</param>
        /// <param name="saveOptions">Specifies the document save options.</param>
        /// <param name="labelProvider">Specifies the label provider used for document generation.</param>
        /// <param name="customDocumentConverter">Specifies the non-default document converter to be used when generating the document.</param>
        /// <returns>Returns the document generation result.</returns>
        public static DocumentGenerationResult GenerateDocument(
            string executionId,
            byte[] template,
            string dataSourcePackageXml,
            DocSaveOptions saveOptions,
            ILabelProvider labelProvider,
            IDocumentConverter customDocumentConverter = null)
        {
            return GenerateDocument(executionId, template, dataSourcePackageXml, saveOptions, labelProvider, customDocumentConverter, null);
        }

        /// <summary>
        /// Callers that have already resolved the engine pass in generationSelection, so the
        /// template is not inspected twice. Passing null makes the method resolve the engine
        /// itself.
        /// </summary>
        private static DocumentGenerationResult GenerateDocument(
                string executionId,
                byte[] template,
                string dataSourcePackageXml,
                DocSaveOptions saveOptions,
                ILabelProvider labelProvider,
                IDocumentConverter customDocumentConverter,
                GenerationSelection generationSelection)
        {
            byte[] diagnosticReport;
            try
            {
                // The license check comes before argument validation, so an unlicensed call fails
                // even when its arguments are invalid.
                DocFullEditionFeature.GenerateDocument.CheckLicense();
                template.ThrowIfNullOrEmtpy(nameof(template), nameof(GenerateDocument));
                dataSourcePackageXml.ThrowIfNullOrEmpty(nameof(dataSourcePackageXml), nameof(GenerateDocument));
                saveOptions.ThrowIfNull(nameof(saveOptions), nameof(GenerateDocument));
                generationSelection ??= ReportEngineHelper.GetEngineTypeResolver().ResolveForGeneration(template);
                
                // A null provider or converter is passed on as a null callback instead of being
                // wrapped.
                var labelProviderCallback = labelProvider == null ? null : new LabelProviderCallbackBridge(labelProvider);
                var documentConverterCallback = customDocumentConverter == null ? null : new DocumentConverterCallbackBridge(customDocumentConverter);
                using (BinaryPayload templateHandle = BinaryPayload.FromBytes(template, AccessPattern.RandomRead))
                    return GetDocumentsService()
                        .GenerateDocument(generationSelection.Engine, executionId, templateHandle, dataSourcePackageXml, DocumentGenerationDtoMapper.ToDto(saveOptions), labelProviderCallback, documentConverterCallback, out diagnosticReport)
                        .ToDocumentGenerationResult(diagnosticReport, generationSelection);
            }
            catch (Exception ex)
            {
                // Logs under the caller's execution ID and rethrows the original exception
                // unchanged. GenerateAndPrintDocument depends on this, so it does not wrap
                // generation failures.
                DocAxLogManager.GetInstance().LogException(executionId, ex);
                throw;
            }
        }
        /// <summary>
        /// Generates a multi-page EMF image (EMF+ document) from an RDL template package.
        /// </summary>
        /// <param name="executionId">Unique ID of the current execution.</param>
        /// <param name="template">Specifies the RDL template package used for document generation.</param>
        /// <param name="dataSourcePackageXml">Specifies the data source package which will be used for document generation.</param>
        /// <param name="pageRange">Specifies a range of pages in the generated document to convert to EMF images.</param>
        /// <param name="labelProvider">Specifies the label provider used for document generation.</param>
        /// <returns>Returns the document generation result.</returns>
        public static DocumentGenerationResult GenerateDocumentAsEmfImages(
            string executionId,
            byte[] template,
            string dataSourcePackageXml,
            PageRange pageRange,
            ILabelProvider labelProvider)
        {
            IReadOnlyList<byte[]> emfImages;
            try
            {
                DocFullEditionFeature.GenerateDocument.CheckLicense();
                template.ThrowIfNullOrEmtpy(nameof(template), nameof(GenerateDocumentAsEmfImages));
                dataSourcePackageXml.ThrowIfNullOrEmpty(nameof(dataSourcePackageXml), nameof(GenerateDocumentAsEmfImages));
                var labelProviderCallback = labelProvider == null ? null : new LabelProviderCallbackBridge(labelProvider);
                var generationSelection = ReportEngineHelper.GetEngineTypeResolver().ResolveForGeneration(template);
                using (BinaryPayload templateHandle = BinaryPayload.FromBytes(template, AccessPattern.RandomRead))
                    return GetDocumentsService()
                        .GenerateDocumentAsEmfImages(generationSelection.Engine, executionId, templateHandle, dataSourcePackageXml, pageRange?.From, pageRange?.To, labelProviderCallback, out emfImages)
                        .ToDocumentGenerationResult(emfImages, generationSelection);
            }
            catch (Exception ex)
            {
                DocAxLogManager.GetInstance().LogException(executionId, ex);
                // Every failure is wrapped, including license and argument errors, so callers see
                // the conversion message and have to read InnerException to find the cause.
                throw new Exception(Messages.ReportEngineConvertToEmfOutputFailed, ex);
            }
        }

        /// <summary>
        /// Generates a document and then prints it.
        /// </summary>
        /// <param name="executionId">Unique ID of the current execution.</param>
        /// <param name="template">Specifies the template package used for document generation.</param>
        /// <param name="dataSourcePackageXml">Specifies the data source package which will be used for document generation.</param>
        /// <param name="labelProvider">Specifies the label provider used for document generation.</param>
        /// <param name="printerName">Specifies the name of the printer to use for printing.</param>
        /// <param name="pageRange">Specifies the range of pages to print.</param>
        /// <param name="copyCount">Specifies the number of copies to print.</param>
        /// <param name="duplexing">Specifies whether to print on both sides of the paper.</param>
        /// <param name="collate">Specifies whether to collate the printed copies.</param>
        /// <returns>Returns the document generation result.</returns>
        public static DocumentGenerationResult GenerateAndPrintDocument(
            string executionId,
            byte[] template,
            string dataSourcePackageXml,
            ILabelProvider labelProvider,
            string printerName,
            PageRange pageRange,
            int copyCount,
            bool duplexing,
            bool collate)
        {
            GenerationSelection generationSelection;
            try 
            {
                // Resolves the engine first, so generation and printing both use the engine chosen
                // for this template. Failures here are logged and rethrown unwrapped.
                template.ThrowIfNullOrEmtpy(nameof(template), nameof(GenerateAndPrintDocument));
                generationSelection = ReportEngineHelper.GetEngineTypeResolver().ResolveForGeneration(template);
            }
            catch (Exception ex)
            {
                DocAxLogManager.GetInstance().LogException(executionId, ex);
                throw;
            }

            // The document is always generated as Word for printing. It is not wrapped in a try
            // here, because GenerateDocument already logs and rethrows its own failures.
            var documentGenerationResult = GenerateDocument(executionId, template, dataSourcePackageXml, DocSaveOptions.SaveAsWord(), labelProvider, null, generationSelection);

            try
            {
                // Only failures during printing get the print-failed message. A generation failure
                // above reaches the caller as its original exception.
                PrintDocument(generationSelection.Engine, documentGenerationResult.ResultAsGeneratedDocumentByteArray, printerName, pageRange, copyCount, duplexing, collate);
            }
            catch (Exception ex)
            {
                DocAxLogManager.GetInstance().LogException(executionId, ex);
                throw new Exception(Messages.ReportEngineDocumentPrintFailed, ex);
            }
             
            return documentGenerationResult;
        }

        /// <summary>
        /// Sends a generated document to a printer.
        /// </summary>
        /// <param name="executionId">Unique ID of the current execution.</param>
        /// <param name="document">Specifies the generate document to print.</param>
        /// <param name="printerName">Specifies the name of the printer to use for printing.</param>
        /// <param name="pageRange">Specifies the range of pages to print.</param>
        /// <param name="copyCount">Specifies the number of copies to print.</param>
        /// <param name="duplexing">Specifies whether to print on both sides of the paper.</param>
        /// <param name="collate">Specifies whether to collate the printed copies.</param>
        public static void PrintDocument(string executionId, byte[] document, string printerName, PageRange pageRange, int copyCount, bool duplexing, bool collate)
        {
            try
            {
                // A document that is already generated carries no template to resolve an engine
                // from, so the manipulation engine prints it.
                PrintDocument(GetManipulationEngine(), document, printerName, pageRange, copyCount, duplexing, collate);
            }
            catch (Exception ex)
            {
                DocAxLogManager.GetInstance().LogException(executionId, ex);
                throw new Exception(Messages.ReportEngineDocumentPrintFailed, ex);
            }
        }

        private static void PrintDocument(DocumentsEngineType engine, byte[] document, string printerName, PageRange pageRange, int copyCount, bool duplexing, bool collate)
        {
            // A null pageRange leaves both bounds null. copyCount, duplexing and collate are
            // passed through without checks.
            var printOptions = new PrintDocumentDto
            {
                PrinterName = printerName,
                PageRangeFrom = pageRange?.From,
                PageRangeTo = pageRange?.To,
                CopyCount = copyCount,
                Duplexing = duplexing,
                Collate = collate,
            };

            using (var documentHandle = BinaryPayload.FromBytes(document, AccessPattern.RandomRead))
                GetDocumentsService().PrintDocument(engine, documentHandle, printOptions);
        }

        /// <summary>
        /// Resets the default Cyledex.AX.Reporting engine settings.
        /// </summary>
        public static void ResetDefaultEngineSettings()
        {
            GetDocumentsService().SetEngineDefaults();
            // Puts the local timeout back in step with the engine reset above. HasProperty,
            // GetProperty and SetProperty read and write this value instead of an engine property.
            ReportEngineHelper.SetDefaultConversionTimeout(180);
        }

        private static string EnsureViewerReportsDirectory()
        {
            // MapPath needs a hosting environment, so this only works inside an ASP.NET
            // application.
            string tempPath = HostingEnvironment.MapPath("/Cyledex/ViewerReports");

            // Create the directory if it does not exist
            if (!Directory.Exists(tempPath))
            {
                // CreateDirectory does nothing if the directory already exists, so a directory
                // created between the check and this call does not make it fail.
                Directory.CreateDirectory(tempPath);
            }
            return tempPath;
        }

        private static void CreateViewerReportPaths(out string uniqueTempFilePath, out string returnPath)
        {
            EnsureViewerReportsDirectory();

            // Returns an application-relative virtual path, which MapPath then turns into a
            // physical file path. The timestamp uses local time, and the GUID keeps names unique
            // when two reports are created in the same second. For example:
            // /Cyledex/ViewerReports/Report_2020-01-31_14-05-09_<guid>.pdf.
            returnPath = "/Cyledex/ViewerReports/Report_" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "_" + Guid.NewGuid().ToString() + ".pdf";
            uniqueTempFilePath = HostingEnvironment.MapPath(returnPath);
        }

        private static void GetDefaultMetafileDpi(out float dpiX, out float dpiY)
        {
            //Create a dummy image and graphics to calculate the default dpi
            using (ImagingBitmap bmp = new ImagingBitmap(16, 16))
            using (ImagingGraphics bmpGraphics = ImagingGraphics.FromImage(bmp))
            {
                // A Metafile needs a reference device context, which is taken from a small
                // bitmap's Graphics. The bitmap's size does not affect the DPI that is read.
                using (SystemIOMemoryStream ms = new SystemIOMemoryStream())
                using (ImagingMetafile mf = new ImagingMetafile(ms, bmpGraphics.GetHdc()))
                {
                    dpiX = mf.GetMetafileHeader().DpiX;
                    dpiY = mf.GetMetafileHeader().DpiY;
                }
                // The device context is released only after the metafile using it has been
                // disposed, and it is released while the Graphics that issued it still exists.
                bmpGraphics.ReleaseHdc();
            }
        }

        /// <summary>
        /// This members contains constants for XML namespaces and names that are used in the
        /// XML parts of template, data and preview packages.
        /// </summary>
        public static class XN
        {
            internal static class general_ns
            {
                /// <summary>
                /// Names the "schema" element in the XML Schema namespace. It is different from
                /// dsp.schema, which has the same local name in the data source package namespace.
                /// </summary>
                public static readonly XName schema = XNamespace.Get("http://www.w3.org/2001/XMLSchema").GetName(nameof(schema));
            }

            /// <summary>
            /// Specifies names and namespaces that are used in the data source package schema.
            /// </summary>
            public static class dsp
            {
                /// <summary>
                /// string that represents the default XML namespace for the data source package.
                /// </summary>
                public const string _ = "http://schemas.cyledex.com/dynamics-ax/data-source-packages";

                /// <summary>
                /// Specifies the XName for the dataSourcePackage element in the data source package namespace.
                /// </summary>
                public static readonly XName dataSourcePackage = XNamespace.Get(_).GetName("dataSourcePackage");

                #region SystemInfo element

                /// <summary>
                /// Specifies the XName for the systemInfo element in the data source package namespace.
                /// </summary>
                public static readonly XName systemInfo = XNamespace.Get(_) + "systemInfo";

                #region Flavour element

                /// <summary>
                /// Specifies the XName for the flavour element in the data source package namespace.
                /// </summary>
                public static readonly XName _flavour = XNamespace.Get(_) + "flavour";

                #endregion Flavour element

                #region Reporting section

                /// <summary>
                /// Specifies the XName for the reporting element in the data source package namespace.
                /// </summary>
                public static readonly XName reporting = XNamespace.Get(_) + "reporting";

                /// <summary>
                /// Specifies the XName for the reportId attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _reportId = XNamespace.Get(_) + "reportId";

                /// <summary>
                /// Specifies the XName for the reportGroupId attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _reportGroupId = XNamespace.Get(_) + "reportGroupId";

                /// <summary>
                /// Specifies the XName for the dsProviderClassName attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _dsProviderClassName = XNamespace.Get(_) + "dsProviderClassName";

                /// <summary>
                /// Specifies the XName for the erModelMappingGuid attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _erModelMappingGuid = XNamespace.Get(_) + "erModelMappingGuid";

                /// <summary>
                /// Specifies the XName for the erModelMappingName attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _erModelMappingName = XNamespace.Get(_) + "erModelMappingName";

                /// <summary>
                /// Specifies the XName for the erDataModelGuid attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _erDataModelGuid = XNamespace.Get(_) + "erDataModelGuid";

                /// <summary>
                /// Specifies the XName for the erDataModelName attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _erDataModelName = XNamespace.Get(_) + "erDataModelName";

                /// <summary>
                /// Specifies the XName for the erSolutionGuid attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _erSolutionGuid = XNamespace.Get(_) + "erSolutionGuid";

                /// <summary>
                /// Specifies the XName for the erSolutionName attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _erSolutionName = XNamespace.Get(_) + "erSolutionName";

                /// <summary>
                /// Specifies the XName for the dataSourceType attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _dataSourceType = XNamespace.Get(_) + "dataSourceType";

                #endregion Reporting section

                #endregion SystemInfo element

                #region Languages element

                /// <summary>
                /// Specifies the XName for the languages element in the data source package namespace.
                /// </summary>
                public static readonly XName languages = XNamespace.Get(_) + "languages";

                /// <summary>
                /// Specifies the XName for the language element in the data source package namespace.
                /// </summary>
                public static readonly XName language = XNamespace.Get(_) + "language";

                /// <summary>
                /// Specifies the XName for the design element in the data source package namespace.
                /// </summary>
                public static readonly XName design = XNamespace.Get(_) + "design";

                /// <summary>
                /// Specifies the XName for the cultureName attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _cultureName = XNamespace.Get(_) + "cultureName";

                #region DataSections element

                /// <summary>
                /// Specifies the XName for the dataSections element in the data source package namespace.
                /// </summary>
                public static readonly XName dataSections = XNamespace.Get(_) + "dataSections";

                /// <summary>
                /// Specifies the XName for the dataSection element in the data source package namespace.
                /// </summary>
                public static readonly XName dataSection = XNamespace.Get(_) + "dataSection";

                /// <summary>
                /// Specifies the XName for the type attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _type = XNamespace.Get(_) + "type";

                #region Labels element

                /// <summary>
                /// Specifies the XName for the labels element in the data source package namespace.
                /// </summary>
                public static readonly XName labels = XNamespace.Get(_) + "labels";

                /// <summary>
                /// Specifies the XName for the label element in the data source package namespace.
                /// </summary>
                public static readonly XName label = XNamespace.Get(_) + "label";

                /// <summary>
                /// Specifies the XName for the text attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _text = XNamespace.Get(_) + "text";

                /// <summary>
                /// Specifies the XName for the language attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _language = XNamespace.Get(_) + "language";

                /// <summary>
                /// Specifies the XName for the code attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _code = XNamespace.Get(_) + "code";

                /// <summary>
                /// Specifies the XName for the name attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _name = XNamespace.Get(_) + "name";

                /// <summary>
                /// Specifies the XName for the section attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _section = XNamespace.Get(_) + "section";

                #endregion Labels element

                /// <summary>
                /// Specifies the XName for the text element in the data source package namespace.
                /// </summary>
                public static readonly XName text = XNamespace.Get(_) + "text";

                /// <summary>
                /// Specifies the XName for the value attribute in the data source package namespace.
                /// </summary>
                public static readonly XName _value = XNamespace.Get(_) + "value";

                #endregion DataSections element

                #endregion Languages element

                /// <summary>
                /// Specifies the XName for the data element in the data source package namespace.
                /// </summary>
                public static readonly XName data = XNamespace.Get(_) + "data";

                /// <summary>
                /// Specifies the XName for the schema element in the data source package namespace.
                /// This element contains the inline report schema.
                /// </summary>
                public static readonly XName schema = XNamespace.Get(_) + "schema";
            }
        }

        #region Properties

        /// <summary>
        /// Gets or sets properties version.
        /// </summary>
        public static Guid PropertiesVersion { get; set; } = Guid.Empty;

        /// <summary>
        /// Determines whether there is an engine property with a given name.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>Returns true if there is an engine property with a given name.</returns>
        public static bool HasProperty(string propertyName)
        {
            // This name is answered locally and never passed to the engine. The comparison is
            // ordinal and case-sensitive, so any other spelling goes to the engine.
            if (propertyName == "DocumentConversionTimeout") 
                return true;
            // Every other name is looked up on the manipulation engine, whichever engine generates
            // documents.
            return ReportEngineHelper.GetDocumentsService().HasEngineProperty(ReportEngineHelper.GetManipulationEngine(), propertyName);
        }

        /// <summary>
        /// Returns the value of an engine property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>Returns the value of the engine property.</returns>
        public static string GetProperty(string propertyName)
        {
            if (propertyName == "DocumentConversionTimeout")
                return GetDefaultConversionTimeout().ToString();
            return GetDocumentsService().GetEngineProperty(GetManipulationEngine(), propertyName);
        }

        /// <summary>Sets the engine property with a given name to a new value.</summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="value">The new value of the property.</param>
        /// <returns>Returns true if the engine property is successfully set to the new value.</returns>
        public static bool SetProperty(string propertyName, string value)
        {
            if (propertyName == "DocumentConversionTimeout")
            {
                try
                {
                    // Int32.Parse throws on null, non-numeric or out-of-range text, and the catch
                    // turns each of these into false. The stored timeout then keeps its previous
                    // value.
                    SetDefaultConversionTimeout(Int32.Parse(value));
                }
                catch
                {
                    return false;
                }
                return true;
            }
            // Unlike HasProperty and GetProperty, this call passes no engine type to the service.
            return GetDocumentsService().SetEngineProperty(propertyName, value);
        }

        #endregion Properties
    }
}
