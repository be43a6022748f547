/// <summary>
/// Holds rendering settings as plain fields read and written through Get/Set pairs, with no checks
/// or side effects. Until set, mode is DeleteMarkedOutputNodes, enabled is true, level is Auto,
/// flag and override are false, and owner is null.
/// </summary>
internal sealed class RenderOptions
{
    private bool flag;
    private Parser owner;
    private bool isOverride;
    private ColorSpaceKind mode = ColorSpaceKind.DeleteMarkedOutputNodes;
    private bool enabled = true;
    private XPathSelectMode level = XPathSelectMode.Auto;

    /// <summary>
    /// The holder argument is accepted but not stored, so every instance starts from the field
    /// defaults above.
    /// </summary>
    internal RenderOptions(ColorProfileHolder holder)
    {
    }

    public ColorSpaceKind GetMode()
    {
        return mode;
    }

    public void SetMode(ColorSpaceKind value)
    {
        mode = value;
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public bool GetFlag()
    {
        return flag;
    }

    public void SetFlag(bool value)
    {
        flag = value;
    }

    public Parser GetOwner()
    {
        return owner;
    }

    public void SetOwner(Parser value)
    {
        owner = value;
    }

    public bool GetOverride()
    {
        return isOverride;
    }

    public void SetOverride(bool value)
    {
        isOverride = value;
    }

    public XPathSelectMode GetLevel()
    {
        return level;
    }

    public void SetLevel(XPathSelectMode value)
    {
        level = value;
    }
}
