using System.Collections.Generic;
using System.Xml.Linq;

internal static class SecondaryXmlNames
{
	/// <summary>
	/// This must stay above the names built from it, because static initializers run in textual
	/// order.
	/// </summary>
	public static XNamespace SecondaryNamespace = StringDecoder.DecodeString(1680057969);
	/// <summary>
	/// The names combine this namespace with their local names once, on first use of the class.
	/// </summary>
	public static XName SecondaryName1 = SecondaryNamespace + StringDecoder.DecodeString(1680057907);
	public static XName SecondaryName2 = SecondaryNamespace + StringDecoder.DecodeString(1680057864);
	public static XName SecondaryName3 = SecondaryNamespace + StringDecoder.DecodeString(1680057879);
	public static XName SecondaryName4 = SecondaryNamespace + StringDecoder.DecodeString(1680058340);
	public static XName SecondaryName5 = SecondaryNamespace + StringDecoder.DecodeString(1680058356);
}

namespace Cyledex.Word
{
	internal class _NamespaceDoc
	{
	}

	/// <summary>
	/// Holds the outcome of a document generation.
	/// </summary>
	public class DocumentGenerationResult
	{
		private bool succeeded;
		private IEnumerable<Error> errors;

		/// <summary>
		/// Succeeded and errors are stored independently, so a result can report success and still
		/// carry errors.
		/// </summary>
		internal DocumentGenerationResult(bool succeeded, IList<Error> errors)
		{
			SetSucceeded(succeeded);
			SetErrors(errors);
		}

		/// <summary>
		/// Gets a value indicating whether the document was generated successfully.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if the document was generated successfully; otherwise, <see langword="false" />.
		/// </value>
		public bool Succeeded
		{
			get { return succeeded; }
		}

		/// <summary>
		/// Used internally only.
		/// </summary>
		private void SetSucceeded(bool value)
		{
			succeeded = value;
		}

		/// <summary>
		/// Gets a value indicating whether there are errors during generation.
		/// </summary>
		/// <value>
		/// <see langword="true" /> if there are errors, <see langword="false" /> - otherwise.
		/// </value>
		public bool HasErrors
		{
			// The cast relies on the constructor taking an IList. A null list passed to the
			// constructor makes this throw.
			get { return ((IList<Error>)Errors).Count > 0; }
		}

		/// <summary>
		/// Gets the list of errors reported during generation.
		/// </summary>
		public IEnumerable<Error> Errors
		{
			// This returns the same list instance the constructor received, not a copy. Later
			// changes to that list show up here.
			get { return errors; }
		}

		/// <summary>
		/// Used internally only.
		/// </summary>
		private void SetErrors(IEnumerable<Error> errors)
		{
			this.errors = errors;
		}
	}
}
