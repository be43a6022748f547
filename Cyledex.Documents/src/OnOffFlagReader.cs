using System;
using System.Globalization;
using Cyledex.Documents.ObjectModel;
using DocumentFormat.OpenXml.Wordprocessing;
using Color = Cyledex.Documents.ObjectModel.Color;

// Written for this build: the small value readers the DOCX importer calls (on/off flags, table
// measures, VML lengths and colours).

/// <summary>
/// Reads simple WordprocessingML and VML values.
/// </summary>
internal static class OnOffFlagReader
{
    /// <summary>
    /// An on/off element: null when it is absent, true when it has no val, else its val.
    /// </summary>
    internal static bool? ReadFlag<T>(T element) where T : OnOffType
    {
        if (element == null)
            return null;
        if (element.Val == null || !element.Val.HasValue)
            return true;
        return element.Val.Value;
    }

    /// <summary>
    /// An on/off-only element (cantSplit, tblHeader, noWrap): null when absent, true when it has no
    /// val or val on.
    /// </summary>
    internal static bool? ReadFlag(OnOffOnlyType element)
    {
        if (element == null)
            return null;
        if (element.Val == null || !element.Val.HasValue)
            return true;
        return element.Val.Value == OnOffOnlyValues.On;
    }

    /// <summary>
    /// A table measure given in twips (dxa, or no type): null when absent or in another unit.
    /// </summary>
    internal static Length? GetLength(TableWidthType measure)
    {
        if (measure == null || measure.Width == null || !measure.Width.HasValue)
            return null;
        if (measure.Type != null && measure.Type.HasValue && measure.Type.Value != TableWidthUnitValues.Dxa)
            return null;
        return Length.FromString(measure.Width.Value, LengthUnits.Twip);
    }

    /// <summary>
    /// A table width in fiftieths of a percent ("2500"), or a percentage ("50%") turned into
    /// fiftieths of a percent.
    /// </summary>
    internal static double ParseTableWidthPercentage(string value)
    {
        if (string.IsNullOrEmpty(value))
            return 0;
        string text = value.Trim();
        double number;
        if (text.EndsWith("%", StringComparison.Ordinal))
        {
            if (double.TryParse(text.Substring(0, text.Length - 1), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number * 50;
            return 0;
        }
        return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
    }

    /// <summary>
    /// A VML/CSS length such as "72pt", "1in", "2.5cm", "10mm", "96px", "6pc". A number without a
    /// unit is taken in defaultUnit (one of those suffixes).
    /// </summary>
    internal static bool TryParsePoints(string value, string defaultUnit, out Length length)
    {
        length = Length.Zero;
        if (string.IsNullOrEmpty(value))
            return false;
        string text = value.Trim().ToLowerInvariant();
        string unit = defaultUnit;
        int end = text.Length;
        while (end > 0 && char.IsLetter(text[end - 1]))
            end--;
        if (end < text.Length)
            unit = text.Substring(end);
        double number;
        if (!double.TryParse(text.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            return false;
        switch (unit)
        {
            case "pt": length = Length.FromPoints(number); return true;
            case "in": length = Length.FromInches(number); return true;
            case "cm": length = Length.FromCentimeters(number); return true;
            case "mm": length = Length.FromMillimeters(number); return true;
            case "pc":
            case "pi": length = Length.FromPicas(number); return true;
            case "px": length = Length.FromPoints(number * 72 / 96); return true;
            case "emu": length = Length.FromEmus(number); return true;
            default: return false;
        }
    }

    /// <summary>
    /// A VML colour ("#RGB", "#RRGGBB", a colour name, each optionally followed by a system
    /// colour index such as "black [3213]"); null when it cannot be read.
    /// </summary>
    internal static Brush TryParseToBrush(string value)
    {
        if (string.IsNullOrEmpty(value))
            return null;
        string text = value.Trim();
        int space = text.IndexOf(' ');
        if (space > 0)
            text = text.Substring(0, space);
        if (text.StartsWith("#", StringComparison.Ordinal))
        {
            string hex = text.Substring(1);
            if (hex.Length == 3)
                hex = new string(new[] { hex[0], hex[0], hex[1], hex[1], hex[2], hex[2] });
            uint rgb;
            if (hex.Length == 6 && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
                return new SolidColorBrush(Color.FromArgb(0xFF000000u | rgb));
            return null;
        }
        Color named;
        if (Color.TryGetFromName(text, out named))
            return new SolidColorBrush(named);
        return null;
    }
}
