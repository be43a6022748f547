using System;

namespace Cyledex.Word.DocumentMerging
{
	/// <summary>Represents the exception that is thrown when an error has occurred while merging two WPML documents.</summary>
	public class DocumentMergingException : Exception
	{
		/// <summary>Initializes a new instance of the <see cref="DocumentMergingException"/> class with a specified inner exception.</summary>
		/// <param name="innerException">The inner exception that caused this exception.</param>
        public DocumentMergingException(Exception innerException)
			: base(@"Cyledex.Word: An error has occurred while merging two Word documents.", innerException)
		{
		}
	}
}
