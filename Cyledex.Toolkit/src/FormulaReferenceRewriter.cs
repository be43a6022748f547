/*
 * Rewrites Excel formula text so that cell and range references to a cell whose address differs
 * from its anchor point at the anchor instead. The formula is parsed with XLParser, and each
 * reference node is classified. Matching cells are searched for in every export context's sheet.
 * The output is built by copying unchanged spans of the original text between replaced references.
 * The StringBuilder is shared across calls, so one instance cannot run Rewrite on two formulas at
 * once.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using XLParser;
using Irony.Parsing;

internal sealed class FormulaReferenceRewriter
{
    private ExportContext2[] exports;
    private readonly StringBuilder builder = new StringBuilder();

    public FormulaReferenceRewriter(ExportContext2[] exports)
    {
        this.exports = exports;
    }

    public string Rewrite(string formula)
    {
        this.builder.Clear();

        ParseTree r = ExcelFormulaParsing.ParseFormula(formula);
        // A formula that fails to parse is returned unchanged rather than partially rewritten.
        if (r.HasErrors())
            return formula;

        // from is the index of the first character of the original formula not yet copied to the
        // builder.
        int from = 0;
        // XLParser 1.6.1's ParserReference does not keep its node (the code was written against a
        // version whose ParserReference.ReferenceNode gave it): the reference nodes are walked as
        // FormulaAnalyzer.ParserReferences walks them, and each is read into a ParserReference.
        foreach (ParseTreeNode referenceNode in r.Root.GetReferenceNodes())
        {
            ParserReference pr = new ParserReference(referenceNode);
            string newReference = null;

            // Any other reference type leaves newReference null, so its original text is carried
            // over unchanged.
            switch (pr.ReferenceType)
            {
                case ReferenceType.Cell:
                    {
                        CellAddress2 address;
                        if (CellAddress2.TryParse(pr.LocationString, out address)
                            && this.TryGetCell(this.exports, address, out CellModel cell)
                            && cell.Address != cell.Anchor)
                        {
                            newReference = cell.Anchor.ToAddress();
                        }
                        break;
                    }
                case ReferenceType.CellRange:
                    {
                        CellAddress range;
                        if (!CellAddress.TryParse(pr.LocationString, out range))
                            break;
                        CellAddress2 start = range.GetAnchor();
                        if (this.TryGetCell(this.exports, start, out CellModel cell)
                            && cell.Address != cell.Anchor)
                        {
                            // For a range, only the start cell is looked up; the anchored start is
                            // paired with the range's own size.
                            var anchored = new CellAddress(cell.Anchor, range.GetSize());
                            newReference = anchored.ToReference();
                        }
                        break;
                    }
            }

            if (newReference != null)
            {
                // Copies the text between the previous replacement (or the start) and this
                // reference; for example, in "=A1+B2" with only B2 replaced, from is 0 and "=A1+"
                // is copied first.
                if (from < referenceNode.Span.Location.Position)
                    this.builder.Append(formula, from, referenceNode.Span.Location.Position - from);
                this.builder.Append(newReference);
                // Moves past the original reference text so it is not copied after its
                // replacement.
                from = referenceNode.Span.EndPosition;
            }
        }

        // Copies whatever follows the last replaced reference, or the whole formula when nothing
        // was replaced.
        if (from < formula.Length)
            this.builder.Append(formula, from, formula.Length - from);

        return this.builder.ToString();
    }

    private bool TryGetCell(
        ExportContext2[] docs,
        CellAddress2 address, 
        [NotNullWhen(true)] out CellModel cell)
    {
        // Linear search over every cell of every sheet; the first cell with an equal Address wins,
        // in export order.
        foreach (ExportContext2 doc in docs)
        {
            foreach (CellModel candidate in doc.GetSheet().GetCells())
            {
                if (candidate.Address == address)
                {
                    cell = candidate;
                    return true;
                }
            }
        }

        cell = null;
        return false;
    }
}
