using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Collects GS1 elements (application identifier and data), checks them and gives their printed
/// form "(01)…(10)…" and the form a GS1 barcode encodes.
/// </summary>
internal sealed class GroupedAttributeBuilder
{
    private const char GroupSeparator = '\u001D';
    private const char Fnc1 = '\u00F1';

    /// <summary>Application identifiers whose data has a fixed number of digits.</summary>
    private static readonly Dictionary<string, int> FixedLengthIdentifiers = new Dictionary<string, int>
    {
        { "00", 18 }, { "01", 14 }, { "02", 14 }, { "11", 6 }, { "12", 6 }, { "13", 6 }, { "15", 6 }, { "16", 6 }, { "17", 6 }, { "20", 2 },
    };

    private readonly List<(string Identifier, string Value, bool GenerateControlCharacter)> _elements = new List<(string, string, bool)>();

    public void AddElement(string identifier, string value, bool generateControlCharacter)
    {
        _elements.Add((identifier, value, generateControlCharacter));
    }

    /// <summary>
    /// The printed form for cfx:gs1print (declared to give a string): one simple-type str element
    /// holding "(01)…(10)…", as a node set the XPath engine passes on like the other functions'
    /// results (cfx:gs1 gives the Gs1Data element itself).
    /// </summary>
    public System.Xml.XPath.XPathNodeIterator ToNavigator()
    {
        return new NavigatorResult(XsltExtensionFunction.CreateStringElement(GetOriginalData(), false).CreateNavigator());
    }

    public bool Validate(out string error)
    {
        if (_elements.Count == 0)
        {
            error = "There are no GS1 elements.";
            return false;
        }
        foreach (var (identifier, value, _) in _elements)
        {
            if (identifier == null || identifier.Length < 2 || identifier.Length > 4 || !identifier.All(char.IsDigit))
            {
                error = $"'{identifier}' is not a GS1 application identifier.";
                return false;
            }
            if (string.IsNullOrEmpty(value))
            {
                error = $"The application identifier ({identifier}) has no data.";
                return false;
            }
            if (FixedLengthIdentifiers.TryGetValue(identifier, out int length) && (value.Length != length || !value.All(char.IsDigit)))
            {
                error = $"The data of ({identifier}) must have {length} digits.";
                return false;
            }
            if ((identifier == "00" || identifier == "01" || identifier == "02") && !HasValidCheckDigit(value))
            {
                error = $"The check digit of ({identifier}){value} is wrong.";
                return false;
            }
        }
        error = null;
        return true;
    }

    /// <summary>The human-readable form, each element's identifier in parentheses before its data.</summary>
    public string GetOriginalData()
    {
        return string.Concat(_elements.Select(e => "(" + e.Identifier + ")" + e.Value));
    }

    /// <summary>
    /// The data a GS1 barcode encodes: a Code 128 starts with FNC1, and elements asking for a control
    /// character are followed by a group separator unless they come last.
    /// </summary>
    public string GetGs1Encoded(Gs1BarcodeType barcodeType)
    {
        var encoded = new StringBuilder();
        if (barcodeType == Gs1BarcodeType.Code128)
            encoded.Append(Fnc1);
        for (int i = 0; i < _elements.Count; i++)
        {
            encoded.Append(_elements[i].Identifier).Append(_elements[i].Value);
            if (_elements[i].GenerateControlCharacter && i < _elements.Count - 1)
                encoded.Append(GroupSeparator);
        }
        return encoded.ToString();
    }

    /// <summary>GS1 mod-10 check: weights 3 and 1 from the right, the last digit is the check digit.</summary>
    private static bool HasValidCheckDigit(string digits)
    {
        int sum = 0;
        for (int i = digits.Length - 2, weight = 3; i >= 0; i--, weight = 4 - weight)
            sum += (digits[i] - '0') * weight;
        return (10 - sum % 10) % 10 == digits[digits.Length - 1] - '0';
    }
}
