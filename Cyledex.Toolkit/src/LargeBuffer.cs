/// <summary>
/// A BitWriter2 whose base constructor gets 65,536 (1 &lt;&lt; 16).
/// </summary>
internal sealed class LargeBuffer : BitWriter2
{
    public LargeBuffer() : base(1 << 16)
    {
    }
}
