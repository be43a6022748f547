using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Execution.PowerFx;
using Cyledex.Toolkit.Reporting.Execution.XPath;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Excel.Execution;

/// <summary>
/// A class for creating spreadsheets.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
public class SpreadsheetGenerator
{
    private LabelResolveHandler _labelResolveHandler;

    private bool _writeDiagnosticsToSpreadsheet;

    private Dictionary<string, object> _dataSources = new Dictionary<string, object>();

    /// <summary>
    /// Initializes a new instance of the <see cref="SpreadsheetGenerator"/> class.
    /// </summary>
    public SpreadsheetGenerator()
    {}

    /// <summary>
    /// Represents an event that can be handled to specify the value of cell labels.
    /// </summary>
    public event LabelResolveHandler LabelResolve
    {
        // Subscribers are combined by swapping the delegate with Interlocked.Exchange instead of a
        // plain field-like event.
        add => Interlocked.Exchange(ref _labelResolveHandler, (LabelResolveHandler)Delegate.Combine(_labelResolveHandler, value));
        remove => Interlocked.Exchange(ref _labelResolveHandler, (LabelResolveHandler)Delegate.Remove(_labelResolveHandler, value));
    }

    /// <summary>
    /// Gets or sets a value indicating whether to write generation diagnostics to the current Excel spreadsheet.
    /// </summary>
    public bool WriteDiagnosticsToSpreadsheet
    {
        get => _writeDiagnosticsToSpreadsheet;
        set => _writeDiagnosticsToSpreadsheet = value;
    }

    /// <summary>
    /// Processes a template spreadsheet stream and writes the result to a specified output stream.
    /// </summary>
    /// <param name="templateSpreadsheetStream">A template spreadsheet (.xlsx) used for generation.</param>
    /// <param name="generatedSpreadsheetStream">The stream the generated spreadsheet is written to. It must be readable, writable and seekable.</param>
    /// <returns>An instance of <see cref="SpreadsheetGenerationResult"/> representing the result of the operation.</returns>
    public SpreadsheetGenerationResult GenerateSpreadsheet(System.IO.Stream templateSpreadsheetStream,
        System.IO.Stream generatedSpreadsheetStream)
    {
        // These checks run before any template work, so a bad output stream fails without reading
        // the template.
        if (!generatedSpreadsheetStream.CanRead)
            throw new ArgumentException($"{nameof(generatedSpreadsheetStream)} must be readable");
        if(!generatedSpreadsheetStream.CanWrite)
            throw new ArgumentException($"{nameof(generatedSpreadsheetStream)} must be writable");

        if (!generatedSpreadsheetStream.CanSeek)
            throw new ArgumentException($"{nameof(generatedSpreadsheetStream)} must be seekable");

        // Loading reads the template stream, so its position is saved and restored so that the
        // later CopyTo copies the whole template again.
        var originalTemplateStreamPosition = templateSpreadsheetStream.Position;
        var template = LoadTemplate(templateSpreadsheetStream);
        templateSpreadsheetStream.Position = originalTemplateStreamPosition;

        var engine = GetTemplateExecutionEngine(template);
        // Engine label events are forwarded through this generator, so subscribers see this
        // generator as the sender.
        engine.LabelResolve += HandleTemplateLabelResolve;

        var executionContext = engine.Execute();

        //use output file for input template
        templateSpreadsheetStream.CopyTo(generatedSpreadsheetStream);

        // The document is opened for editing on the output stream, which is why that stream must
        // be readable, writable and seekable.
        using var generatedDocument = SpreadsheetDocument.Open(generatedSpreadsheetStream, true);
        return Generate(generatedDocument, executionContext);
    }

    private ExecutionEngine GetTemplateExecutionEngine(ExcelReportTemplate template)
    {
        ExecutionEngine engine;
        // Only XPath and PowerFx are handled; any other scripting language throws before
        // execution.
        switch (template.GetScriptingLanguage())
        {
            case ScriptingLanguage.XPath:
                engine = new XPathTemplateExecutionEngine(template, _dataSources);
                break;
            case ScriptingLanguage.PowerFx:
                engine = new PowerFxTemplateExecutionEngine(template, _dataSources);
                break;
            default:
                throw new InvalidValueException<ScriptingLanguage>(template.GetScriptingLanguage());
        }

        return engine;
    }

    private SpreadsheetGenerationResult Generate(SpreadsheetDocument generatedDocument, TemplateExecutionContext executionContext)
    {
        var generator = new SpreadsheetCalculationChainWriter(generatedDocument, executionContext);
        // Model data is cleared and removed from the generated document before it is saved.
        generator.ClearAndRemoveModelData();

        generatedDocument.Save();

        return new SpreadsheetGenerationResult(executionContext.GetDiagnostics());
    }

    private ExcelReportTemplate LoadTemplate(System.IO.Stream templateSpreadsheetStream)
    {
        // Only the first diagnostic's message goes into the exception; if there is none, the
        // message ends after the colon.
        if (!ExcelReportTemplate.TryLoad(templateSpreadsheetStream, out ExcelReportTemplate template, out var diagnostics))
            throw new Exception("Excel template is not valid: " + diagnostics.FirstOrDefault()?.Message);

        return template;
    }

    /// <summary>
    /// Set the value of the data source.
    /// </summary>
    /// <param name="dataSourceName">The name of the data source.</param>
    /// <param name="value">The value of the data source.</param>
    public void SetDataSourceValue(string dataSourceName, object value)
    {
        // Setting an existing name replaces its value; sources are passed to engines created
        // afterwards.
        _dataSources[dataSourceName] = value;
    }

    private void HandleTemplateLabelResolve(object sender, LabelResolveEventArgs e)
    {
        // Nothing happens when no handler is subscribed.
        _labelResolveHandler?.Invoke(this, e);
    }
}
