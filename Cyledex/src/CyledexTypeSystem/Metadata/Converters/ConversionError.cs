using System.Linq;

namespace Cyledex.CyledexTypeSystem.Metadata.Converters
{
	///<summary>
	/// <para>Class that reports conversion error.</para>
	/// </summary>
	public class ConversionError
	{
		///<summary>
		/// Initializes the <see cref="ConversionError"/>.
		/// </summary>
		///<param name="message">The conversion error message.</param>
		internal ConversionError(string message)
		{
			Message = message;
		}

		///<summary>
		/// Gets the conversion error message.
		/// </summary>
		///<returns>
		/// The conversion error message.
		///</returns>
		public string Message { get; private set; }

		///<summary>
		/// Returns the conversion error message.
		/// </summary>
		///<returns>
		/// The conversion error message.
		///</returns>
		public override string ToString()
		{
			return Message;
		}

		///<summary>
		/// Concatenates an array of <see cref="ConversionError"/> objects to a string with <see cref="System.Environment.NewLine"/> delimiter.
		/// </summary>
		///<returns>
		/// All conversion errors from <paramref name="conversionErrors"/> as a single string.
		///</returns>
		public static string ConcatenateArrayToString(ConversionError[] conversionErrors)
		{
			// An empty array gives an empty string; a null array makes Select throw
			// ArgumentNullException.
			return string.Join(System.Environment.NewLine, conversionErrors.Select(e => e.ToString()).ToArray());
		}
	}
}
