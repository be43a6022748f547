/// <summary>
/// Turns the parsed binary source into a StateBuilder result holding the source's data and its
/// length.
/// </summary>
internal sealed class ResultFactory : ParseResult
{
    public ResultFactory(IFormatReader document, BinaryPayload source, ColorProfileHolder pendingErrors)
        : base(document, source, pendingErrors)
    {
    }

    internal override Artifact CreateResult()
    {
        // Casting through object forces the conversion; a Source of another runtime type throws
        // InvalidCastException.
        BinaryPayload source = (BinaryPayload)(object)this.Source;
        StateBuilder result = new StateBuilder();

        result.SetData(source.GetData());
        result.SetDataLength(source.GetDataLength());

        return result;
    }
}
