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

    public static TextFormat CreateAlternate()
    {
        return TextFormats.CreateKind0Mode0();
    }

    public static TextFormat CreateSecondary()
    {
        return TextFormats.CreateKind1Mode1();
    }

    public static TextFormat CreateTertiary()
    {
        return TextFormats.CreateKind1Mode0();
    }

    public static TextFormat CreateQuaternary()
    {
        return TextFormats.CreateKind1Mode2();
    }
}
