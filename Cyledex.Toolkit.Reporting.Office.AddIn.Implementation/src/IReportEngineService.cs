/*
 * Contract for generating a document from a flat OPC template string into a caller-supplied
 * stream, and for checking that preview data exists.
 */
using System.IO;

using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Office.AddIn;

public interface IReportEngineService
{
    ReportGenerationResult GenerateDocument(string flatOpcStringTemplate, Stream outputDocumentStream, SaveOptions saveOptions);

    /// <summary>
    /// The out parameter is nullable, so callers must handle a null data source.
    /// </summary>
    bool ValidateAllPreviewDataAvailable(out DataSource? dataSourceWithoutPreviewData);
}
