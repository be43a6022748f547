using System.Globalization;
using Cyledex.Documents.ObjectModel;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Color = Cyledex.Documents.ObjectModel.Color;

// Written for this build: the builders of the DOCX writer (DocumentConverter) that put together
// run and paragraph properties for each place they are written (direct formatting, paragraph
// mark, document defaults, styles, list levels). Each writes only what is set on the format, from
// the single-property builders the writer holds; the paragraph indentation and spacing builders
// are ported from 003's DocumentWriter (CreateIndentation, ConvertSpacingBetweenLines).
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
    /// An on/off element for a flag set on the format: without val when on, val="0" when off;
    /// null when the flag is not set.
    /// </summary>
    private static T CreateOnOff<T>(Format format, Cyledex.Documents.ObjectModel.PropertyKey<bool> key) where T : W.OnOffType, new()
    {
        bool value;
        if (!format.TryGetValue(key, out value))
            return null;
        var element = new T();
        if (!value)
            element.Val = false;
        return element;
    }

    /// <summary>
    /// The run properties set on the format, in schema order.
    /// </summary>
    private W.RunProperties BuildRunProperties(CharacterFormat format)
    {
        var properties = new W.RunProperties();
        properties.RunFonts = CreateRunFonts(format);
        properties.Bold = CreateOnOff<W.Bold>(format, CharacterFormat.BoldKey);
        properties.Italic = CreateOnOff<W.Italic>(format, CharacterFormat.ItalicKey);
        properties.Caps = CreateOnOff<W.Caps>(format, CharacterFormat.AllCapsKey);
        properties.SmallCaps = CreateOnOff<W.SmallCaps>(format, CharacterFormat.SmallCapsKey);
        properties.Strike = CreateOnOff<W.Strike>(format, CharacterFormat.StrikethroughKey);
        properties.DoubleStrike = CreateOnOff<W.DoubleStrike>(format, CharacterFormat.DoubleStrikethroughKey);
        properties.Vanish = CreateOnOff<W.Vanish>(format, CharacterFormat.HiddenKey);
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
        properties.RightToLeftText = CreateOnOff<W.RightToLeftText>(format, CharacterFormat.RightToLeftKey);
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

    /// <summary>
    /// The paragraph properties set on the format, in schema order.
    /// </summary>
    private W.ParagraphProperties BuildParagraphProperties(ParagraphFormat format)
    {
        var properties = new W.ParagraphProperties();
        properties.KeepNext = CreateOnOff<W.KeepNext>(format, ParagraphFormat.KeepWithNextProperty);
        properties.KeepLines = CreateOnOff<W.KeepLines>(format, ParagraphFormat.KeepLinesTogetherProperty);
        properties.PageBreakBefore = CreateOnOff<W.PageBreakBefore>(format, ParagraphFormat.PageBreakBeforeProperty);
        properties.WidowControl = CreateOnOff<W.WidowControl>(format, ParagraphFormat.WidowControlProperty);
        properties.NumberingProperties = GetNumberingProperties(format);
        properties.ParagraphBorders = GetParagraphBorders(format);
        properties.Shading = GetParagraphShading(format);
        properties.Tabs = GetTabs(format);
        properties.BiDi = CreateOnOff<W.BiDi>(format, ParagraphFormat.RightToLeftProperty);
        properties.SpacingBetweenLines = CreateSpacingBetweenLines(format);
        properties.Indentation = CreateIndentation(format);
        properties.ContextualSpacing = CreateOnOff<W.ContextualSpacing>(format, ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyleProperty);
        properties.MirrorIndents = CreateOnOff<W.MirrorIndents>(format, ParagraphFormat.MirrorIndentsProperty);
        properties.Justification = GetJustification(format);
        properties.OutlineLevel = GetOutlineLevel(format);
        return properties;
    }

    private T CreateParagraphPropertiesAs<T>(ParagraphFormat format) where T : OpenXmlCompositeElement, new()
    {
        if (format == null)
            return null;
        return CopyProperties<T>(BuildParagraphProperties(format));
    }

    internal W.ParagraphProperties WriteParagraphFormat(ParagraphFormat format)
    {
        return CreateParagraphPropertiesAs<W.ParagraphProperties>(format);
    }

    private W.ParagraphPropertiesBaseStyle CreateParagraphPropertiesBaseStyle(ParagraphFormat format)
    {
        return CreateParagraphPropertiesAs<W.ParagraphPropertiesBaseStyle>(format);
    }

    private W.StyleParagraphProperties CreateStyleParagraphProperties(ParagraphFormat format)
    {
        return CreateParagraphPropertiesAs<W.StyleParagraphProperties>(format);
    }

    private W.PreviousParagraphProperties CreatePreviousParagraphProperties(ParagraphFormat format)
    {
        return CreateParagraphPropertiesAs<W.PreviousParagraphProperties>(format);
    }

    /// <summary>
    /// Indents set on the format, in twips. A negative first-line indent is written as a hanging
    /// indent, with the left indent moved by it so the first line still starts where it did.
    /// </summary>
    private W.Indentation CreateIndentation(ParagraphFormat format)
    {
        Length start, end, firstLine;
        bool hasStart = format.TryGetValue(ParagraphFormat.LeftIndentationProperty, out start);
        bool hasEnd = format.TryGetValue(ParagraphFormat.RightIndentationProperty, out end);
        bool hasFirstLine = format.TryGetValue(ParagraphFormat.SpecialIndentationProperty, out firstLine);
        if (!hasStart && !hasEnd && !hasFirstLine)
            return null;

        var result = new W.Indentation();
        if (hasStart)
        {
            double left = start.ToTwips();
            if (hasFirstLine && firstLine.ToTwips() < 0)
                left -= firstLine.ToTwips();
            result.Left = left.ToString(CultureInfo.InvariantCulture);
        }
        if (hasEnd)
            result.Right = end.ToTwips().ToString(CultureInfo.InvariantCulture);
        if (hasFirstLine)
        {
            if (firstLine.ToTwips() < 0)
                result.Hanging = (-firstLine.ToTwips()).ToString(CultureInfo.InvariantCulture);
            else
                result.FirstLine = firstLine.ToTwips().ToString(CultureInfo.InvariantCulture);
        }
        return result;
    }

    /// <summary>
    /// Line spacing and the space before and after set on the format. At-least and exact spacing
    /// are written in twips, automatic (multiple) spacing in 240ths of a line.
    /// </summary>
    private W.SpacingBetweenLines CreateSpacingBetweenLines(ParagraphFormat format)
    {
        LineSpacing lineSpacing;
        Length before, after;
        bool hasLine = format.TryGetValue(ParagraphFormat.LineSpacingProperty, out lineSpacing);
        bool hasBefore = format.TryGetValue(ParagraphFormat.SpaceBeforeProperty, out before);
        bool hasAfter = format.TryGetValue(ParagraphFormat.SpaceAfterProperty, out after);
        if (!hasLine && !hasBefore && !hasAfter)
            return null;

        var spacing = new W.SpacingBetweenLines();
        if (hasLine)
        {
            switch (lineSpacing.Rule)
            {
                case LineSpacingRule.AtLeast:
                    spacing.LineRule = W.LineSpacingRuleValues.AtLeast;
                    spacing.Line = Length.FromPoints(lineSpacing.Value).ToTwips().ToString(CultureInfo.InvariantCulture);
                    break;
                case LineSpacingRule.Exactly:
                    spacing.LineRule = W.LineSpacingRuleValues.Exact;
                    spacing.Line = Length.FromPoints(lineSpacing.Value).ToTwips().ToString(CultureInfo.InvariantCulture);
                    break;
                default:
                    spacing.LineRule = W.LineSpacingRuleValues.Auto;
                    spacing.Line = ((int)(lineSpacing.Value * 240d)).ToString(CultureInfo.InvariantCulture);
                    break;
            }
        }
        if (hasBefore)
            spacing.Before = before.ToTwips().ToString(CultureInfo.InvariantCulture);
        if (hasAfter)
            spacing.After = after.ToTwips().ToString(CultureInfo.InvariantCulture);
        return spacing;
    }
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
