using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Excel.Model;

/// <summary>
/// Represents an object in an Excel document, for example, a cell or a shape.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
public class ExcelDocumentObject : IDocumentObject
{
    private readonly ExcelDocumentObjectCode _code;
    private readonly string _name;

    /// <summary>
    /// Instances are created only inside this assembly.
    /// </summary>
    internal ExcelDocumentObject(ExcelDocumentObjectCode code, string name)
    {
        _code = code;
        _name = name;
    }

    /// <inheritdoc/>
    public ExcelDocumentObjectCode Code => _code;

    /// <summary>
    /// The explicit interface Id is the numeric value of Code, so codes must be unique to keep Ids
    /// apart.
    /// </summary>
    int IDocumentObject.Id => (int)_code;

    /// <inheritdoc/>
    public string Name => _name;
}
