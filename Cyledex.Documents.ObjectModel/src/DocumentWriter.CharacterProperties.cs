/*
 * Turns the properties set on a CharacterFormat into Open XML WordprocessingML elements, and
 * copies a model Border onto an Open XML border element. Each Create helper reads one key and
 * returns null when the key has no value. CreateRunProperties2 can therefore call every helper and
 * append only the elements that come back. The helpers use IsDirty instead of Get for vertical
 * alignment and underline colour, so those values are written whenever they were set, even to
 * false or a default. Sizes are converted into the units the format expects: half-points, twips or
 * eighths of a point.
 */
using System.Globalization;
using Cyledex.Documents.ObjectModel;

internal sealed partial class DocumentWriter
{
    /// <summary>
    /// Builds the paragraph-mark run properties by calling each helper, or PropertyConverter for
    /// the on/off flags, and appending each non-null result. Children appear in the output in the
    /// order of these calls, so reordering the blocks changes the emitted XML order.
    /// </summary>
    private DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties CreateRunProperties2(CharacterFormat cf)
    {
        DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties result = new DocumentFormat.OpenXml.Wordprocessing.ParagraphMarkRunProperties();

        DocumentFormat.OpenXml.Wordprocessing.Shading shadingElement = CreateShading(cf);
        if (shadingElement != null)
            result.AppendChild(shadingElement);

        DocumentFormat.OpenXml.Wordprocessing.Bold boldElement = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.Bold>(cf, CharacterFormat.BoldKey);
        if (boldElement != null)
            result.AppendChild(boldElement);

        var capsElement = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.Caps>(cf, CharacterFormat.AllCapsKey);
        if (capsElement != null)
            result.AppendChild(capsElement);

        var doubleStrikeElement = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.DoubleStrike>(cf, CharacterFormat.DoubleStrikethroughKey);
        if (doubleStrikeElement != null)
            result.AppendChild(doubleStrikeElement);

        DocumentFormat.OpenXml.Wordprocessing.Color colorElement = CreateColor(cf);
        if (colorElement != null)
            result.AppendChild(colorElement);

        DocumentFormat.OpenXml.Wordprocessing.RunFonts fontElement = CreateRunFonts(cf);
        if (fontElement != null)
            result.AppendChild(fontElement);

        var italicElement = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.Italic>(cf, CharacterFormat.ItalicKey);
        if (italicElement != null)
            result.AppendChild(italicElement);

        DocumentFormat.OpenXml.Wordprocessing.Languages languageElement = CreateLanguages(cf);
        if (languageElement != null)
            result.AppendChild(languageElement);

        DocumentFormat.OpenXml.Wordprocessing.Position positionElement = CreatePosition(cf);
        if (positionElement != null)
            result.AppendChild(positionElement);

        DocumentFormat.OpenXml.Wordprocessing.CharacterScale characterScaleElement = CreateCharacterScale(cf);
        if (characterScaleElement != null)
            result.AppendChild(characterScaleElement);

        DocumentFormat.OpenXml.Wordprocessing.FontSize sizeElement = CreateFontSize(cf);
        if (sizeElement != null)
            result.AppendChild(sizeElement);

        var smallCapsElement = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.SmallCaps>(cf, CharacterFormat.SmallCapsKey);
        if (smallCapsElement != null)
            result.AppendChild(smallCapsElement);

        DocumentFormat.OpenXml.Wordprocessing.Spacing spacingElement = CreateSpacing(cf);
        if (spacingElement != null)
            result.AppendChild(spacingElement);

        var strikeElement = PropertyConverter.ToElement<DocumentFormat.OpenXml.Wordprocessing.Strike>(cf, CharacterFormat.StrikethroughKey);
        if (strikeElement != null)
            result.AppendChild(strikeElement);

        var vAlignElement = CreateVerticalAlignment(cf);
        if (vAlignElement != null)
            result.AppendChild(vAlignElement);

        DocumentFormat.OpenXml.Wordprocessing.Underline underlineElement = CreateUnderline(cf);
        if (underlineElement != null)
            result.AppendChild(underlineElement);

        // An element with no children is replaced by null, so a format with no set properties adds
        // no empty run-properties element. For example, a CharacterFormat with only BoldKey set
        // yields an element with a single Bold child, and one with nothing set yields null.
        return result.ChildElements.Count > 0 ? result : null;
    }

