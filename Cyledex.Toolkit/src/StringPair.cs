/// <summary>
/// Holds two public, mutable strings, first and second, with no behavior.
/// </summary>
internal sealed class StringPair
{
    public string first;
    public string second;
}
