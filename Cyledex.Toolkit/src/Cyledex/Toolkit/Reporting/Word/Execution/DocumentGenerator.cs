using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Execution.PowerFx;
using Cyledex.Toolkit.Reporting.Execution.XPath;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.Word.Model;
using Cyledex.Toolkit.Reporting.Word.Model.TemplateModelData;
using DataObjectElement = Cyledex.Toolkit.Reporting.Model.DataObjects.Element;

namespace Cyledex.Toolkit.Reporting.Word.Execution
{
    /// <summary>
    /// Generates documents from Word templates: the template's elements (content controls) are
    /// filled with the values of the data sources.
    /// </summary>
    [ComVisible(true)]
    public class DocumentGenerator
    {
        private readonly Dictionary<string, object> _dataSources = new Dictionary<string, object>();
        private LabelResolveHandler _labelResolveHandler;
        private WordTemplate _previewTemplate;

        /// <summary>Initializes a new instance of the <see cref="DocumentGenerator"/> class.</summary>
        public DocumentGenerator()
        {
        }

        /// <summary>Raised for each label element to ask for the translation of its label.</summary>
        public event LabelResolveHandler LabelResolve
        {
            add => Interlocked.Exchange(ref _labelResolveHandler, (LabelResolveHandler)Delegate.Combine(_labelResolveHandler, value));
            remove => Interlocked.Exchange(ref _labelResolveHandler, (LabelResolveHandler)Delegate.Remove(_labelResolveHandler, value));
        }

        /// <summary>Whether the diagnostics of the generation are appended to the generated document.</summary>
        public bool WriteDiagnosticsToDocument { get; set; }

        /// <summary>Sets the value of a data source (XML for XPath templates, an HDM value or object for Power Fx ones).</summary>
        public void SetDataSourceValue(string dataSourceName, object value)
        {
            _dataSources[dataSourceName] = value;
        }

        /// <summary>
        /// A generator for previews of a template being edited: the model data is taken from
        /// <paramref name="template"/> rather than from the document.
        /// </summary>
        public static DocumentGenerator CreateForPreviewGeneration(WordTemplate template, List<(string, object)> dataSourceValues)
        {
            var generator = new DocumentGenerator { _previewTemplate = template ?? throw new ArgumentNullException(nameof(template)) };
            foreach ((string name, object value) in dataSourceValues)
                generator.SetDataSourceValue(name, value);
            return generator;
        }

        /// <summary>
        /// Generates a document from the template in <paramref name="templateStream"/> (a .docx
        /// with the template model data) into <paramref name="outputStream"/>.
        /// </summary>
        public DocumentGenerationResult GenerateDocument(Stream templateStream, Stream outputStream, SaveOptions saveOptions)
        {
            using (var working = new MemoryStream())
            {
                templateStream.CopyTo(working);
                working.Position = 0;
                ReportTemplate template;
                using (WordprocessingDocument document = WordprocessingDocument.Open(working, false))
                {
                    if (!WordModelDataManager.TryGetModelData(document, out ModelData modelData))
                        throw new Exception("The document has no template model data.");
                    ModelDataDeserializationResult result = modelData.Load();
                    Office.Model.TemplateModelData.Diagnostic error = result.Diagnostics.FirstOrDefault(d => d.Severity == Reporting.DiagnosticSeverity.Error);
                    if (error != null)
                        throw new Exception("The template model data is not valid: " + error.Message);
                    template = result.Template;
                }
                working.Position = 0;
                return Generate(template, working, outputStream, saveOptions);
            }
        }

        /// <summary>
        /// Generates a preview document from the template document given as a flat OPC string
        /// (the form Word gives its open document in), with the model of the preview template.
        /// </summary>
        public DocumentGenerationResult GeneratePreviewDocumentFromFlatOpcString(string flatOpcString, Stream outputStream, SaveOptions saveOptions)
        {
            if (_previewTemplate == null)
                throw new InvalidOperationException("The generator was not created for preview generation.");
            using (var working = new MemoryStream())
            {
                using (WordprocessingDocument.FromFlatOpcString(flatOpcString, working, true))
                {
                }
                working.Position = 0;
                return Generate(new WordReportTemplate(_previewTemplate), working, outputStream, saveOptions);
            }
        }

        private DocumentGenerationResult Generate(ReportTemplate template, MemoryStream working, Stream outputStream, SaveOptions saveOptions)
        {
            ExecutionEngine engine = template.GetScriptingLanguage() switch
            {
                ScriptingLanguage.XPath => new XPathTemplateExecutionEngine(template, _dataSources),
                ScriptingLanguage.PowerFx => new PowerFxTemplateExecutionEngine(template, _dataSources),
                _ => throw new InvalidValueException<ScriptingLanguage>(template.GetScriptingLanguage()),
            };
            engine.LabelResolve += (sender, e) => _labelResolveHandler?.Invoke(this, e);
            TemplateExecutionContext context = engine.Execute();

            using (WordprocessingDocument document = WordprocessingDocument.Open(working, true))
            {
                new WordDocumentRenderer(document, template, context).Render();
                if (WriteDiagnosticsToDocument)
                    WordDocumentRenderer.WriteDiagnostics(document, context.GetDiagnostics());
                if (WordModelDataManager.TryGetModelData(document, out ModelData modelData))
                    modelData.Remove();
            }

            working.Position = 0;
            switch (saveOptions)
            {
                case null:
                case WordSaveOptions _:
                    working.CopyTo(outputStream);
                    break;
                default:
                    // Laid-out formats (PDF, XPS) go through the document library.
                    Document.Load(working).Save(outputStream, saveOptions);
                    break;
            }

            return new DocumentGenerationResult(context.GetDiagnostics(), Enumerable.Empty<Reporting.Execution.Diagnostic>());
        }
    }
}