    private DocumentFormat.OpenXml.Wordprocessing.CharacterScale CreateCharacterScale(CharacterFormat cf)
    {
        int percent;
        // Get returning false means the scaling key was never set. In that case no CharacterScale
        // is written and the inherited width is kept.
        if (!cf.Get(CharacterFormat.ScalingKey, out percent))
            return null;

        DocumentFormat.OpenXml.Wordprocessing.CharacterScale scale = new DocumentFormat.OpenXml.Wordprocessing.CharacterScale();
        // The percentage is copied unchanged, so a stored 150 is written as a scale of 150.
        scale.Val = percent;

        return scale;
    }

    private DocumentFormat.OpenXml.Wordprocessing.Color CreateColor(CharacterFormat cf)
    {
        Brush brush;
        // A key that is set to a null brush is treated the same as an unset key, so no Color
        // element is emitted.
        if (!cf.Get(CharacterFormat.ForegroundKey, out brush) || brush == null)
            return null;

        // The brush is reduced to a single colour through GetColor, and ToColorString gives the
        // text form used for the attribute.
        Color c = GetColor(brush);
        DocumentFormat.OpenXml.Wordprocessing.Color color = new DocumentFormat.OpenXml.Wordprocessing.Color();
        color.Val = c.ToColorString();
        return color;
    }

    private DocumentFormat.OpenXml.Wordprocessing.Languages CreateLanguages(CharacterFormat cf)
    {
        CultureInfo value;
        // As with the brushes, a null culture is skipped rather than written.
        if (!cf.Get(CharacterFormat.LanguageKey, out value) || value == null)
            return null;

        DocumentFormat.OpenXml.Wordprocessing.Languages lang = new DocumentFormat.OpenXml.Wordprocessing.Languages();
        // The culture's Name is written as the language tag.
        lang.Val = value.Name;
        return lang;
    }

    private DocumentFormat.OpenXml.Wordprocessing.Position CreatePosition(CharacterFormat cf)
    {
        Length value;
        if (!cf.Get(CharacterFormat.PositionKey, out value))
            return null;

        DocumentFormat.OpenXml.Wordprocessing.Position position = new DocumentFormat.OpenXml.Wordprocessing.Position();
        // The position value is measured in half-points, so the Length is converted with
        // ToHalfPoints before it is turned into a string.
        position.Val = value.ToHalfPoints().ToString();
        return position;
    }

    private DocumentFormat.OpenXml.Wordprocessing.RunFonts CreateRunFonts(CharacterFormat cf)
    {
        string value;
        if (!cf.Get(CharacterFormat.FontNameKey, out value) || value == null)
            return null;

        DocumentFormat.OpenXml.Wordprocessing.RunFonts font = new DocumentFormat.OpenXml.Wordprocessing.RunFonts();
        // The same font name goes into all four script slots. Text in any script therefore uses
        // this font, with no separate East Asian or complex-script font.
        font.Ascii = value;
        font.HighAnsi = value;
        font.ComplexScript = value;
        font.EastAsia = value;
        return font;
    }

    private DocumentFormat.OpenXml.Wordprocessing.FontSize CreateFontSize(CharacterFormat cf)
    {
        double value;
        if (!cf.Get(CharacterFormat.FontSizeKey, out value))
            return null;

        DocumentFormat.OpenXml.Wordprocessing.FontSize size = new DocumentFormat.OpenXml.Wordprocessing.FontSize();
        // The size is stored as a double in points and wrapped with Length.FromPoints first.
        // ToHalfPoints then converts it, because the font size value is counted in half-points.
        size.Val = Length.FromPoints(value).ToHalfPoints().ToString();
        return size;
    }

    private DocumentFormat.OpenXml.Wordprocessing.Shading CreateShading(CharacterFormat cf)
    {
        Brush brush;
        // The background brush becomes the shading element, with the same rule that null is the
        // same as unset.
        if (!cf.Get(CharacterFormat.BackgroundKey, out brush) || brush == null)
            return null;

        Color c = GetColor(brush);
        DocumentFormat.OpenXml.Wordprocessing.Shading shading = new DocumentFormat.OpenXml.Wordprocessing.Shading();
        // Only Fill is set. The shading pattern and its foreground colour are left unspecified.
        shading.Fill = c.ToColorString();
        return shading;
    }

    private DocumentFormat.OpenXml.Wordprocessing.Spacing CreateSpacing(CharacterFormat cf)
    {
        Length value;
        if (!cf.Get(CharacterFormat.SpacingKey, out value))
            return null;

        DocumentFormat.OpenXml.Wordprocessing.Spacing spacing = new DocumentFormat.OpenXml.Wordprocessing.Spacing();
        // Character spacing is an integer count of twips, so the converted Length is cast to int.
        spacing.Val = (int)value.ToTwips();
        return spacing;
    }

