namespace Cyledex.AX.Reporting
{
    /// <summary>
    /// The severity of a <see cref="DocumentGenerationDiagnostic"/>.
    /// </summary>
    public enum DocumentDiagnosticSeverity
    {
        /// <summary>
        /// Severity values are ordered from least to most severe.
        /// </summary>
        Info,

        Warning,

        Error
    }

    /// <summary>
    /// A diagnostic message reported by the reporting engine while producing a document.
    /// </summary>
    public sealed class DocumentGenerationDiagnostic
    {
        private readonly DocumentDiagnosticSeverity _severity;
        private readonly string _message;

        internal DocumentGenerationDiagnostic(DocumentDiagnosticSeverity severity, string message)
        {
            this._severity = severity;
            this._message = message;
        }

        /// <summary>Gets the severity of the diagnostic.</summary>
        /// <value>A <see cref="DocumentDiagnosticSeverity"/> value.</value>
        public DocumentDiagnosticSeverity Severity => _severity;

        /// <summary>Gets the reporting engine diagnostic message.</summary>
        /// <value>The diagnostic message.</value>
        public string Message => _message;

        /// <inheritdoc />
        public override string ToString()
        {
            // The message alone is returned, so severity is lost when a diagnostic is formatted as
            // text.
            return Message;
        }
    }
}
