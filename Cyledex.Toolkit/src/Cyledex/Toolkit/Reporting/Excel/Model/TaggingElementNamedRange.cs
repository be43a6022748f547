using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Cyledex.Toolkit.Reporting.Excel.Model;

/// <summary>
/// Represents the location of the tagging element in worksheets of Excel document using range name.
/// </summary>
[ComVisible(true)]
public class TaggingElementNamedRange
{
    private readonly string _worksheetIdentifier;
    private readonly string _namedRangeName;

    /// <summary>
    /// Initializes a new instance of the <see cref="TaggingElementNamedRange"/> class.
    /// </summary>
    /// <param name="worksheetIdentifier">The identifier of the Excel worksheet.</param>
    /// <param name="namedRangeName">The name of the range in the worksheet.</param>
    public TaggingElementNamedRange(string worksheetIdentifier, string namedRangeName)
    {
        _worksheetIdentifier = worksheetIdentifier;
        _namedRangeName = namedRangeName;
    }

    /// <summary>
    /// Both names must be wrapped in single quotes, and the '!' between them is optional. The lazy
    /// groups stop at the first closing quote, so "'Sheet1'!'Total'" yields worksheet "Sheet1" and
    /// range "Total".
    /// </summary>
    static private readonly Regex _stringParseRegex = new Regex(@"^\'(?<worksheet>.*?)\'[!]?\'(?<namedRange>.*?)\'$", RegexOptions.Compiled);

    /// <summary>
    /// Parses the specified text representation into a tagging element instance in case it describes named ranges.
    /// </summary>
    /// <param name="namedRangeString">The string in the format produced by <see cref="TaggingElementNamedRange"/>.<see cref="ToString"/> method.</param>
    /// <param name="taggingElementNamedRange">The tagging element instance created from the string if parsing was successful.</param>
    /// <returns>Returns a value indicating whether it was possible to parse the string as <see cref="TaggingElementNamedRange"/></returns>
    static public bool TryParse(string namedRangeString, [NotNullWhen(true)][MaybeNullWhen(false)] out TaggingElementNamedRange? taggingElementNamedRange)
    {
        // Returns false, never throws, for text that does not match. A null string makes
        // Regex.Match throw ArgumentNullException.
        var match = _stringParseRegex.Match(namedRangeString);
        if (!match.Success)
        {
            taggingElementNamedRange = null;
            return false;
        }

        var worksheetIdentifier = match.Groups["worksheet"].Value;
        var namedRangeName = match.Groups["namedRange"].Value;

        // The captured parts are stored without their surrounding quotes.
        taggingElementNamedRange = new TaggingElementNamedRange(worksheetIdentifier, namedRangeName);
        return true;
    }

    /// <summary>
    /// Gets the identifier of the Excel worksheet where the named range is defined.
    /// </summary>
    public string WorksheetIdentifier { get { return _worksheetIdentifier; } }

    /// <summary>
    /// Gets the name of the range.
    /// </summary>
    public string NamedRangeName { get { return _namedRangeName; } }

    /// <summary>
    /// Returns the text representation.
    /// </summary>
    /// <returns>The text representation of the current instance.</returns>
    public override string ToString()
    {
        // Each part in single quotes, the form TryParse reads back (the model data stores this
        // text): "Sheet1" and "Total" produce "'Sheet1'!'Total'". (It lacked the outer quotes,
        // so a saved template did not load.)
        return $"'{WorksheetIdentifier}'!'{NamedRangeName}'";
    }
}
