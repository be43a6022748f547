namespace Cyledex.Toolkit.Documents.Fields
{
	/// <summary>
	/// How a field's arguments are taken, as Field.Parse sets it per field type.
	/// </summary>
	internal enum FieldArgumentKind
	{
		KeepNumericFormat,
		ToUpper,
	}
}
