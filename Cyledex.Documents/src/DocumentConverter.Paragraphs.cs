using Cyledex.Documents.ObjectModel;

// The older writer's methods moved into the built writer: the paragraph-properties builders of
// Cyledex.Documents.ObjectModel's DocumentWriter (DocumentWriter.CharacterProperties.cs, DocumentWriter.ParagraphAndTableProperties.cs), whose other files stay out of
// the build as another copy of this writer.
internal sealed partial class DocumentConverter
{
    /// <summary>
    /// Assigning null to a typed child property leaves that child absent. So the count check below
    /// tells whether any paragraph property was set at all.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties WriteParagraphFormat(ParagraphFormat format)
    {
        var result = new DocumentFormat.OpenXml.Wordprocessing.ParagraphProperties();

        result.Justification = ConvertJustification(format);
        result.Shading = ConvertParagraphShading(format);
        result.ParagraphBorders = ConvertParagraphBorders(format);
        result.KeepLines = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.KeepLines>(format, ParagraphFormat.KeepLinesTogetherProperty);
        result.KeepNext = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.KeepNext>(format, ParagraphFormat.KeepWithNextProperty);
        result.Indentation = CreateIndentation(format);
        result.SpacingBetweenLines = ConvertSpacingBetweenLines(format);
        result.NumberingProperties = ConvertNumberingProperties(format);
        result.MirrorIndents = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.MirrorIndents>(format, ParagraphFormat.MirrorIndentsProperty);
        result.ContextualSpacing = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.ContextualSpacing>(format, ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyleProperty);
        result.OutlineLevel = ConvertOutlineLevel(format);
        result.PageBreakBefore = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.PageBreakBefore>(format, ParagraphFormat.PageBreakBeforeProperty);
        result.BiDi = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.BiDi>(format, ParagraphFormat.RightToLeftProperty);
        result.Tabs = ConvertTabs(format);
        result.WidowControl = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.WidowControl>(format, ParagraphFormat.WidowControlProperty);

        // Returns null instead of an empty pPr when nothing was set.
        return result.ChildElements.Count > 0 ? result : null;
    }

    /// <summary>
    /// Same mapping as WriteParagraphFormat but for the base-style container type. Keep the
    /// four paragraph builders in step when adding a property.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesBaseStyle CreateParagraphPropertiesBaseStyle(ParagraphFormat format)
    {
        var result = new DocumentFormat.OpenXml.Wordprocessing.ParagraphPropertiesBaseStyle();

        result.Justification = ConvertJustification(format);
        result.Shading = ConvertParagraphShading(format);
        result.ParagraphBorders = ConvertParagraphBorders(format);
        result.KeepLines = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.KeepLines>(format, ParagraphFormat.KeepLinesTogetherProperty);
        result.KeepNext = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.KeepNext>(format, ParagraphFormat.KeepWithNextProperty);
        result.Indentation = CreateIndentation(format);
        result.SpacingBetweenLines = ConvertSpacingBetweenLines(format);
        result.NumberingProperties = ConvertNumberingProperties(format);
        result.MirrorIndents = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.MirrorIndents>(format, ParagraphFormat.MirrorIndentsProperty);
        result.ContextualSpacing = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.ContextualSpacing>(format, ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyleProperty);
        result.OutlineLevel = ConvertOutlineLevel(format);
        result.PageBreakBefore = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.PageBreakBefore>(format, ParagraphFormat.PageBreakBeforeProperty);
        result.BiDi = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.BiDi>(format, ParagraphFormat.RightToLeftProperty);
        result.Tabs = ConvertTabs(format);
        result.WidowControl = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.WidowControl>(format, ParagraphFormat.WidowControlProperty);

        return result.ChildElements.Count > 0 ? result : null;
    }

