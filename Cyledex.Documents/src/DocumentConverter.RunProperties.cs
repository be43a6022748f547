using Cyledex.Documents.ObjectModel;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Color = Cyledex.Documents.ObjectModel.Color;

// Written for this build: the builders of the DOCX writer (DocumentConverter) that put together
// run properties for each place they are written (direct formatting, paragraph mark, document
// defaults, styles, list levels), each writing only what is set on the format, from the
// single-property builders the writer holds; and what the paragraph builders moved in from Cyledex.Documents.ObjectModel's
// DocumentWriter (DocumentConverter.Paragraphs.cs) call: the on/off helper, which the source does
// not hold, and their names for this writer's single-property builders.
internal sealed partial class DocumentConverter
{
    /// <summary>
    /// A style id being chosen, and the test of whether an id already given matches it (style ids
    /// are compared without regard to case, as Word does).
    /// </summary>
    private sealed class StyleIdHolder
    {
        internal string styleId;

        internal bool Matches(string otherStyleId)
        {
            return string.Equals(otherStyleId, styleId, System.StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// The run properties set on the format, in schema order.
    /// </summary>
    private W.RunProperties BuildRunProperties(CharacterFormat format)
    {
        var properties = new W.RunProperties();
        properties.RunFonts = CreateRunFonts(format);
        properties.Bold = PropertyConverter.ToElement<W.Bold>(format, CharacterFormat.BoldKey);
        properties.Italic = PropertyConverter.ToElement<W.Italic>(format, CharacterFormat.ItalicKey);
        properties.Caps = PropertyConverter.ToElement<W.Caps>(format, CharacterFormat.AllCapsKey);
        properties.SmallCaps = PropertyConverter.ToElement<W.SmallCaps>(format, CharacterFormat.SmallCapsKey);
        properties.Strike = PropertyConverter.ToElement<W.Strike>(format, CharacterFormat.StrikethroughKey);
        properties.DoubleStrike = PropertyConverter.ToElement<W.DoubleStrike>(format, CharacterFormat.DoubleStrikethroughKey);
        properties.Vanish = PropertyConverter.ToElement<W.Vanish>(format, CharacterFormat.HiddenKey);
        properties.Color = CreateColor(format);
        properties.Spacing = CreateSpacing(format);
        properties.CharacterScale = CreateCharacterScale(format);
        properties.Kern = CreateKern(format);
        properties.Position = CreatePosition(format);
        properties.FontSize = CreateFontSize(format);
        properties.Highlight = CreateHighlight(format);
        properties.Underline = GetUnderline(format);
        properties.Shading = CreateShading(format);
        properties.VerticalTextAlignment = GetVerticalTextAlignment(format);
        properties.RightToLeftText = PropertyConverter.ToElement<W.RightToLeftText>(format, CharacterFormat.RightToLeftKey);
        properties.Languages = CreateLanguages(format);
        return properties;
    }

    /// <summary>
    /// The same properties in another run-properties element type (the children of all of them
    /// follow one schema order); null when nothing is set.
    /// </summary>
    private T CreateRunPropertiesAs<T>(CharacterFormat format) where T : OpenXmlCompositeElement, new()
    {
        if (format == null)
            return null;
        return CopyProperties<T>(BuildRunProperties(format));
    }

    /// <summary>
    /// Copies the children of built properties into another properties element type; null when there are none.
    /// </summary>
    private static T CopyProperties<T>(OpenXmlCompositeElement properties) where T : OpenXmlCompositeElement, new()
    {
        if (properties.ChildElements.Count == 0)
            return null;
        var result = new T();
        foreach (OpenXmlElement child in properties.ChildElements)
            result.AppendChild(child.CloneNode(true));
        return result;
    }

    internal W.RunProperties WriteRunCharacterFormat(CharacterFormat format)
    {
        return CreateRunPropertiesAs<W.RunProperties>(format);
    }

    internal W.ParagraphMarkRunProperties WriteParagraphMarkCharacterFormat(CharacterFormat format)
    {
        return CreateRunPropertiesAs<W.ParagraphMarkRunProperties>(format);
    }

    private W.RunPropertiesBaseStyle CreateRunPropertiesBaseStyle(CharacterFormat format)
    {
        return CreateRunPropertiesAs<W.RunPropertiesBaseStyle>(format);
    }

    private W.StyleRunProperties CreateStyleRunProperties(CharacterFormat format)
    {
        return CreateRunPropertiesAs<W.StyleRunProperties>(format);
    }

    private W.NumberingSymbolRunProperties CreateNumberingSymbolRunProperties(CharacterFormat format)
    {
        return CreateRunPropertiesAs<W.NumberingSymbolRunProperties>(format);
    }

    /// <summary>
    /// A highlight brush as the nearest of the highlight colours Word has; none for a transparent
    /// or empty brush.
    /// </summary>
    private W.Highlight CreateHighlight(CharacterFormat format)
    {
        Brush brush;
        if (!format.TryGetValue(CharacterFormat.HighlightKey, out brush) || brush == null)
            return null;
        Color color = GetBrushColor(brush);
        if (color.IsEmpty || color.IsTransparent())
            return null;

        var candidates = new[]
        {
            new { Value = W.HighlightColorValues.Black, R = 0, G = 0, B = 0 },
            new { Value = W.HighlightColorValues.Blue, R = 0, G = 0, B = 255 },
            new { Value = W.HighlightColorValues.Cyan, R = 0, G = 255, B = 255 },
            new { Value = W.HighlightColorValues.Green, R = 0, G = 255, B = 0 },
            new { Value = W.HighlightColorValues.Magenta, R = 255, G = 0, B = 255 },
            new { Value = W.HighlightColorValues.Red, R = 255, G = 0, B = 0 },
            new { Value = W.HighlightColorValues.Yellow, R = 255, G = 255, B = 0 },
            new { Value = W.HighlightColorValues.White, R = 255, G = 255, B = 255 },
            new { Value = W.HighlightColorValues.DarkBlue, R = 0, G = 0, B = 128 },
            new { Value = W.HighlightColorValues.DarkCyan, R = 0, G = 128, B = 128 },
            new { Value = W.HighlightColorValues.DarkGreen, R = 0, G = 128, B = 0 },
            new { Value = W.HighlightColorValues.DarkMagenta, R = 128, G = 0, B = 128 },
            new { Value = W.HighlightColorValues.DarkRed, R = 128, G = 0, B = 0 },
            new { Value = W.HighlightColorValues.DarkYellow, R = 128, G = 128, B = 0 },
            new { Value = W.HighlightColorValues.DarkGray, R = 128, G = 128, B = 128 },
            new { Value = W.HighlightColorValues.LightGray, R = 192, G = 192, B = 192 },
        };
        var best = candidates[0];
        int bestDistance = int.MaxValue;
        foreach (var candidate in candidates)
        {
            int distance = (candidate.R - color.R) * (candidate.R - color.R) + (candidate.G - color.G) * (candidate.G - color.G) + (candidate.B - color.B) * (candidate.B - color.B);
            if (distance < bestDistance)
            {
                best = candidate;
                bestDistance = distance;
            }
        }
        return new W.Highlight { Val = best.Value };
    }

    // The names the paragraph builders moved in from Cyledex.Documents.ObjectModel (DocumentConverter.Paragraphs.cs) call for the
    // single-property builders this writer holds under other names.
    private W.Justification ConvertJustification(ParagraphFormat format) => GetJustification(format);
    private W.Shading ConvertParagraphShading(ParagraphFormat format) => GetParagraphShading(format);
    private W.ParagraphBorders ConvertParagraphBorders(ParagraphFormat format) => GetParagraphBorders(format);
    private W.NumberingProperties ConvertNumberingProperties(ParagraphFormat format) => GetNumberingProperties(format);
    private W.OutlineLevel ConvertOutlineLevel(ParagraphFormat format) => GetOutlineLevel(format);
    private W.Tabs ConvertTabs(ParagraphFormat format) => GetTabs(format);
}

/// <summary>
/// The paragraph a section break closes: a section break starts its section, so the paragraph
/// just before it (in the same collection) is the last of the previous section and carries that
/// section's properties. Null when the break is not preceded by a paragraph.
/// </summary>
internal static class BreakOwnerResolver
{
    internal static Element GetOwner(SectionBreak sectionBreak)
    {
        return sectionBreak.GetPreviousSibling() as Paragraph;
    }
}

/// <summary>
/// The on/off elements the writer's property builders ask for.
/// </summary>
internal static class PropertyConverter
{
    /// <summary>
    /// An on/off element for a flag set on the format: without val when on, val="0" when off;
    /// null when the flag is not set.
    /// </summary>
    internal static T ToElement<T>(Format format, Cyledex.Documents.ObjectModel.PropertyKey<bool> key) where T : W.OnOffType, new()
    {
        bool value;
        if (!format.TryGetValue(key, out value))
            return null;
        var element = new T();
        if (!value)
            element.Val = false;
        return element;
    }
}
