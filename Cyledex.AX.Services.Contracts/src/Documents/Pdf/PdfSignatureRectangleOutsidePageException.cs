/*
 * Serializable exception that carries only a message; the private serialization constructor lets
 * the runtime rebuild it when it is deserialized.
 */
#pragma warning disable RCS1102

using System;
using System.Runtime.Serialization;

namespace Cyledex.AX.Services.Contracts.Documents.Pdf
{
	[Serializable]
	internal sealed class PdfSignatureRectangleOutsidePageException : Exception
	{
		public PdfSignatureRectangleOutsidePageException(string message) : base(message)
		{
		}

		/// <summary>
		/// The serialization runtime calls this constructor, not user code, which is why it can
		/// stay private.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S3442:\"abstract\" classes should not have \"public\" constructors", Justification = "Required by .Net framework")]
		private PdfSignatureRectangleOutsidePageException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
