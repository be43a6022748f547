/// <summary>
/// Wraps a FieldEnd from the document fields model as an ElementBase.
/// </summary>
internal sealed class FieldEndMarker : ElementBase
{
	public FieldEndMarker(Cyledex.Toolkit.Documents.Fields.FieldEnd fieldEnd)
		: base(fieldEnd)
	{
	}
}
