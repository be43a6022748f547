/// <summary>
/// The horizontal and vertical alignment of drawn text, each at its first value until set. The static creators return instances
/// supplied by TextFormats rather than building their own.
/// </summary>
internal sealed class TextFormat
{
    private TextAlignment alignment;
    private LineAlignment lineAlignment;

    public TextAlignment GetAlignment()
    {
        return alignment;
    }

    public void SetAlignment(TextAlignment value)
    {
        alignment = value;
    }

    public LineAlignment GetLineAlignment()
    {
        return lineAlignment;
    }

    public void SetLineAlignment(LineAlignment value)
    {
        lineAlignment = value;
    }

    public static TextFormat CreateDefault()
    {
        return TextFormats.GetDefault();
    }

    public static TextFormat CreateTopLeft()
    {
        return TextFormats.CreateTopLeft();
    }

    public static TextFormat CreateCenter()
    {
        return TextFormats.CreateCenter();
    }

    public static TextFormat CreateTopCenter()
    {
        return TextFormats.CreateTopCenter();
    }

    public static TextFormat CreateBottomCenter()
    {
        return TextFormats.CreateBottomCenter();
    }
}
