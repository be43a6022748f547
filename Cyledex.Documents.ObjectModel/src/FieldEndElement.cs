using Cyledex.Documents.ObjectModel.Fields;

/// <summary>
/// Represents the end <see cref="FieldEnd"/> of a field in the document layout.
/// </summary>
internal sealed class FieldEndElement : ElementBase
{
    public FieldEndElement(FieldEnd fldEnd)
        : base(fldEnd)
    {
    }
}
