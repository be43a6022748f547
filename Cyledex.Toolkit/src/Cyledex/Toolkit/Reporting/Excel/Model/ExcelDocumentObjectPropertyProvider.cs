/*
 * Holds a fixed catalog of Excel document objects (Cell, Shape) and their formatting properties in
 * static lists, and answers lookups against it. A document object's properties are chosen by
 * mapping its code to a property category and filtering the catalog by that category. Lookups by
 * code return the single matching entry or throw. Because the lists are static, every instance,
 * including the shared Instance, reads the same catalog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Excel.Model;

internal class ExcelDocumentObjectPropertyProvider : IDocumentObjectPropertyProvider
{
    /// <summary>
    /// Holds two entries, and each code appears once. The lookups by code depend on this, because
    /// SingleOrDefault throws on duplicates.
    /// </summary>
    private static readonly List<ExcelDocumentObject> _excelDocumentObjects =
    [
        new ExcelDocumentObject(ExcelDocumentObjectCode.Cell, Strings.ExcelDocumentObjectCodeDescriptions_Cell),
        new ExcelDocumentObject(ExcelDocumentObjectCode.Shape, Strings.ExcelDocumentObjectCodeDescriptions_Shape)
    ];

    /// <summary>
    /// All six entries are in the CellFormat category, so a Cell object gets all six of them.
    /// </summary>
    private static readonly List<ExcelDocumentObjectProperty> _excelDocumentObjectProperties =
    [
        new ExcelDocumentObjectProperty(ExcelDocumentObjectPropertyCode.TextColor, Strings.DocumentObjectPropertyCode_TextColor, DocumentObjectPropertyType.Color, ExcelDocumentObjectPropertyCategory.CellFormat),
        new ExcelDocumentObjectProperty(ExcelDocumentObjectPropertyCode.Bold, Strings.DocumentObjectPropertyCode_Bold, DocumentObjectPropertyType.Boolean, ExcelDocumentObjectPropertyCategory.CellFormat),
        new ExcelDocumentObjectProperty(ExcelDocumentObjectPropertyCode.Italic, Strings.DocumentObjectPropertyCode_Italic, DocumentObjectPropertyType.Boolean, ExcelDocumentObjectPropertyCategory.CellFormat),
        new ExcelDocumentObjectProperty(ExcelDocumentObjectPropertyCode.Underline, Strings.DocumentObjectPropertyCode_Underline, DocumentObjectPropertyType.Boolean, ExcelDocumentObjectPropertyCategory.CellFormat),
        new ExcelDocumentObjectProperty(ExcelDocumentObjectPropertyCode.FontSize, Strings.DocumentObjectPropertyCode_FontSize, DocumentObjectPropertyType.Decimal, ExcelDocumentObjectPropertyCategory.CellFormat),
        new ExcelDocumentObjectProperty(ExcelDocumentObjectPropertyCode.CellBackgroundColor, Strings.DocumentObjectPropertyCode_CellBackgroundColor, DocumentObjectPropertyType.Color, ExcelDocumentObjectPropertyCategory.CellFormat)
    ];

    /// <summary>
    /// This shared instance holds no state of its own, since the catalog lists are static.
    /// </summary>
    public static ExcelDocumentObjectPropertyProvider Instance { get; } = new ExcelDocumentObjectPropertyProvider();

    public IEnumerable<IDocumentObject> GetRegisteredDocumentObjects()
    {
        // AsReadOnly wraps the list, so callers cannot cast the result back to List and change the
        // catalog.
        return _excelDocumentObjects.AsReadOnly();
    }

    public IEnumerable<IDocumentObjectProperty> GetDocumentObjectProperties(IDocumentObject documentObject)
    {
        // Any IDocumentObject that is not an ExcelDocumentObject, null included, throws before its
        // code is read.
        if (documentObject is not ExcelDocumentObject excelDocumentObject)
        {
            throw new Exception(Strings.Error_UnsupportedDocumentObject);
        }

        // A code outside Cell and Shape throws, and the object's code is formatted into the
        // message.
        return excelDocumentObject.Code switch
        {
            ExcelDocumentObjectCode.Cell => GetPropertiesForCategory(ExcelDocumentObjectPropertyCategory.CellFormat),
            ExcelDocumentObjectCode.Shape => GetPropertiesForCategory(ExcelDocumentObjectPropertyCategory.ShapeFormat),
            _ => throw new Exception(string.Format(Strings.Error_UnsupportedPropertyOfDocumentObject, Strings.DocumentObjectProperty, excelDocumentObject.Code))
        };
    }

    private static IEnumerable<ExcelDocumentObjectProperty> GetPropertiesForCategory(ExcelDocumentObjectPropertyCategory category)
    {
        // The bitwise test matches a property whose category shares at least one flag bit with the
        // requested category. ToList makes a new list on each call.
        return _excelDocumentObjectProperties.Where(p => (p.Category & category) != 0).ToList();
    }

    internal ExcelDocumentObject GetDocumentObjectByCode(ExcelDocumentObjectCode code)
    {
        // SingleOrDefault gives null when no entry has the code, and the coalesce then throws with
        // the code in the message.
        return _excelDocumentObjects.SingleOrDefault(p => p.Code == code) ?? throw new Exception(string.Format(Strings.Error_NoDocumentObjectWithCode, code));
    }

    internal ExcelDocumentObjectProperty GetDocumentObjectPropertyByCode(ExcelDocumentObjectPropertyCode code)
    {
        // This works the same way as the object lookup. A missing code throws a formatted
        // exception, and duplicate codes in the catalog would make SingleOrDefault throw instead.
        return _excelDocumentObjectProperties.SingleOrDefault(p => p.Code == code) ?? throw new Exception(string.Format(Strings.Error_NoDocumentObjectPropertyWithCode, code));
    }
}