    /// <summary>
    /// Same mapping for a style definition's paragraph properties.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.StyleParagraphProperties CreateStyleParagraphProperties(ParagraphFormat p)
    {
        var result = new DocumentFormat.OpenXml.Wordprocessing.StyleParagraphProperties();

        result.Justification = ConvertJustification(p);
        result.Shading = ConvertParagraphShading(p);
        result.ParagraphBorders = ConvertParagraphBorders(p);
        result.KeepLines = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.KeepLines>(p, ParagraphFormat.KeepLinesTogetherProperty);
        result.KeepNext = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.KeepNext>(p, ParagraphFormat.KeepWithNextProperty);
        result.Indentation = CreateIndentation(p);
        result.SpacingBetweenLines = ConvertSpacingBetweenLines(p);
        result.NumberingProperties = ConvertNumberingProperties(p);
        result.MirrorIndents = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.MirrorIndents>(p, ParagraphFormat.MirrorIndentsProperty);
        result.ContextualSpacing = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.ContextualSpacing>(p, ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyleProperty);
        result.OutlineLevel = ConvertOutlineLevel(p);
        result.PageBreakBefore = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.PageBreakBefore>(p, ParagraphFormat.PageBreakBeforeProperty);
        result.BiDi = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.BiDi>(p, ParagraphFormat.RightToLeftProperty);
        result.Tabs = ConvertTabs(p);
        result.WidowControl = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.WidowControl>(p, ParagraphFormat.WidowControlProperty);

        return result.ChildElements.Count > 0 ? result : null;
    }

    /// <summary>
    /// Same mapping for the previous-properties element.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.PreviousParagraphProperties CreatePreviousParagraphProperties(ParagraphFormat p)
    {
        var result = new DocumentFormat.OpenXml.Wordprocessing.PreviousParagraphProperties();

        result.Justification = ConvertJustification(p);
        result.Shading = ConvertParagraphShading(p);
        result.ParagraphBorders = ConvertParagraphBorders(p);
        result.KeepLines = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.KeepLines>(p, ParagraphFormat.KeepLinesTogetherProperty);
        result.KeepNext = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.KeepNext>(p, ParagraphFormat.KeepWithNextProperty);
        result.Indentation = CreateIndentation(p);
        result.SpacingBetweenLines = ConvertSpacingBetweenLines(p);
        result.NumberingProperties = ConvertNumberingProperties(p);
        result.MirrorIndents = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.MirrorIndents>(p, ParagraphFormat.MirrorIndentsProperty);
        result.ContextualSpacing = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.ContextualSpacing>(p, ParagraphFormat.NoSpaceBetweenParagraphsOfSameStyleProperty);
        result.OutlineLevel = ConvertOutlineLevel(p);
        result.PageBreakBefore = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.PageBreakBefore>(p, ParagraphFormat.PageBreakBeforeProperty);
        result.BiDi = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.BiDi>(p, ParagraphFormat.RightToLeftProperty);
        result.Tabs = ConvertTabs(p);
        result.WidowControl = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.WidowControl>(p, ParagraphFormat.WidowControlProperty);

        return result.ChildElements.Count > 0 ? result : null;
    }