    private DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignment CreateVerticalAlignment(CharacterFormat cf)
    {
        // Superscript is checked before subscript, so if both keys are dirty only superscript is
        // written. Because IsDirty is used, a key explicitly set to false still writes Baseline,
        // which overrides any inherited raised or lowered text.
        if (cf.IsDirty(CharacterFormat.SuperscriptKey))
        {
            return new DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignment() { Val = cf.ValueOrDefault<bool>(CharacterFormat.SuperscriptKey) ? DocumentFormat.OpenXml.Wordprocessing.VerticalPositionValues.Superscript : DocumentFormat.OpenXml.Wordprocessing.VerticalPositionValues.Baseline };
        }
        // This branch is reached only when the superscript key is not dirty.
        if (cf.IsDirty(CharacterFormat.SubscriptKey))
        {
            return new DocumentFormat.OpenXml.Wordprocessing.VerticalTextAlignment() { Val = cf.ValueOrDefault<bool>(CharacterFormat.SubscriptKey) ? DocumentFormat.OpenXml.Wordprocessing.VerticalPositionValues.Subscript : DocumentFormat.OpenXml.Wordprocessing.VerticalPositionValues.Baseline };
        }

        return null;
    }

    private DocumentFormat.OpenXml.Wordprocessing.Underline CreateUnderline(CharacterFormat cf)
    {
        UnderlineType value;
        // An unset underline type means no Underline element at all. By contrast,
        // UnderlineType.None writes an explicit none, which turns off an inherited underline.
        if (!cf.Get(CharacterFormat.UnderlineTypeKey, out value))
            return null;

        DocumentFormat.OpenXml.Wordprocessing.Underline result = new DocumentFormat.OpenXml.Wordprocessing.Underline();
        switch (value)
        {
            case UnderlineType.None:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.None;
                break;
            case UnderlineType.Dashed:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.Dash;
                break;
            case UnderlineType.DotDash:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DotDash;
                break;
            case UnderlineType.DotDotDash:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.DotDotDash;
                break;
            case UnderlineType.Dotted:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.Dotted;
                break;
            case UnderlineType.Double:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.Double;
                break;
            case UnderlineType.DoubleWave:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.WavyDouble;
                break;
            case UnderlineType.Single:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.Single;
                break;
            case UnderlineType.Wave:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.Wave;
                break;
            // Any UnderlineType value not listed above falls back to a single underline.
            default:
                result.Val = DocumentFormat.OpenXml.Wordprocessing.UnderlineValues.Single;
                break;
        }

        // The colour is written only when its key is dirty, so an unset colour leaves the
        // attribute absent. It is read with ValueOrDefault because IsDirty has already shown that
        // the key has a value.
        if (cf.IsDirty(CharacterFormat.UnderlineColorKey))
        {
            result.Color = cf.ValueOrDefault<Color>(CharacterFormat.UnderlineColorKey).ToColorString();
        }

        return result;
    }

    /// <summary>
    /// Fills an existing border element in place rather than creating one. The caller supplies the
    /// concrete BorderType subclass for the side being written.
    /// </summary>
    private void ApplyBorder(Cyledex.Documents.ObjectModel.Border b, Length distance, DocumentFormat.OpenXml.Wordprocessing.BorderType border)
    {
        // Border.None writes Nil and returns early, so no colour, space or size is set for it.
        if (b == Border.None)
        {
            border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Nil;
            return;
        }

        border.Color = b.Color.ToColorString();

        // A zero distance leaves Space unset. Otherwise the distance in points is cast to uint,
        // which drops any fractional part.
        if (distance != Length.Zero)
            border.Space = (uint)distance.Points;

        switch (b.Style)
        {
            case BorderStyle.Dashed:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Dashed;
                break;
            case BorderStyle.DotDash:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.DotDash;
                break;
            case BorderStyle.DotDotDash:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.DotDotDash;
                break;
            case BorderStyle.Dotted:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Dotted;
                break;
            case BorderStyle.Double:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Double;
                break;
            case BorderStyle.DoubleWave:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.DoubleWave;
                break;
            case BorderStyle.Single:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Single;
                break;
            case BorderStyle.Triple:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Triple;
                break;
            case BorderStyle.Wave:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.Wave;
                break;
            // A style not listed above is written as None. Colour, space and size are still set
            // below it.
            default:
                border.Val = DocumentFormat.OpenXml.Wordprocessing.BorderValues.None;
                break;
        }

        // Border width is measured in eighths of a point, so the Length is converted with
        // ToEighthsOfAPoint. By that unit a 1-point border becomes a size of 8.
        border.Size = (uint)b.Width.ToEighthsOfAPoint();
    }
}
