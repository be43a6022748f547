using Cyledex.Toolkit.Reporting.Execution;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels;

namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
    /// <summary>
    /// Read-only list row exposing a diagnostic's message, severity and related model object for
    /// binding.
    /// </summary>
    public class ExecutionDiagnosticViewModel : SelectableItemViewModel
    {
        public ExecutionDiagnosticViewModel(Diagnostic diagnostic)
        {
            Diagnostic = diagnostic;
        }

        public Diagnostic Diagnostic { get; }

        public string Message => Diagnostic.Message;

        public DiagnosticSeverity Severity => Diagnostic.Severity;

        /// <summary>
        /// Internal because the model object type is not part of the public view surface.
        /// </summary>
        internal ModelDataObject RelatedObject => Diagnostic.RelatedObject;
    }
}
