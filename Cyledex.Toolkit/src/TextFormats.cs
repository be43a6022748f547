/// <summary>
/// Builds TextFormat presets that pair a TextAlignment of Left, Center or Right with a
/// LineAlignment of Default, Top, Center or Bottom, one factory for each of the twelve
/// combinations, plus a lazily created shared default.
/// </summary>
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
        // The shared instance is handed out by reference, so changing it through its setters
        // changes the default for every later caller.
        if (defaultFormat == null)
        {
            // Built by the same factory as CreateBaseLineLeft, so the default matches that preset.
            defaultFormat = CreateBaseLineLeft();
        }

        return defaultFormat;
    }

    /// <summary>
    /// Each creator is named by its line alignment (Top, Center, Bottom, or BaseLine for
    /// LineAlignment.Default), then its alignment (Left, Center, Right).
    /// </summary>
    public static TextFormat CreateBaseLineLeft()
    {
        // Every factory returns a new instance, which callers may change without affecting the
        // default or one another.
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Left);
        format.SetLineAlignment(LineAlignment.Default);
        return format;
    }

    public static TextFormat CreateTopLeft()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Left);
        format.SetLineAlignment(LineAlignment.Top);
        return format;
    }

    public static TextFormat CreateCenterLeft()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Left);
        format.SetLineAlignment(LineAlignment.Center);
        return format;
    }

    public static TextFormat CreateBottomLeft()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Left);
        format.SetLineAlignment(LineAlignment.Bottom);
        return format;
    }

    public static TextFormat CreateBaseLineCenter()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Center);
        format.SetLineAlignment(LineAlignment.Default);
        return format;
    }

    public static TextFormat CreateTopCenter()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Center);
        format.SetLineAlignment(LineAlignment.Top);
        return format;
    }

    /// <summary>
    /// The center-center preset uses a single Center in its name instead of repeating it.
    /// </summary>
    public static TextFormat CreateCenter()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Center);
        format.SetLineAlignment(LineAlignment.Center);
        return format;
    }

    public static TextFormat CreateBottomCenter()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Center);
        format.SetLineAlignment(LineAlignment.Bottom);
        return format;
    }

    public static TextFormat CreateBaseLineRight()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Right);
        format.SetLineAlignment(LineAlignment.Default);
        return format;
    }

    public static TextFormat CreateTopRight()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Right);
        format.SetLineAlignment(LineAlignment.Top);
        return format;
    }

    public static TextFormat CreateCenterRight()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Right);
        format.SetLineAlignment(LineAlignment.Center);
        return format;
    }

    public static TextFormat CreateBottomRight()
    {
        TextFormat format = new TextFormat();
        format.SetAlignment(TextAlignment.Right);
        format.SetLineAlignment(LineAlignment.Bottom);
        return format;
    }
}
