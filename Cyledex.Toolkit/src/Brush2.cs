/// <summary>
/// Abstract class with no members, so subclasses inherit neither state nor behavior from it.
/// </summary>
internal abstract class Brush2
{
}
