/// <summary>
/// Abstract base that stores a size given to the constructor; subclasses can read it but not change
/// it.
/// </summary>
internal abstract class SizedBlock
{
    private int size;

    internal SizedBlock(int id)
    {
        SetSize(id);
    }

    internal int GetSize()
    {
        return size;
    }

    private void SetSize(int value)
    {
        size = value;
    }
}
