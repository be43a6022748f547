using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Contracts.Documents.NextGen;

/// <summary>
/// Document engine contract for the next-gen isolated domain; its members mirror the legacy
/// contract.
/// </summary>
[ServiceContract(ServiceLifetime.Singleton)]
internal interface IDocumentsService
{
    /// <summary>
    /// Generates a document using the specified template and data source.
    /// </summary>
    /// <param name="executionId">A unique execution id. Used for logging.</param>
    /// <param name="template">The template document as binary payload</param>
    /// <param name="dataSourcePackageXml">
    /// The data source package XML. It specifies the actual values for the document form 
    /// parameters, report parameters and table header variables that will be used in the produced document.
    /// </param>
    /// <param name="saveOptions">The format and optional changes in the generated document</param>
    /// <param name="labelProvider">Method for resolving labels in D365FO.</param>
    /// <param name="result">The resulting document</param>
    /// <param name="documentConverter">Method that converts a Word document to the format given in <paramref name="saveOptions"/>.</param>
    /// <returns>Extended information about the document creation</returns>
    DocumentGenerationResultDto GenerateDocument(
        string executionId,
        BinaryPayload template,
        string dataSourcePackageXml,
        DocumentSaveOptionsDto saveOptions,
        ILabelProviderCallback labelProvider,
        IDocumentConverterCallback documentConverter,
        BinaryPayloadConsumer result);

    /// <summary>
    /// Generates a document and stores each page as an EMF image.
    /// </summary>
    /// <param name="executionId">A unique execution id. Used for logging.</param>
    /// <param name="template">The template document as binary payload</param>
    /// <param name="dataSourcePackageXml">
    /// The data source package XML. It specifies the actual values for the document form 
    /// parameters, report parameters and table header variables that will be used in the produced document.
    /// </param>
    /// <param name="pageRangeFrom">First page to be generated. If None, the first page will be used.</param>
    /// <param name="pageRangeTo">Last page to be generated. If None, the last page will be used.</param>
    /// <param name="labelProvider">Method for resolving labels in D365FO.</param>
    /// <param name="result">The result is EMF image with the page</param>
    /// <returns>Extended information about the document creation</returns>
    DocumentGenerationResultDto GenerateDocumentAsEmfImages(
        string executionId,
        BinaryPayload template,
        string dataSourcePackageXml,
        int? pageRangeFrom,
        int? pageRangeTo,
        ILabelProviderCallback labelProvider,
        BinaryPayloadConsumer result);

    /// <summary>
    /// Converts a Word document to the format given in <paramref name="saveOptions"/>.
    /// </summary>
    /// <param name="word">The Word document to process.</param>
    /// <param name="saveOptions">The format and optional changes in the generated document.</param>
    /// <param name="result">The processed document.</param>
    void ConvertWord(
        BinaryPayload word,
        DocumentSaveOptionsDto saveOptions,
        BinaryPayloadConsumer result);

    /// <summary>
    /// Converts a Word document to image format.
    /// </summary>
    /// <param name="word">The word document to process</param>
    /// <param name="options">Image options</param>
    /// <param name="result">The processed images</param>
    void ConvertWordToImages(
        BinaryPayload word,
        DocWordImageOptionsDto options,
        BinaryPayloadConsumer result);

    /// <summary>
    /// Concatenates multiple documents into a single Word file.
    /// </summary>
    /// <param name="documents">The documents to concatenate.</param>
    /// <param name="result">The resulting document.</param>
    void ConcatenateWord(
        BinaryPayload[] documents,
        BinaryPayloadConsumer result);

    /// <summary>
    /// Converts a Word document to HTML.
    /// </summary>
    /// <param name="word">The Word document to process.</param>
    /// <param name="result">The resulting document in HTML format.</param>
    void ConvertWordToHtml(
        BinaryPayload word,
        BinaryPayloadConsumer result);

    /// <summary>
    /// Inspects the document for parts that may depend on environment at the time of document generation, like printers and fonts.
    /// </summary>
    /// <param name="document">The Word document to process</param>
    /// <returns>The inspection result</returns>
    TemplateDocumentInfoDto InspectTemplate(BinaryPayload document);

    /// <summary>
    /// Extracts the sample data source from the document <paramref name="template"/>.
    /// </summary>
    /// <param name="template">The template document</param>
    /// <returns>The sample data source, as string</returns>
    string ExtractSampleDataSource(BinaryPayload template);
    
    /// <summary>
    /// Prints a Word document.
    /// </summary>
    /// <param name="word">Word document to be printed</param>
    /// <param name="options">Print options</param>
    void PrintDocument(BinaryPayload word, PrintDocumentDto options);

    /// <summary>
    /// Restores default Cyledex settings used for generating documents.
    /// </summary>
    void SetEngineDefaults();
    /// <summary>
    /// Check if the given Cyledex setting exists.
    /// </summary>
    bool HasEngineProperty(string propertyName);
    /// <summary>
    /// Gets the value of a Cyledex setting.
    /// </summary>
    string GetEngineProperty(string propertyName);
    /// <summary>
    /// Sets the value of a Cyledex setting.
    /// </summary>
    bool SetEngineProperty(string propertyName, string value);
}
