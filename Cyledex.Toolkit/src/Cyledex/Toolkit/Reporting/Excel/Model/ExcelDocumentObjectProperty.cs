/*
 * Describes one property of an Excel document object: its code, display name, value type and
 * category, all fixed at construction. It also gives a readable description of the category, which
 * is localized for the two known categories.
 */
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Excel.Model;

/// <summary>
/// Represents a property of <see cref="ExcelDocumentObject"/>.
/// </summary>
[System.Runtime.InteropServices.ComVisible(true)]
public class ExcelDocumentObjectProperty : IDocumentObjectProperty
{
    private readonly ExcelDocumentObjectPropertyCode _code;
    private readonly string _name;
    private readonly DocumentObjectPropertyType _propertyType;
    private readonly ExcelDocumentObjectPropertyCategory _category;

    /// <summary>
    /// The constructor is internal, so instances come from inside the assembly, such as the static
    /// list in the property provider. Values are stored as given, with no checks.
    /// </summary>
    internal ExcelDocumentObjectProperty(ExcelDocumentObjectPropertyCode code, string name, DocumentObjectPropertyType type, ExcelDocumentObjectPropertyCategory category)
    {
        _code = code;
        _name = name;
        _propertyType = type;
        _category = category;
    }

    /// <inheritdoc/>
    public ExcelDocumentObjectPropertyCode Code => _code;

    /// <inheritdoc/>
    public string Name => _name;

    /// <inheritdoc/>
    public DocumentObjectPropertyType PropertyType => _propertyType;

    /// <inheritdoc/>
    public ExcelDocumentObjectPropertyCategory Category => _category;

    /// <summary>
    /// Gets the description of the <see cref="ExcelDocumentObjectPropertyCategory"/>.
    /// </summary>
    public string CategoryDescription
    {
        get
        {
            // CellFormat and ShapeFormat map to localized description strings. Any other category
            // value, including one that combines several flags, falls back to the enum's ToString
            // text, which is not localized.
            return Category switch
            {
                ExcelDocumentObjectPropertyCategory.CellFormat => Strings.ExcelDocumentObjectPropertyCategory_CellFormatDescription,
                ExcelDocumentObjectPropertyCategory.ShapeFormat => Strings.ExcelDocumentObjectPropertyCategory_ShapeFormatDescription,
                _ => Category.ToString(),
            };
        }
    }
}
