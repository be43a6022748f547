namespace Cyledex.AX.Documents.Pdf.Properties.Xmp
{
	/// <summary>
	/// References a value type by identity.
	/// The wrapped <see cref="DocPdfaKnownValueTypeRef.Kind"/> denotes a known value type,
	/// while the wrapped <see cref="DocPdfaCustomStructTypeRef.Name"/> denotes a custom structure type.
	/// </summary>
	public abstract record DocPdfaValueTypeRef
	{
		/// <summary>
		/// Creates a type reference to a known value kind (Bag, Seq, Date, Text, etc.).
		/// </summary>
		public static DocPdfaValueTypeRef FromKnown(DocPdfaValueKind known) => new DocPdfaKnownValueTypeRef(known);

		/// <summary>
		/// Creates a type reference to a user-defined structure.
		/// </summary>
		public static DocPdfaValueTypeRef FromCustom(string typeName) => new DocPdfaCustomStructTypeRef(typeName);

		/// <summary>
		/// Implicitly converts a <see cref="DocPdfaValueKind"/> into a typed reference.
		/// This allows you to pass enum values directly.
		/// </summary>
		public static implicit operator DocPdfaValueTypeRef(DocPdfaValueKind known) => FromKnown(known);

		/// <summary>
		/// Implicitly converts a string type name into a typed reference.
		/// This allows you to pass string values directly.
		/// </summary>
		public static implicit operator DocPdfaValueTypeRef(string customTypeName) => FromCustom(customTypeName);
	}
}
