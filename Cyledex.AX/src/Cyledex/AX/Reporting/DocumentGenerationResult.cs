/*
 * Wraps the outcome of a document generation call: the payload is either one generated document as
 * a byte array or a list of byte arrays, together with diagnostics, two version strings and
 * timings. The two internal factories store the payload and then call WithMetadata, which copies
 * severities, messages, versions and durations out of the service DTO and the GenerationSelection.
 * Callers read the payload through one of two typed accessors, each of which throws when the
 * stored object has the other shape. Diagnostics can be filtered by a severity mask and returned
 * as objects, messages or JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Cyledex.AX.Services.Contracts.Documents;

namespace Cyledex.AX.Reporting
{
    public class DocumentGenerationResult
    {
        /// <summary>
        /// Holds a byte[] when built by FromOneResult or a List&lt;byte[]&gt; when built by
        /// FromOtherResults; the two Result accessors pick their branch from this runtime type.
        /// </summary>
        private object? m_result;
        private string? m_templateDesignerVersion;
        private string? m_documentGeneratorVersion;
        private DocumentGenerationTimings? m_timings;
        /// <summary>
        /// Starts as an empty array so Diagnostics, HasErrors and the filters never see null.
        /// </summary>
        private DocumentGenerationDiagnostic[] m_diagnostics = [];
        /// <summary>
        /// Private so that instances come only from the factory methods, which always run
        /// WithMetadata.
        /// </summary>
        private DocumentGenerationResult() { }

        private static readonly JsonSerializerOptions s_diagnosticsJsonOptions = new()
        {
            // Serialise the severity as its readable name ("Error") rather than its numeric value.
            Converters = { new JsonStringEnumConverter() },
            WriteIndented = false,
        };

        internal static DocumentGenerationResult FromOneResult(DocumentGenerationResultDto dto, byte[] bytes, GenerationSelection selection)
        {
            return new DocumentGenerationResult
            {
                m_result = bytes
            }.WithMetadata(dto, selection);
        }

        /// <summary>
        /// ToList copies the sequence into a new List&lt;byte[]&gt;, so later changes to the
        /// caller's list are not seen here; the byte arrays themselves are shared.
        /// </summary>
        internal static DocumentGenerationResult FromOtherResults(DocumentGenerationResultDto dto, IReadOnlyList<byte[]> bytesList, GenerationSelection selection)
        {
            return new DocumentGenerationResult
            {
                m_result = bytesList.ToList()
            }.WithMetadata(dto, selection);
        }

        private DocumentGenerationResult WithMetadata(DocumentGenerationResultDto dto, GenerationSelection selection)
        {
            // Info and Warning map by name; any other contract value, including an undefined one,
            // becomes Error, so HasErrors turns true for it.
            var diagnostics = dto.Diagnostics
                .Select(static d => new DocumentGenerationDiagnostic(
                    d.Severity switch
                    {
                        Services.Contracts.Documents.DocumentDiagnosticSeverity.Info => Reporting.DocumentDiagnosticSeverity.Info,
                        Services.Contracts.Documents.DocumentDiagnosticSeverity.Warning => Reporting.DocumentDiagnosticSeverity.Warning,
                        _ => Reporting.DocumentDiagnosticSeverity.Error,
                    },
                    d.Message))
                .ToArray();

            SetDiagnostics(diagnostics);
            SetTemplateDesignerVersion(selection.TemplateDesignerVersion);
            SetDocumentGeneratorVersion(dto.EngineVersion);
            // Template detection time comes from the selection, and the four engine stages come
            // from the DTO.
            SetTimings(new DocumentGenerationTimings(
                selection.TemplateDetectionDurationMs,
                dto.DdspReadDurationMs,
                dto.GenerationDurationMs,
                dto.ConversionDurationMs,
                dto.CustomConversionDurationMs));
            return this;
        }

        public bool HasErrors => Diagnostics.Any(static x => x.Severity == DocumentDiagnosticSeverity.Error);

        public DocumentGenerationDiagnostic[] Diagnostics => m_diagnostics;

        private void SetDiagnostics(DocumentGenerationDiagnostic[] value) => m_diagnostics = value;

        /// <summary>
        /// A diagnostic is kept when its severity shares any bit with the mask, so passing a
        /// combination of severities returns every diagnostic matching any of them.
        /// </summary>
        public DocumentGenerationDiagnostic[] GetDiagnostics(DocumentDiagnosticSeverity severities) =>
            Diagnostics.Where(x => (severities & x.Severity) != 0).ToArray();

        public string[] GetDiagnosticsMessages(DocumentDiagnosticSeverity severities) =>
            GetDiagnostics(severities).Select(static x => x.Message).ToArray();

        /// <summary>
        /// Uses the shared options, so severities appear as names such as "Error" and the output
        /// has no indentation.
        /// </summary>
        public string GetDiagnosticsAsJson(DocumentDiagnosticSeverity severities) =>
            JsonSerializer.Serialize(GetDiagnostics(severities), s_diagnosticsJsonOptions);

        [Obsolete("Read Diagnostics instead - it carries every severity, not only errors.")]
        public string[] Errors => Diagnostics.Where(static x => x.Severity == DocumentDiagnosticSeverity.Error).Select(static x => x.Message).ToArray();

        /// <summary>
        /// Throws when the stored value is a list, as it is for FromOtherResults.
        /// </summary>
        public byte[]? ResultAsGeneratedDocumentByteArray => m_result switch
        {
            null => null,
            byte[] bytes => bytes,
            _ => throw new Exception($"The result is not a '{nameof(Byte)}[]' but a value of type '{m_result.GetType().Name}'.")
        };

        /// <summary>
        /// The "not byte[]" test is needed because a byte array also implements IList; without it a
        /// single document would come back as a list of bytes.
        /// </summary>
        public IList? ResultAsPageImageList => m_result switch
        {
            null => null,
            IList list and not byte[] => list,
            _ => throw new Exception($"The result is not a 'IList' but a value of type '{m_result.GetType().Name}'.")
        };

        public string? TemplateDesignerVersion => m_templateDesignerVersion;

        private void SetTemplateDesignerVersion(string? value) => m_templateDesignerVersion = value;

        public string? DocumentGeneratorVersion => m_documentGeneratorVersion;

        private void SetDocumentGeneratorVersion(string? value) => m_documentGeneratorVersion = value;

        public DocumentGenerationTimings? Timings => m_timings;

        private void SetTimings(DocumentGenerationTimings value) => m_timings = value;
    }

    public sealed class DocumentGenerationTimings
    {
        private readonly long m_engineDurationMs;
        private readonly long m_templateDetectionDurationMs;
        private readonly long m_ddspReadDurationMs;
        private readonly long m_generationDurationMs;
        private readonly long m_conversionDurationMs;
        private readonly long m_customConversionDurationMs;

        /// <summary>
        /// Template detection is stored but is not included in the engine total computed below.
        /// </summary>
        internal DocumentGenerationTimings(long templateDetectionDurationMs, long ddspReadDurationMs,
            long generationDurationMs, long conversionDurationMs, long customConversionDurationMs)
        {
            m_templateDetectionDurationMs = templateDetectionDurationMs;
            m_ddspReadDurationMs = ddspReadDurationMs;
            m_generationDurationMs = generationDurationMs;
            m_conversionDurationMs = conversionDurationMs;
            m_customConversionDurationMs = customConversionDurationMs;

            // Sums only the four engine stages: for example, read 5, generation 120, conversion 40
            // and custom conversion 0 give 165, whatever the template detection time was.
            m_engineDurationMs = ddspReadDurationMs + generationDurationMs + conversionDurationMs + customConversionDurationMs;
        }

        /// <summary>Total time of the engine work, in milliseconds.</summary>
        public long EngineDurationMs => m_engineDurationMs;

        /// <summary>Time spent on template detection, in milliseconds.</summary>
        public long TemplateDetectionDurationMs => m_templateDetectionDurationMs;

        /// <summary>Time spent reading the data, in milliseconds.</summary>
        public long DdspReadDurationMs => m_ddspReadDurationMs;

        /// <summary>Time spent generating the document, in milliseconds.</summary>
        public long GenerationDurationMs => m_generationDurationMs;

        /// <summary>Time spent converting the document, in milliseconds.</summary>
        public long ConversionDurationMs => m_conversionDurationMs;

        /// <summary>Time spent in custom conversions, in milliseconds.</summary>
        public long CustomConversionDurationMs => m_customConversionDurationMs;
    }
}
