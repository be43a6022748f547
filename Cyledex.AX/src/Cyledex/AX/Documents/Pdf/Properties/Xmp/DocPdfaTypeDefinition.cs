using System;
using System.Collections.Generic;

namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
	/// <summary>
	/// Defines a schema structure field with an associated XML namespace prefix.
	/// </summary>
	public sealed record DocPdfaTypeDefinition
	{
		/// <summary>
		/// Creates a new instance of the <see cref="DocPdfaTypeDefinition"/>.
		/// </summary>
		/// <param name="typeName">Corresponds to the 'rdf:parseType' element of an 'rdf:Description' XML node.</param>
		/// <param name="namespaceURI">The full namespace including the trailing '/'.</param>
		/// <param name="prefix">The canonical prefix.</param>
		/// <exception cref="ArgumentNullException"><paramref name="typeName"/> is <b>null</b>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="namespaceURI"/> is <b>null</b>.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="prefix"/> is <b>null</b>.</exception>
		public DocPdfaTypeDefinition(string typeName, string namespaceURI, string prefix)
		{
			// Only null is rejected. Empty strings are accepted, and the trailing '/' on the
			// namespace is not enforced.
			TypeName   = typeName   ?? throw new ArgumentNullException(nameof(typeName));
			NamespaceURI = namespaceURI ?? throw new ArgumentNullException((nameof(namespaceURI)));
			Prefix     = prefix     ?? throw new ArgumentNullException((nameof(prefix)));
		}

		/// <summary>
		/// Corresponds to the 'rdf:parseType' element of an 'rdf:Description' XML node.
		/// </summary>
		public string TypeName { get; }


		/// <summary>
		/// The full namespace including the trailing '/'.
		/// </summary>
		public string NamespaceURI { get; }

		/// <summary>
		/// The canonical prefix.
		/// </summary>
		public string Prefix { get; }

		/// <summary>
		/// The structure field definitions.
		/// </summary>
		public List<DocPdfaFieldDefinition> Fields => _fields;
		/// <summary>
		/// The readonly field stops the list from being replaced, not from being changed. Callers
		/// add fields through Fields after construction. Record equality compares this list by
		/// reference, so two definitions with identical fields are equal only when they share the
		/// same list instance.
		/// </summary>
		private readonly List<DocPdfaFieldDefinition> _fields = new List<DocPdfaFieldDefinition>();
	}
}
