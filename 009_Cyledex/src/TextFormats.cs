internal static class TextFormats
{
    /// <summary>
    /// Caches the preset returned by GetDefault; separate presets from the Create methods are never
    /// cached.
    /// </summary>
    private static TextFormat defaultFormat;

    /// <summary>
    /// The shared default is left alignment with LineAlignment.Default, created on first use and then
    /// reused.
    /// </summary>
    public static TextFormat GetDefault()
    {
        if (defaultFormat == null)
        {
            defaultFormat = CreateKind0Mode3();
        }

        return defaultFormat;
    }

    /// <summary>
    /// Each Kind number picks an alignment, 0 Left, 1 Center and 2 Right; each Mode number picks a
    /// mode, 0 Top, 1 Center, 2 Bottom and 3 Default.
    /// </summary>
    public static TextFormat CreateKind0Mode3()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Left);
        format.SetLineAlignment(LineAlignment.Default);
        return format;
    }

    public static TextFormat CreateKind0Mode0()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Left);
        format.SetLineAlignment(LineAlignment.Top);
        return format;
    }

    public static TextFormat CreateKind0Mode1()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Left);
        format.SetLineAlignment(LineAlignment.Center);
        return format;
    }

    public static TextFormat CreateKind0Mode2()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Left);
        format.SetLineAlignment(LineAlignment.Bottom);
        return format;
    }

    public static TextFormat CreateKind1Mode3()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Center);
        format.SetLineAlignment(LineAlignment.Default);
        return format;
    }

    public static TextFormat CreateKind1Mode0()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Center);
        format.SetLineAlignment(LineAlignment.Top);
        return format;
    }

    public static TextFormat CreateKind1Mode1()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Center);
        format.SetLineAlignment(LineAlignment.Center);
        return format;
    }

    public static TextFormat CreateKind1Mode2()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Center);
        format.SetLineAlignment(LineAlignment.Bottom);
        return format;
    }

    public static TextFormat CreateKind2Mode3()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Right);
        format.SetLineAlignment(LineAlignment.Default);
        return format;
    }

    public static TextFormat CreateKind2Mode0()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Right);
        format.SetLineAlignment(LineAlignment.Top);
        return format;
    }

    public static TextFormat CreateKind2Mode1()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Right);
        format.SetLineAlignment(LineAlignment.Center);
        return format;
    }

    public static TextFormat CreateKind2Mode2()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Right);
        format.SetLineAlignment(LineAlignment.Bottom);
        return format;
    }
}
