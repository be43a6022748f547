using System;

namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
	/// <summary>
	/// Defines a schema field (property).
	/// </summary>
	public sealed record DocPdfaPropertyDefinition
	{
		/// <summary>
		/// Creates a new instance of the <see cref="DocPdfaPropertyDefinition"/>.
		/// </summary>
		/// <param name="name">The property name.</param>
		/// <param name="valueType">The property type.</param>
		/// <param name="category">Whether the property is internal or external.</param>
		/// <param name="description">The property description.</param>
		/// <exception cref="ArgumentNullException"><paramref name="name"/> is <b>null</b> or empty.</exception>
		/// <exception cref="ArgumentNullException"><paramref name="valueType"/> is <b>null</b>.</exception>
		public DocPdfaPropertyDefinition(
			string          name,
			DocPdfaValueTypeRef valueType,
			DocPdfaPropertyCategory category,
			string          description = null)
		{
			// Empty names are rejected as well as null, and both cases throw ArgumentNullException
			// rather than ArgumentException.
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException(nameof(name));

			Name        = name;
			// Only null is rejected here. Which kind of reference it is does not matter.
			// Description is the one argument left unchecked and may stay null.
			ValueType   = valueType ?? throw new ArgumentNullException(nameof(valueType));
			Category    = category;
			Description = description;
		}

		/// <summary>
		/// The property name.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// The property type.
		/// </summary>
		public DocPdfaValueTypeRef ValueType { get; }

		/// <summary>
		/// Whether the property is internal or external.
		/// </summary>
		public DocPdfaPropertyCategory Category { get; }

		/// <summary>
		/// The property description.
		/// </summary>
		public string Description { get; }
	}
}
