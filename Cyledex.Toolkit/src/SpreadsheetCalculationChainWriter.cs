/*
 * Fills every worksheet story of a template inside an open spreadsheet, then rebuilds the
 * calculation chain and removes the stored model data. For each story whose worksheet is found,
 * the code processes the sheet, rewrites the formula references, applies the changes and removes
 * unused drawings, keeping the resulting export context. Once all sheets are done, the chain is
 * rebuilt from the formula cells of those contexts. The shared string table, which every sheet
 * processor uses, is then saved. The constructor loads the shared strings, date handling and named
 * ranges once so that all sheets use the same instances.
 */
using System;
using System.Collections.Generic;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Cyledex.Toolkit.Reporting.Excel.Model;
using Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData;
using Cyledex.Toolkit.Reporting.Excel.Model.TemplateModelData;

internal sealed class SpreadsheetCalculationChainWriter
{
    private readonly SpreadsheetDocument _spreadsheetDoc;
    private readonly WorkbookPart _workbookPart;
    private readonly TemplateExecutionContext _context;

    private readonly SharedStringTable _sharedStrings;
    private readonly DateCellHandler _dateCellHandler;

    private readonly Dictionary<string, NamedRangeEntry> _nonLeafModelObjectPropertyNativeValues;

    public SpreadsheetCalculationChainWriter(SpreadsheetDocument spreadsheetDoc,
        TemplateExecutionContext context)
    {
        _spreadsheetDoc = spreadsheetDoc;
        _workbookPart = _spreadsheetDoc.WorkbookPart ?? throw new Exception("Inconsistent spreadsheet file: spreadsheet has no workbook part.");

        _context = context;

        _sharedStrings = new SharedStringTable(_workbookPart);
        _dateCellHandler = new DateCellHandler(_workbookPart);
        _nonLeafModelObjectPropertyNativeValues = NamedRangeLoader.LoadNamedRanges(_spreadsheetDoc, context.GetTemplate());
    }

    public void ClearAndRemoveModelData()
    {
        // Worksheets are processed before the model data is removed, and if no model data can be
        // loaded, only the worksheets change.
        ProcessWorksheets();

        ModelData modelData;
        if (ModelDataLoader.TryLoad(_spreadsheetDoc, out modelData))
            modelData.Remove();
    }

    private void ProcessWorksheets()
    {
        // The array has one slot per story, but the index advances only for worksheets that are
        // found. Found sheets therefore fill it from the start, and the slots left for missing
        // ones stay null at the end.
        ExportContext2[] exportContexts = new ExportContext2[_context.GetTemplate().GetStories().Count];
        int index = 0;

        foreach (StoryDataObject story in _context.GetTemplate().GetStories())
        {
            SheetStoryIdentifier sheetStoryIdentifier = story.GetIdentifier() as SheetStoryIdentifier;
            // A story not identified by a sheet aborts the whole run with an exception, whereas a
            // story whose sheet is missing only logs a warning and is skipped.
            if (sheetStoryIdentifier == null)
                throw new Exception(ResourceStrings2.DecodeString(1197418530));

            WorksheetPart worksheetPart;
            if (!IntParser.TryGetWorksheetPart(_spreadsheetDoc, sheetStoryIdentifier.Identifier, out worksheetPart))
            {
                _context.LogWarning(string.Format(ResourceStrings2.DecodeString(1197418503), story.GetIdentifier()), story);
            }
            else
            {
                WorksheetTemplateProcessor processor = new WorksheetTemplateProcessor(worksheetPart, story, _workbookPart, _context, _sharedStrings, _dateCellHandler, _nonLeafModelObjectPropertyNativeValues);
                exportContexts[index] = processor.Process();
                // RewriteFormulas needs the context that Process returns, and it edits that
                // context's cells before ApplyChanges is called.
                RewriteFormulas(exportContexts[index]);
                processor.ApplyChanges();
                processor.RemoveUnusedDrawings();
                index++;
            }
        }

        RebuildCalculationChain(exportContexts);
        _sharedStrings.Save();
    }

    /// <summary>
    /// Moves the references of the sheet's formulas to where the referenced cells were written.
    /// Runs once per sheet, right after the sheet was filled.
    /// </summary>
    private void RewriteFormulas(ExportContext2 exportContext)
    {
        // The rewriter is built from this one sheet's context alone, and cells with no formula are
        // skipped.
        FormulaReferenceRewriter rewriter = new FormulaReferenceRewriter(new[] { exportContext });
        foreach (CellModel cell in exportContext.GetSheet().GetCells())
        {
            string formula = cell.GetFormula();
            if (formula != null)
                cell.SetFormula(rewriter.Rewrite(formula));
        }
    }

    private void RebuildCalculationChain(ExportContext2[] exportContexts)
    {
        if (_spreadsheetDoc.WorkbookPart == null)
            throw new Exception(ResourceStrings2.DecodeString(1197418609));

        CalculationChainPart calculationChainPart = _spreadsheetDoc.WorkbookPart.CalculationChainPart;
        // An existing chain part is deleted and replaced by an empty one, so none of its previous
        // entries remain. If no part existed, one is created only when the first formula cell is
        // met, so a workbook without formulas gets none.
        if (calculationChainPart != null)
        {
            _spreadsheetDoc.WorkbookPart.DeletePart(calculationChainPart);
            calculationChainPart = _spreadsheetDoc.WorkbookPart.AddNewPart<CalculationChainPart>();
            calculationChainPart.CalculationChain = new CalculationChain();
        }

        for (int sheetIndex = 0; sheetIndex < exportContexts.Length; sheetIndex++)
        {
            // Slots of worksheets that were not found stay empty.
            if (exportContexts[sheetIndex] == null)
                continue;
            foreach (CellModel cell in exportContexts[sheetIndex].GetSheet().GetCells())
            {
                if (cell.GetFormula() != null)
                {
                    calculationChainPart = GetOrCreateCalculationChainPart();
                    // SheetId is the 1-based position among the found worksheets: with three
                    // stories where the second has no sheet, the third story's cells get SheetId
                    // 2.
                    CalculationCell calculationCell = new CalculationCell
                    {
                        CellReference = cell.Anchor.ToAddress(),
                        SheetId = sheetIndex + 1
                    };
                    calculationChainPart.CalculationChain.AppendChild(calculationCell);
                }
            }
        }
    }

    private CalculationChainPart GetOrCreateCalculationChainPart()
    {
        if (_spreadsheetDoc.WorkbookPart == null)
            throw new Exception(ResourceStrings2.DecodeString(1197418609));

        CalculationChainPart calculationChainPart = _spreadsheetDoc.WorkbookPart.CalculationChainPart;
        if (calculationChainPart == null)
        {
            calculationChainPart = _spreadsheetDoc.WorkbookPart.AddNewPart<CalculationChainPart>();
            calculationChainPart.CalculationChain = new CalculationChain();
        }

        return calculationChainPart;
    }
}
