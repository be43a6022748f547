/*
 * Holds the three parts of a CSS attribute selector (attribute name, optional match operator and
 * value) as mutable fields behind get/set pairs, and renders them back to selector text. The
 * operator can be set directly, or parsed from an enum member name and read back as that name.
 * ToString writes the operator and value only when an operator is set, so a selector with no
 * operator renders as a bare presence test such as [name].
 */
using OpenXmlPowerTools.HtmlToWml.CSS;
using System;
using System.Text;

/// <summary>
/// Denotes a CSS attribute selector.
/// </summary>
internal sealed class AttributeSelector
{
    /// <summary>
    /// Initializes a new instance of the <see cref="AttributeSelector"/> class.
    /// </summary>
    public AttributeSelector()
    { }

    /// <summary>
    /// The name of the attribute to test.
    /// </summary>
    public string GetName()
    {
        return name;
    }

    /// <summary>
    /// The name of the attribute to test.
    /// </summary>
    public void SetName(string value)
    {
        name = value;
    }

    public CssAttributeOperator? GetMatchOperator()
    {
        return matchOperator;
    }

    public void SetMatchOperator(CssAttributeOperator? value)
    {
        matchOperator = value;
    }

    /// <summary>
    /// Returns the enum member name, such as "BeginsWith", not the CSS symbol; returns null when no
    /// operator is set.
    /// </summary>
    public string GetMatchOperatorName()
    {
        if (matchOperator.HasValue)
        {
            return matchOperator.Value.ToString();
        }

        return null;
    }

    public void ParseMatchOperator(string operatorName)
    {
        // Enum.Parse here is case-sensitive and throws for a null name or a name that is not a
        // CssAttributeOperator member; in that case the earlier operator stays in place.
        matchOperator = (CssAttributeOperator)Enum.Parse(typeof(CssAttributeOperator), operatorName);
    }

    /// <summary>
    /// The value to test.
    /// </summary>
    public string GetValue()
    {
        return value;
    }

    /// <summary>
    /// The value to test.
    /// </summary>
    public void SetValue(string value)
    {
        this.value = value;
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        // Example: name "lang", operator Hyphenated and value "en" give [lang|=en]; the value is
        // appended without quotes.
        stringBuilder.AppendFormat("[{0}", name);
        if (matchOperator.HasValue)
        {
            switch (matchOperator)
            {
                case CssAttributeOperator.Equals:
                    stringBuilder.Append('=');
                    break;
                case CssAttributeOperator.InList:
                    stringBuilder.Append("~=");
                    break;
                case CssAttributeOperator.Hyphenated:
                    stringBuilder.Append("|=");
                    break;
                case CssAttributeOperator.BeginsWith:
                    stringBuilder.Append("^=");
                    break;
                case CssAttributeOperator.EndsWith:
                    stringBuilder.Append("$=");
                    break;
                case CssAttributeOperator.Contains:
                    stringBuilder.Append("*=");
                    break;
            }

            // A null value appends nothing, so an operator with no value renders as, for example,
            // [name=].
            stringBuilder.Append(value);
        }

        stringBuilder.Append(']');
        return stringBuilder.ToString();
    }

    private string name;

    private CssAttributeOperator? matchOperator;

    private string value;
}
