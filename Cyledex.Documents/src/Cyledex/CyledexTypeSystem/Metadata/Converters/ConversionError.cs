using System;
using System.Runtime.InteropServices;
using System.Linq;

namespace Cyledex.CyledexTypeSystem.Metadata.Converters
{
	/// <summary>
	/// Defines the error that can occur during a conversion.
	/// </summary>
	[ComVisible(true)]
	public class ConversionError
	{
		private string message;

		internal ConversionError(string message)
		{
			this.SetMessage(message);
		}

		/// <summary>
		/// Specifies the conversion error message.
		/// </summary>
		public string Message { get { return message; } }

		private void SetMessage(string value)
		{
			this.message = value;
		}

		/// <summary>
		/// Returns a string representation of the conversion error.
		/// </summary>
		/// <returns>A string representation of the conversion error.</returns>
		public override string ToString()
		{
			return Message;
		}

		/// <summary>
		/// Converts a conversion error tree to its string representation.
		/// </summary>
		/// <param name="conversionErrors">A conversion error tree.</param>
		/// <returns>A string representation of the conversion error tree.</returns>
		public static string ConcatenateArrayToString(ConversionError[] conversionErrors)
		{
			// Each error goes on its own line, in array order. A null array throws
			// ArgumentNullException from Select.
			return string.Join(Environment.NewLine, conversionErrors.Select(x => x.ToString()).ToArray());
		}
	}
}
