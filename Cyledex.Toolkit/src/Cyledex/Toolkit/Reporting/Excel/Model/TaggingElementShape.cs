using System;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Cyledex.Toolkit.Reporting.Excel.Model;

/// <summary>
/// Represents the location of the tagging element in worksheets of Excel document using drawing shape.
/// </summary>
internal class TaggingElementShape
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TaggingElementShape"/> class.
    /// </summary>
    /// <param name="worksheetIdentifier">The identifier of the Excel worksheet.</param>
    /// <param name="shapeId">The identifier of the drawing shape in the worksheet.</param>
    public TaggingElementShape(string worksheetIdentifier, int shapeId)
    {
        WorksheetIdentifier = worksheetIdentifier;
        ShapeId = shapeId;
    }

    /// <summary>
    /// The worksheet must be quoted and the shape id must be bare digits after '!', for example
    /// "'Sheet 1'!42".
    /// </summary>
    static private readonly Regex _stringParseRegex = new Regex(@"^\'(?<worksheet>.*?)\'!(?<shapeId>[0-9]+)$", RegexOptions.Compiled);

    /// <summary>
    /// Images and barcodes sit in drawing shapes. Every other element is located through a named
    /// range.
    /// </summary>
    static public bool IsShapeBasedTaggingElement(Reporting.Model.Element element)
    {
        return element is Reporting.Model.ImageElement
               || element is Reporting.Model.BarcodeElement;
    }

    /// <summary>
    /// Same rule applied to the data-object model types, so both model layers agree on which
    /// elements are shape-based.
    /// </summary>
    static public bool IsShapeBasedTaggingElement(Reporting.Model.DataObjects.Element element)
    {
        return element is ImageElementModel
               || element is BarcodeElementModel;
    }

    /// <summary>
    /// Parses the specified text representation into a tagging element instance.
    /// </summary>
    /// <param name="locationString">The string in the format produced by <see cref="TaggingElementShape"/>.<see cref="ToString"/> method.</param>
    /// <param name="taggingElementShape">The tagging element instance created from the string if parsing was successful.</param>
    /// <returns>Returns a value indicating whether it was possible to parse the string as <see cref="TaggingElementShape"/></returns>
    /// <exception cref="Exception">The string is not formatted correctly.</exception>
    static public bool TryParse(string locationString, [NotNullWhen(true)] out TaggingElementShape? taggingElementShape)
    {
        var match = _stringParseRegex.Match(locationString);
        if (!match.Success)
        {
            taggingElementShape = null;
            return false;
        }

        var worksheetIdentifier = match.Groups["worksheet"].Value;
        var shapeIdStr = match.Groups["shapeId"].Value;
        // The regex already guarantees digits, so this fails only when the digits overflow int.
        // That case throws instead of returning false.
        if (!int.TryParse(shapeIdStr, out var shapeId))
        {
            throw new Exception($"Unexpexted shapeId '{shapeIdStr}'. It has to be an integer.");
        }

        taggingElementShape = new TaggingElementShape(worksheetIdentifier, shapeId);
        return true;
    }

    /// <summary>
    /// Gets the identifier of the Excel worksheet where the drawing shape is located.
    /// </summary>
    public string WorksheetIdentifier { get; }

    /// <summary>
    /// Gets the identifier of the drawing shape in the worksheet.
    /// </summary>
    public int ShapeId { get; }

    /// <summary>
    /// Returns the text representation of the current instance.
    /// </summary>
    /// <returns>The text representation of the current instance.</returns>
    public override string ToString()
    {
        // Always quotes the worksheet, so the result has the form TryParse expects, for example
        // "'Sheet 1'!42".
        return $"'{WorksheetIdentifier}'!{ShapeId}";
    }
}
