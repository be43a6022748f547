using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Execution
{
	/// <summary>
	/// Provides data for various label resolution events.
	/// </summary>
	[ComVisible(true)]
	public class LabelResolveEventArgs : EventArgs
	{
		/// <summary>
		/// LabelTranslation starts as null. It stays null unless an event handler sets it.
		/// </summary>
		internal LabelResolveEventArgs(string labelCode, CultureInfo cultureInfo)
		{
			LabelCode = labelCode;
			CultureInfo = cultureInfo;
		}

		/// <summary>
		/// Returns the label code that is currently being resolved.
		/// </summary>
		public string LabelCode { get; }

		/// <summary>
		/// Returns the culture info for the current culture.
		/// </summary>
		public CultureInfo CultureInfo { get; }

		/// <summary>
		/// Gets or sets the translation of the label code.
		/// </summary>
		public string LabelTranslation { get; set; }
	}
}
