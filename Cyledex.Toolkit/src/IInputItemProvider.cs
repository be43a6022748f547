/// <summary>
/// Abstract result provider that holds the CollectionInputElement given at construction. The
/// private setter only runs there, GetSource reads the value, and ToString formats it into a stored
/// string.
/// </summary>
internal abstract class IInputItemProvider : Cyledex.Toolkit.Reporting.Model.ResultProvider {
    private CollectionInputElement source;
    public IInputItemProvider(CollectionInputElement source) {
        SetSource(source);
    }
    internal CollectionInputElement GetSource() {
        return source;
    }
    private void SetSource(CollectionInputElement value) {
        source = value;
    }
    public override string ToString() {
        return string.Format(ResourceStrings2.GetString(1197266884), (object)GetSource());
    }
}
