/// <summary>
/// Empty type with only a parameterless constructor; it holds no state.
/// </summary>
internal sealed class TagFilter
{
    public TagFilter()
    {
    }
}
