/// <summary>
/// Base of a chain of processing stages, where each stage holds the stage it was created from.
/// CreateRange and CreateSlice use this stage as the parent, and Identity starts a chain with no
/// parent.
/// </summary>
internal abstract class Stage
{
    private readonly Stage _parent;

    public abstract void Process(RenderContext context, byte[] data);

    protected Stage(Stage parent)
    {
        _parent = parent;
    }

    public static Stage Identity = new BitFieldWriter(null, 0, 0);

    public Stage GetParent() => _parent;

    public Stage CreateRange(int position, int length)
    {
        return new BitFieldWriter(this, position, length);
    }

    public Stage CreateSlice(int position, int length)
    {
        return new SliceStep(this, position, length);
    }
}
