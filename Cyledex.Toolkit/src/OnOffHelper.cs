/*
 * Converts Open XML wordprocessing values into plain .NET values and parses CSS-like text into
 * toolkit lengths, brushes and colors. A null wrapper and a wrapper without a value are treated
 * alike, giving null, false or default. On/off elements read as on when present without a val, and
 * as null when absent. Length parsing takes the first number in the text and converts it by its
 * unit or by a default unit the caller supplies.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;

using Cyledex.Toolkit;
using Cyledex.Toolkit.Documents;

using Color = Cyledex.Toolkit.Documents.Color;

internal static class OnOffHelper
{
    public static T? ToNullableEnum<T>(EnumValue<T> value)
        where T : struct, IEnumValue, IEnumValueFactory<T>
    {
        if (value == null)
            return null;

        if (!value.HasValue)
            return null;

        return value.Value;
    }

    public static bool OnOffValueToBool(OnOffValue val)
    {
        if (val == null || !val.HasValue)
            return false;

        return val.Value;
    }

    public static bool? OnOffTypeToNullable<T>(T value) where T : OnOffType
    {
        if (value == null)
            return null;

        // The element exists but has no val, which Open XML reads as on, so the result is true
        // rather than null.
        if (value.Val == null || !value.Val.HasValue)
            return true;

        return value.Val.Value;
    }
    
    public static bool? OnOffOnlyToNullableBool(OnOffOnlyType value)
    {
        if (value == null)
            return null;

        // A missing val counts as on; otherwise only OnOffOnlyValues.On gives true, so Off gives
        // false.
        return (value.Val == null || value.Val.Value == OnOffOnlyValues.On);
    }
    
    public static bool? OnOffTypeToNullableBool<T>(T value) where T : OnOffType
    {
        if (value == null)
            return null;

        if (value.Val == null || !value.Val.HasValue)
            return true;

        return value.Val.Value;
    }


    /// <summary>
    /// Try pattern that lets callers tell an absent value from a real zero, since both leave value
    /// at default(T).
    /// </summary>
    public static bool TryGetSimpleValue<T>(OpenXmlSimpleValue<T> val, out T value) where T : struct
    {
        if (val == null || !val.HasValue)
        {
            value = default(T);
            return false;
        }

        value = val.Value;
        return true;
    }


    public static T? GetNullableSimpleValue<T>(OpenXmlSimpleValue<T> val) where T : struct
    {
        if (val == null || !val.HasValue)
        {
            return null;
        }

        return val.Value;
    }


    public static T GetSimpleValueOrDefault<T>(OpenXmlSimpleValue<T> val) where T : struct
    {
        if (val == null || !val.HasValue)
        {
            return default(T);
        }

        return val.Value;
    }


    public static Length? TableWidthToLength(TableWidthType width)
    {
        if (width != null && (width.Width != null && width.Width.HasValue))
        {
            // Only dxa widths, or widths with no type, are converted, with the number read as
            // twips; any other unit type gives null.
            if (width.Type == null || width.Type.Value == TableWidthUnitValues.Dxa)
                return Length.Parse(width.Width.Value, LengthUnit.Twip);
        }

        return null;
    }


    /// <summary>
    /// The pattern is unanchored, so Match finds the first unsigned number anywhere in the string;
    /// ParseNumber ignores the unit group.
    /// </summary>
    private static readonly Regex SCssLengthRx = new Regex(@"(?<value>[0-9]+(\.[0-9]+)?)\s*(?<unit>px|mm|q|in|pc|pt|cm)?", RegexOptions.Compiled);

    public static double ParseNumber(string str)
    {
        Match m = SCssLengthRx.Match(str);
        if (!m.Success)
            throw new Exception(string.Format(Strings.IllegalRelativeAbsoluteLengthFormat, str));

        // Invariant culture keeps the dot as the decimal separator whatever the thread culture, so
        // "12.5px" gives 12.5.
        return Double.Parse(m.Groups["value"].Value, CultureInfo.InvariantCulture);
    }
    
    public static Brush ParseBrush(string str)
    {
        if (string.IsNullOrEmpty(str))
            return null;

        if (str[0] == '#')
        {
            // Only the six characters after '#' are passed on, so "#ff0000aa" uses "ff0000" and a
            // short form like "#fff" gives null.
            if (str.Length >= 7)
            {
                return Color.FromHex(str.Substring(1, 6));
            }
            return null;
        }

        // Text without a leading '#' is looked up as a color name; unknown names give null.
        Color c;
        if (Color.TryGetFromName(str, out c))
        {
            return c;
        }

        return null;
    }

    public static Color ParseColor(string str)
    {
        // Same rules as ParseBrush, but a failure gives Color.Empty instead of null.
        if (string.IsNullOrEmpty(str))
            return Color.Empty;

        if (str[0] == '#')
        {
            if (str.Length >= 7)
            {
                return Color.FromHex(str.Substring(1, 6));
            }
            return Color.Empty;
        }

        Color c;
        if (Color.TryGetFromName(str, out c))
        {
            return c;
        }

        return Color.Empty;
    }

    private static readonly Regex SCssLengthInUnitsRx = new Regex(@"(?<value>[-+]?([0-9]+(\.[0-9]+)?|\.[0-9]+))\s*(?<unit>px|mm|q|in|pc|pt|cm)?", RegexOptions.Compiled);

    public static bool TryParseLength(string str, string defaultUnits, out Length length)
    {
        if (string.IsNullOrEmpty(str))
        {
            length = Length.Zero;
            return false;
        }

        // This pattern also accepts a leading sign and a fraction with no integer digits, such as
        // "-.5in".
        Match m = SCssLengthInUnitsRx.Match(str);
        if (!m.Success)
        {
            length = Length.Zero;
            return false;
        }

        double value = Double.Parse(m.Groups["value"].Value, CultureInfo.InvariantCulture);

        if (m.Groups["sign"].Success)
        {
            value *= -1;
        }

        string unit = m.Groups["unit"].Value.ToLower();
        // When the text has no unit, defaultUnits stands in for it, so "12" with "pt" becomes 12
        // points.
        if (string.IsNullOrEmpty(unit))
        {
            unit = defaultUnits;
        }

        switch (unit)
        {
            case "cm":
                length = Length.FromCentimeters(value);
                break;
            case "mm":
                // Millimetres go through centimetres: "25mm" gives Length.FromCentimeters(2.5).
                length = Length.FromCentimeters(value / 10.0);
                break;
            case "in":
                length = Length.FromInches(value);
                break;
            case "pt":
                length = Length.FromPoints(value);
                break;
            case "px":
                length = Length.FromRatioToPoints(value, 96d);
                break;
            // Any unit not listed, including a defaultUnits value the switch does not know, gets
            // the same conversion as px.
            default:
                length = Length.FromRatioToPoints(value, 96d);
                break;
        }

        return true;
    }

    public static bool TryGetAlternateContentChild<T>(this OpenXmlCompositeElement elem, out T child, bool fallback) where T : OpenXmlElement
    {
        // Only the first AlternateContent child is examined, and within it only the first Fallback
        // or Choice element, picked by the fallback flag.
        var altChunk = elem.GetFirstChild<AlternateContent>();
        if (altChunk != null)
        {
            if (fallback)
            {
                var fallbackElem = altChunk.GetFirstChild<AlternateContentFallback>();
                if (fallbackElem != null)
                {
                    child = fallbackElem.GetFirstChild<T>();
                    if (child != null)
                    {
                        return true;
                    }
                }
            }
            else
            {
                var choiceElem = altChunk.GetFirstChild<AlternateContentChoice>();
                if (choiceElem != null)
                {
                    child = choiceElem.GetFirstChild<T>();
                    if (child != null)
                    {
                        return true;
                    }
                }
            }
        }

        // Reached when any level is missing; child is null, so callers must check the return
        // value.
        child = null;
        return false;
    }
}
