using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Execution;

namespace Cyledex.Toolkit.Reporting.Excel.Execution;

/// <summary>
/// Represents the result of a <see cref="SpreadsheetGenerator.GenerateSpreadsheet"/> call.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
public class SpreadsheetGenerationResult
{
    /// <summary>
    /// The sequence is kept as given and enumerated again on each access to HasErrors,
    /// HasErrorsOrWarnings or Diagnostics.
    /// </summary>
    private readonly IEnumerable<Diagnostic> _diagnostics;

    internal SpreadsheetGenerationResult(IEnumerable<Diagnostic> diagnostics)
    {
        // A null diagnostics sequence becomes empty, so HasErrors and HasErrorsOrWarnings return
        // false instead of throwing.
        _diagnostics = diagnostics ?? [];
    }

    /// <summary>
    /// Get a value indicating whether any errors occurred during template execution.
    /// </summary>
    public bool HasErrors => Diagnostics.Any(d => (d.Severity == DiagnosticSeverity.Error));

    /// <summary>
    /// Get a value indicating whether any errors or warnings occurred during template execution.
    /// </summary>
    public bool HasErrorsOrWarnings => Diagnostics.Any(d => d.Severity is DiagnosticSeverity.Error or DiagnosticSeverity.Warning);

    /// <summary>
    /// Gets a list of <see cref="Diagnostic"/>s that were generated during template execution.
    /// </summary>
    public IEnumerable<Diagnostic> Diagnostics => _diagnostics;
}
