using System.Collections.Generic;
using Cyledex.Toolkit.Reporting.Execution;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// The outcome of a report generation for the preview: the diagnostics the engine reported.
    /// </summary>
    public class ReportGenerationResult
    {
        public ReportGenerationResult(IEnumerable<Diagnostic> diagnostics)
        {
            Diagnostics = diagnostics;
        }

        public IEnumerable<Diagnostic> Diagnostics { get; }
    }
}