    private DocumentFormat.OpenXml.Wordprocessing.Indentation CreateIndentation(ParagraphFormat p)
    {
        // Each indent is read only when it was set on this format, so inherited values are not
        // written out again. Values are converted to twips (1 pt = 20 twips).
        Length? StartIndent = p.HasValue(ParagraphFormat.LeftIndentationProperty) ? (Length?)p.GetValue<Length>(ParagraphFormat.LeftIndentationProperty) : null;
        Length? EndIndent = p.HasValue(ParagraphFormat.RightIndentationProperty) ? (Length?)p.GetValue<Length>(ParagraphFormat.RightIndentationProperty) : null;
        Length? FirstLineIndent = p.HasValue(ParagraphFormat.SpecialIndentationProperty) ? (Length?)p.GetValue<Length>(ParagraphFormat.SpecialIndentationProperty) : null;

        // Returns null when none of the three indents was set, so the caller gets no empty
        // Indentation element.
        if (!StartIndent.HasValue && !EndIndent.HasValue && !FirstLineIndent.HasValue)
            return null;

        DocumentFormat.OpenXml.Wordprocessing.Indentation result = new DocumentFormat.OpenXml.Wordprocessing.Indentation();

        if (StartIndent.HasValue)
        {
            // A negative first-line indent becomes a hanging indent. Word measures a hanging
            // indent back from Left, so Left must be the body position, which is start minus
            // first-line. For example, start 720 twips and first-line -360 gives Left 1080 and
            // Hanging 360, and the first line still begins at 720.
            if (FirstLineIndent.HasValue && FirstLineIndent.Value.ToTwips() < 0)
                result.Left = (StartIndent.Value.ToTwips() - FirstLineIndent.Value.ToTwips()).ToString();
            else
                result.Left = StartIndent.Value.ToTwips().ToString();
        }

        if (EndIndent.HasValue)
            result.Right = EndIndent.Value.ToTwips().ToString();

        if (FirstLineIndent.HasValue)
        {
            // Only one of Hanging or FirstLine is written, chosen by sign. A zero first-line
            // indent is written as FirstLine "0", which still overrides an inherited hanging
            // indent.
            if (FirstLineIndent.Value.ToTwips() < 0)
                result.Hanging = (-FirstLineIndent.Value.ToTwips()).ToString();
            else
                result.FirstLine = FirstLineIndent.Value.ToTwips().ToString();
        }

        return result;
    }

    private DocumentFormat.OpenXml.Wordprocessing.SpacingBetweenLines ConvertSpacingBetweenLines(ParagraphFormat style)
    {
        // Each value is taken only when set on this format, so inherited values are not repeated
        // and an unset one leaves its attribute off the element.
        LineSpacing? lineSpacing = style.HasValue(ParagraphFormat.LineSpacingProperty) ? (LineSpacing?)style.GetValue<LineSpacing>(ParagraphFormat.LineSpacingProperty) : null;
        Length? spaceBefore = style.HasValue(ParagraphFormat.SpaceBeforeProperty) ? (Length?)style.GetValue<Length>(ParagraphFormat.SpaceBeforeProperty) : null;
        Length? spaceAfter = style.HasValue(ParagraphFormat.SpaceAfterProperty) ? (Length?)style.GetValue<Length>(ParagraphFormat.SpaceAfterProperty) : null;

        // With none of the three set no w:spacing is emitted at all.
        if (!lineSpacing.HasValue && !spaceBefore.HasValue && !spaceAfter.HasValue)
            return null;

        DocumentFormat.OpenXml.Wordprocessing.SpacingBetweenLines spacing = new DocumentFormat.OpenXml.Wordprocessing.SpacingBetweenLines();

        if (lineSpacing.HasValue)
        {
            switch (lineSpacing.Value.Rule)
            {
                case LineSpacingRule.AtLeast:
                    spacing.LineRule = DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.AtLeast;
                    // AtLeast and Exactly values are treated as points and written in twips, so 12
                    // pt becomes "240".
                    spacing.Line = Length.FromPoints(lineSpacing.Value.Value).ToTwips().ToString();
                    break;
                case LineSpacingRule.Exactly:
                    spacing.LineRule = DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Exact;
                    spacing.Line = Length.FromPoints(lineSpacing.Value.Value).ToTwips().ToString();
                    break;
                default:
                    spacing.LineRule = DocumentFormat.OpenXml.Wordprocessing.LineSpacingRuleValues.Auto;
                    // Auto spacing is stored in 240ths of a line, so a multiple of 1.5 is written
                    // as "360" and double spacing as "480".
                    spacing.Line = (lineSpacing.Value.Value * 240d).ToString();
                    break;
            }
        }

        if (spaceBefore.HasValue)
            spacing.Before = spaceBefore.Value.ToTwips().ToString();

        if (spaceAfter.HasValue)
            spacing.After = spaceAfter.Value.ToTwips().ToString();

        return spacing;
    }
}
