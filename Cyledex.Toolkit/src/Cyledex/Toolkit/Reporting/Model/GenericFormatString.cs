using System.Diagnostics;

namespace Cyledex.Toolkit.Reporting.Model
{
	/// <summary>
	/// Default implementation of the <see cref="IFormattingInfo"/> interface.
	/// </summary>
	/// <remarks>
	/// Use this class to create new format string instances.
	/// </remarks>
	[DebuggerDisplay("Format String: {ToString()}")]
	internal class GenericFormatString : IFormattingInfo
	{
		#region Constructors & Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="GenericFormatString"/> class.
		/// </summary>
		/// <param name="formatString">The formatting string.</param>
		public GenericFormatString(string formatString)
		{
			// The string is kept exactly as given, including null, and is not parsed or validated
			// here.
			FormatString = formatString;
		}
		#endregion

		#region Properties

		/// <inheritdoc />
		public string FormatString { get; }

		#endregion

		/// <summary>
		/// The debugger display and ToString both show the raw format string.
		/// </summary>
		public override string ToString() => FormatString;
	}
}
