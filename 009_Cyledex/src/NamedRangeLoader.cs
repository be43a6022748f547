internal static partial class NamedRangeLoader
{
    /// <summary>
    /// Keys are the name part taken from each range. Entries from jvl go in first and defined names
    /// are added after them.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, up> LoadNamedRanges(DocumentFormat.OpenXml.Packaging.SpreadsheetDocument spreadsheetDocument, ReportTemplate reportTemplate)
    {
        DocumentFormat.OpenXml.Packaging.WorkbookPart workbookPart = spreadsheetDocument.WorkbookPart;
        if (workbookPart == null)
            throw new System.Exception(ResourceStrings2.GetString(1197419472));
        System.Collections.Generic.Dictionary<string, up> dictionary = new System.Collections.Generic.Dictionary<string, up>();
        // The order matters because Dictionary.Add throws ArgumentException when a defined name
        // yields a key that jvl already added.
        jvl(workbookPart, dictionary, reportTemplate);
        LoadDefinedNames(workbookPart, dictionary);
        return (dictionary);
    }
    private static void LoadDefinedNames(DocumentFormat.OpenXml.Packaging.WorkbookPart workbookPart, System.Collections.Generic.Dictionary<string, up> ranges)
    {
        DocumentFormat.OpenXml.Spreadsheet.DefinedNames definedNames = workbookPart.Workbook.DefinedNames;
        if (definedNames == null)
            return;
        foreach (DocumentFormat.OpenXml.Spreadsheet.DefinedName item in System.Linq.Enumerable.Cast<DocumentFormat.OpenXml.Spreadsheet.DefinedName>(definedNames))
        {
            string text2;
            int firstRow, firstColumn, lastRow, lastColumn;
            string b2;
            string text = item.Name?.Value;
            // A defined name is skipped if it has no Name, if its range does not parse, or if the
            // name does not split into parts. The second call overwrites text2.
            if (text != null && IntParser.abtj(item, out text2, out firstRow, out firstColumn, out lastRow, out lastColumn) && Cyledex.Toolkit.Reporting.Excel.Model.TaggingElementNamedRangeName.TryGetNamedRangePartsFromName(text, out text2, out b2))
            {
                NamedRangeEntry value = new NamedRangeEntry(b2, text, firstRow, firstColumn, lastRow, lastColumn);
                // A duplicate b2 among the defined names makes Add throw and stops the whole load.
                ranges.Add(b2, value);
            }
        }
    }
    private sealed class ShapeIdMatcher
    {
        public int ExpectedShapeId;
        internal bool MatchesShapeId(Cyledex.Toolkit.Reporting.Model.DataObjects.Element element)
        {
            return element.GetAttachedPropertyValue<Cyledex.Toolkit.Reporting.Model.Element, Cyledex.Toolkit.Reporting.Excel.Model.TaggingElementShape>(Cyledex.Toolkit.Reporting.Excel.Model.AttachedProperties.TaggingElementShape).ShapeId == ExpectedShapeId;
        }
    }
}
