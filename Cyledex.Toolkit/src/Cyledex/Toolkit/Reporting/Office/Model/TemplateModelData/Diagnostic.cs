using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData
{
	/// <summary>
	/// Describes a diagnostic yelded by an operation like model data deserialization or loading a <see cref="ReportTemplate"/>.
	/// This diagnostic is Cyledex specific and should not be confused with similar classes in Open XML SDK or plain .NET.
	/// </summary>
	[ComVisible(true)]
	public class Diagnostic
	{
		private DiagnosticSeverity _severity;
		private string _message;

		private Diagnostic(DiagnosticSeverity severity, string message)
		{
			Severity = severity;
			Message = message;
		}

		internal static Diagnostic CreateInfo(string message) => new Diagnostic(DiagnosticSeverity.Info, message);
		internal static Diagnostic CreateWarning(string message) => new Diagnostic(DiagnosticSeverity.Warning, message);
		internal static Diagnostic CreateError(string message) => new Diagnostic(DiagnosticSeverity.Error, message);

		/// <summary>
		/// Severity of the diagnostic.
		/// </summary>
		public DiagnosticSeverity Severity { get => _severity; private set => _severity = value; }

		/// <summary>
		/// Human-readable message describing the issue.
		/// </summary>
		public string Message { get => _message; private set => _message = value; }

		/// <inheritdoc />
		public override string ToString()
		{
			// Example: a Warning with message "x" formats as "Warning: x".
			return $"{Severity}: {Message}";
		}
	}
}
