/// <summary>
/// Sealed class with no members, so it holds no state and defines no behavior.
/// </summary>
internal sealed class EmptyPlaceholder
{
    
}
