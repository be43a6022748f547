using System.Collections.Generic;
using System.Text;

/// <summary>
/// The value of a CSS declaration, or the arguments of a CSS function: its terms in order.
/// </summary>
internal sealed class ArgumentList
{
    private readonly List<FunctionArgument> terms = new List<FunctionArgument>();

    public List<FunctionArgument> GetTerms()
    {
        return terms;
    }

    /// <summary>
    /// Every term after the first is written after its separator and a space.
    /// </summary>
    public override string ToString()
    {
        var text = new StringBuilder();
        for (int i = 0; i < terms.Count; i++)
        {
            if (i > 0)
                text.Append(terms[i].GetLeadingChar()).Append(' ');
            text.Append(terms[i]);
        }
        return text.ToString();
    }
}

/// <summary>
/// A CSS rule set; no member of it is used yet.
/// </summary>
internal sealed class BlockNode
{
}

/// <summary>
/// A colour given as hue, saturation and lightness, each scaled onto 0-255.
/// </summary>
internal sealed class HslColor
{
    private readonly double hue;
    private readonly double saturation;
    private readonly double lightness;

    internal HslColor(int hue, int saturation, int lightness)
    {
        this.hue = hue / 255.0;
        this.saturation = saturation / 255.0;
        this.lightness = lightness / 255.0;
    }

    internal Cyledex.Toolkit.Documents.Color ToColor()
    {
        double q = lightness < 0.5 ? lightness * (1 + saturation) : lightness + saturation - lightness * saturation;
        double p = 2 * lightness - q;
        return Cyledex.Toolkit.Documents.Color.FromRgb(Channel(p, q, hue + 1 / 3.0), Channel(p, q, hue), Channel(p, q, hue - 1 / 3.0));
    }

    private static byte Channel(double p, double q, double t)
    {
        t = t < 0 ? t + 1 : t > 1 ? t - 1 : t;
        double value = t < 1 / 6.0 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2 / 3.0 ? p + (q - p) * (2 / 3.0 - t) * 6 : p;
        return (byte)System.Math.Round(value * 255);
    }
}

internal static class AttributeValueReader
{
    /// <summary>
    /// The value of the element's attribute name in namespace ns (none when null), or
    /// defaultValue when the element has no such attribute.
    /// </summary>
    internal static string Read(System.Xml.Linq.XNamespace ns, System.Xml.Linq.XElement element, string name, string defaultValue)
    {
        return (string)element.Attribute((ns ?? System.Xml.Linq.XNamespace.None) + name) ?? defaultValue;
    }
}
