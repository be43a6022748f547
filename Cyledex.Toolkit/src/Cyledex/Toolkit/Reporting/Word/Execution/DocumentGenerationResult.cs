#pragma warning disable 618

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using Cyledex.Toolkit.Reporting.Execution;

namespace Cyledex.Toolkit.Reporting.Word.Execution
{
    /// <summary>
    /// Represents result of document generation.
    /// </summary>
    [ComVisible(true)]
    public class DocumentGenerationResult
    {
        private readonly ReadOnlyCollection<Diagnostic> m_diagnostics;
        /// <summary>
        /// Both sequences are enumerated once, here; a null argument makes AddRange throw.
        /// </summary>
        internal DocumentGenerationResult(IEnumerable<Diagnostic> reportingDiagnostics, IEnumerable<Diagnostic> documentXmlDiagnostics)
        {
            List<Diagnostic> diagnostics = new List<Diagnostic>();
            // Order is kept: reporting diagnostics come first, then document XML diagnostics.
            diagnostics.AddRange(reportingDiagnostics);
            diagnostics.AddRange(documentXmlDiagnostics);
            // Read-only view over a list no other code holds, so the collection never changes
            // after construction.
            m_diagnostics = diagnostics.AsReadOnly();
        }

        /// <summary>
        /// Returns <b>True</b> if there were errors during document generation, and <b>False</b>otherwise.
        /// </summary>
        public bool HasErrors
        {
            // Empty diagnostics give false; any severity other than Error is ignored.
            get { return Diagnostics.Any(x => x.Severity == DiagnosticSeverity.Error); }
        }

        /// <summary>
        /// Returns <b>True</b> if there were errors or warning during document generation, and <b>False</b>otherwise.
        /// </summary>
        public bool HasErrorsOrWarnings
        {
            get
            {
                // Severities other than Error and Warning do not count, so a non-empty collection
                // can still give false.
                return Diagnostics.Any(x => x.Severity == DiagnosticSeverity.Error
                                            || x.Severity == DiagnosticSeverity.Warning);
            }
        }

        /// <summary>
        /// A collection of <see cref="Diagnostic"/> objects containing detailed information about the errors and warnings during document generation
        /// </summary>
        public ReadOnlyCollection<Diagnostic> Diagnostics
        {
            get { return m_diagnostics; }
        }
    }
}
