using System;
using Cyledex.Toolkit.Reporting.Model.DataObjects;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// Represents a problem detected in a document report during a document report execution.
	/// </summary>
	[ComVisible(true)]
	public class Diagnostic
	{
		private readonly DiagnosticSeverity severity;
		private readonly string message;
		private readonly ModelDataObject relatedObject;

		/// <summary>
		/// The constructor is private, so a diagnostic can only come from the three factory
		/// methods. Its fields never change after that.
		/// </summary>
		private Diagnostic(DiagnosticSeverity severity, string message, ModelDataObject relatedObject)
		{
			this.severity = severity;
			this.message = message;
			this.relatedObject = relatedObject;
		}

		internal static Diagnostic CreateInfo(string message, ModelDataObject relatedObject)
		{
			return new Diagnostic(DiagnosticSeverity.Info, message, relatedObject);
		}

		internal static Diagnostic CreateWarning(string message, ModelDataObject relatedObject)
		{
			return new Diagnostic(DiagnosticSeverity.Warning, message, relatedObject);
		}

		internal static Diagnostic CreateError(string message, ModelDataObject relatedObject)
		{
			return new Diagnostic(DiagnosticSeverity.Error, message, relatedObject);
		}

		/// <summary>
		/// Returns the severity of this diagnostic.
		/// </summary>
		public DiagnosticSeverity Severity
		{
			get { return severity; }
		}

		/// <summary>
		/// Returns the message of this diagnostic.
		/// </summary>
		public string Message
		{
			get { return message; }
		}

		internal ModelDataObject RelatedObject
		{
			get { return relatedObject; }
		}

		/// <summary>
		/// Returns a string that represents the current Diagnostic.
		/// </summary>
		/// <returns>A string that represents the current Diagnostic</returns>
		public override string ToString()
		{
			// An enum value outside these three, such as one cast from a number, falls through to
			// the default branch and throws.
			switch (Severity)
			{
				case DiagnosticSeverity.Info: return "INFO: " + Message;
				case DiagnosticSeverity.Warning: return "WARNING: " + Message;
				case DiagnosticSeverity.Error: return "ERROR: " + Message;
				// The message reads "Diagnostic.ToString(): " followed by the quoted severity.
				default: throw new Exception(string.Format("{0}" + "'{1}' severity is not handled.", "Diagnostic.ToString(): ", Severity));
			}
		}
	}
}
