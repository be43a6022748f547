internal static partial class NamedRangeLoader
{
    /// <summary>
    /// Keys are the element ids. Entries of picture elements go in first and defined names
    /// are added after them.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, NamedRangeEntry> LoadNamedRanges(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadsheetDocument, ReportTemplate reportTemplate)
    {
        DocumentFormat.OpenXml.Packaging.WorkbookPart workbookPart = spreadsheetDocument.WorkbookPart;
        // A document without a workbook part throws before any entry is loaded.
        if (workbookPart == null)
            throw new System.Exception(ResourceStrings2.GetString(1197419472));
        System.Collections.Generic.Dictionary<string, NamedRangeEntry> dictionary = new System.Collections.Generic.Dictionary<string, NamedRangeEntry>();
        // The order matters because a defined name whose key LoadShapeRanges already added is
        // skipped, so the picture's own entry stands.
        LoadShapeRanges(spreadsheetDocument, dictionary, reportTemplate);
        LoadDefinedNames(workbookPart, dictionary);
        return (dictionary);
    }
    private static void LoadDefinedNames(DocumentFormat.OpenXml.Packaging.WorkbookPart workbookPart, System.Collections.Generic.Dictionary<string, NamedRangeEntry> ranges)
    {
        DocumentFormat.OpenXml.Spreadsheet.DefinedNames definedNames = workbookPart.Workbook.DefinedNames;
        // A workbook without defined names returns with only the picture entries.
        if (definedNames == null)
            return;
        foreach (DocumentFormat.OpenXml.Spreadsheet.DefinedName item in System.Linq.Enumerable.Cast<DocumentFormat.OpenXml.Spreadsheet.DefinedName>(definedNames))
        {
            string text2;
            int firstRow, firstColumn, lastRow, lastColumn;
            string b2;
            // A defined name without a name value is skipped.
            string text = item.Name?.Value;
            // All three checks must pass. TryParseDefinedName supplies the row and column bounds,
            // and TryGetNamedRangePartsFromName splits the name, with its second part becoming the
            // key. Names that fail either parse get no entry.
            if (text != null && IntParser.TryParseDefinedName(item, out text2, out firstRow, out firstColumn, out lastRow, out lastColumn) && Cyledex.Toolkit.Reporting.Excel.Model.TaggingElementNamedRangeName.TryGetNamedRangePartsFromName(text, out text2, out b2))
            {
                // The entry keeps both the key and the full defined name.
                NamedRangeEntry value = new NamedRangeEntry(b2, text, firstRow, firstColumn, lastRow, lastColumn);
                // An id already loaded (a picture's entry, or an earlier defined name) keeps its
                // first entry.
                if (!ranges.ContainsKey(b2))
                    ranges.Add(b2, value);
            }
        }
    }
    /// <summary>
    /// Image and barcode elements are tagged by a picture, not a defined name: their range is the
    /// cell the picture's top-left corner is in.
    /// </summary>
    private static void LoadShapeRanges(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadsheetDocument, System.Collections.Generic.Dictionary<string, NamedRangeEntry> ranges, ReportTemplate reportTemplate)
    {
        // Every story is searched, including elements nested inside ChildCollectionHolder
        // containers.
        foreach (StoryDataObject story in reportTemplate.GetStories())
        {
            foreach (Cyledex.Toolkit.Reporting.Model.DataObjects.Element element in EnumerateElements(story.GetElements()))
            {
                if (!Cyledex.Toolkit.Reporting.Excel.Model.TaggingElementShape.IsShapeBasedTaggingElement(element))
                    continue;
                var shape = element.GetAttachedPropertyValue<Cyledex.Toolkit.Reporting.Model.Element, Cyledex.Toolkit.Reporting.Excel.Model.TaggingElementShape>(Cyledex.Toolkit.Reporting.Excel.Model.AttachedProperties.TaggingElementShape);
                // Elements with no shape property, or whose worksheet can't be found, get no
                // entry.
                if (shape == null || !IntParser.TryGetWorksheetPart(spreadsheetDocument, shape.WorksheetIdentifier, out DocumentFormat.OpenXml.Packaging.WorksheetPart worksheetPart))
                    continue;
                // A worksheet without a drawing part has no pictures to match.
                var drawing = worksheetPart.DrawingsPart?.WorksheetDrawing;
                if (drawing == null)
                    continue;
                foreach (DocumentFormat.OpenXml.OpenXmlCompositeElement anchor in drawing.Elements<DocumentFormat.OpenXml.OpenXmlCompositeElement>())
                {
                    // Each top-level drawing child is treated as an anchor. Its first
                    // NonVisualDrawingProperties descendant carries the id that is compared with
                    // ShapeId.
                    var properties = System.Linq.Enumerable.FirstOrDefault(anchor.Descendants<DocumentFormat.OpenXml.Drawing.Spreadsheet.NonVisualDrawingProperties>());
                    var from = anchor.GetFirstChild<DocumentFormat.OpenXml.Drawing.Spreadsheet.FromMarker>();
                    if (properties?.Id?.Value == null || (int)properties.Id.Value != shape.ShapeId || from == null)
                        continue;
                    // Row and column are taken from the from marker as the drawing markup stores
                    // them, zero-based, and default to 0 when missing. The entry covers that
                    // single cell.
                    int row = int.Parse(from.RowId?.Text ?? "0", System.Globalization.CultureInfo.InvariantCulture);
                    int column = int.Parse(from.ColumnId?.Text ?? "0", System.Globalization.CultureInfo.InvariantCulture);
                    // Dictionary.Add throws if two such elements share an id.
                    ranges.Add(element.Id, new NamedRangeEntry(element.Id, shape.ToString(), row, column, row, column));
                    // Only the first matching anchor is used.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Yields depth first, each element before its children: A holding B, followed by C, gives A,
    /// B, C.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<Cyledex.Toolkit.Reporting.Model.DataObjects.Element> EnumerateElements(System.Collections.Generic.IEnumerable<Cyledex.Toolkit.Reporting.Model.DataObjects.Element> elements)
    {
        foreach (var element in elements)
        {
            yield return element;
            if (element is ChildCollectionHolder container)
            {
                foreach (var child in EnumerateElements(container.GetElements()))
                    yield return child;
            }
        }
    }

    /// <summary>
    /// Compares the ShapeId of an element's attached shape with ExpectedShapeId. If the property
    /// lookup returns null, reading ShapeId throws.
    /// </summary>
    private sealed class ShapeIdMatcher
    {
        public int ExpectedShapeId;
        internal bool MatchesShapeId(Cyledex.Toolkit.Reporting.Model.DataObjects.Element element)
        {
            return element.GetAttachedPropertyValue<Cyledex.Toolkit.Reporting.Model.Element, Cyledex.Toolkit.Reporting.Excel.Model.TaggingElementShape>(Cyledex.Toolkit.Reporting.Excel.Model.AttachedProperties.TaggingElementShape).ShapeId == ExpectedShapeId;
        }
    }
}
