/// <summary>
/// Abstract ContentItem subclass that adds only a protected parameterless constructor.
/// </summary>
internal abstract class WriteableBase :
    ContentItem
{
    protected WriteableBase()
    {
    }
}
