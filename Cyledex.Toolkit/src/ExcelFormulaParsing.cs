/*
 * Parses Excel formula text into an Irony parse tree built from XLParser's ExcelFormulaGrammar,
 * then rewrites the spans of selected nodes so their positions line up with the source text.
 * ParseFormula does the parsing through one lazily created parser kept in a static field. It then
 * hands each matching operator node to FixTokenLocation, which uses
 * KeepJustifyLeftLocationOfOperatorNode to find how far left the node's span should start. The
 * file also holds a fixed set of XML names that share one namespace, a blank-string check, and a
 * holder that pairs a table cell with its canvas.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using XLParser;
using System.Reflection;
using Cyledex.Toolkit.Documents.Tables;

internal static class XmlNameConstants
{
    /// <summary>
    /// Every name below joins this one namespace with its own local name, so all of them change
    /// together if the namespace does.
    /// </summary>
    public static readonly XNamespace XmlNamespace = (XNamespace)ResourceStrings2.DecodeString(1197238314);
    public static readonly XName QualifiedName01 = XmlNamespace + ResourceStrings2.DecodeString(1197238286);
    public static readonly XName QualifiedName02 = XmlNamespace + ResourceStrings2.DecodeString(1197238276);
    public static readonly XName QualifiedName03 = XmlNamespace + ResourceStrings2.DecodeString(1197238293);
    public static readonly XName QualifiedName04 = XmlNamespace + ResourceStrings2.DecodeString(1197250225);
    public static readonly XName QualifiedName05 = XmlNamespace + ResourceStrings2.DecodeString(1197407161);
    public static readonly XName QualifiedName06 = XmlNamespace + ResourceStrings2.DecodeString(1197370400);
    public static readonly XName QualifiedName07 = XmlNamespace + ResourceStrings2.DecodeString(1197238369);
    public static readonly XName QualifiedName08 = XmlNamespace + ResourceStrings2.DecodeString(1197238384);
    public static readonly XName QualifiedName09 = XmlNamespace + ResourceStrings2.DecodeString(1197407113);
    public static readonly XName QualifiedName10 = XmlNamespace + ResourceStrings2.DecodeString(1197238348);
    public static readonly XName QualifiedName11 = XmlNamespace + ResourceStrings2.DecodeString(1197342803);
    public static readonly XName QualifiedName12 = XmlNamespace + ResourceStrings2.DecodeString(1197238366);
    public static readonly XName QualifiedName13 = XmlNamespace + ResourceStrings2.DecodeString(1197452873);
    public static readonly XName QualifiedName14 = XmlNamespace + ResourceStrings2.DecodeString(1197238702);
    public static readonly XName QualifiedName15 = XmlNamespace + ResourceStrings2.DecodeString(1197251207);
    public static readonly XName QualifiedName16 = XmlNamespace + ResourceStrings2.DecodeString(1197238693);
    public static readonly XName QualifiedName17 = XmlNamespace + ResourceStrings2.DecodeString(1197443254);
    public static readonly XName QualifiedName18 = XmlNamespace + ResourceStrings2.DecodeString(1197238708);
    public static readonly XName QualifiedName19 = XmlNamespace + ResourceStrings2.DecodeString(1197236937);
    public static readonly XName QualifiedName20 = XmlNamespace + ResourceStrings2.DecodeString(1197244513);
    public static readonly XName QualifiedName21 = XmlNamespace + ResourceStrings2.DecodeString(1197236741);
    public static readonly XName QualifiedName22 = XmlNamespace + ResourceStrings2.DecodeString(1197363648);
    public static readonly XName QualifiedName23 = XmlNamespace + ResourceStrings2.DecodeString(1197238660);
    public static readonly XName QualifiedName24 = XmlNamespace + ResourceStrings2.DecodeString(1197238678);
}
internal static class StringChecks
{
    /// <summary>
    /// Returns true for null, for the empty string, and for text made only of whitespace; for
    /// example "   " trims to empty and counts as blank.
    /// </summary>
    internal static bool IsNullOrBlank(string value)
    {
        if (value == null) return true;

        if (value.Length == 0) return true;

        return string.IsNullOrEmpty(value.Trim());
    }
}

/// <summary>
/// Includes methods to work with 'Irony' excel formula parser.
/// </summary>
internal static class ExcelFormulaParsing
{
    private static Irony.Parsing.Parser parser;

    private static Irony.Parsing.Parser GetExcelFormulaParser()
    {
        // The parser is built on the first call and cached, so every later call reuses the same
        // instance and grammar.
        return (parser = parser ?? new Irony.Parsing.Parser(new ExcelFormulaGrammar()));
    }

    /// <summary>
    /// Parses the formula and creates a parse tree using 'Irony' library.
    /// </summary>
    public static Irony.Parsing.ParseTree ParseFormula(string formula)
    {
        Irony.Parsing.Parser parser = ExcelFormulaParsing.GetExcelFormulaParser();
        Irony.Parsing.ParseTree parseTree = parser.Parse(formula);

        // A tree with errors is returned as it is, so callers get the unadjusted spans and must
        // check HasErrors themselves.
        if (parseTree.HasErrors())
            return parseTree;

        IEnumerable<Irony.Parsing.ParseTreeNode> nodes = parseTree.Root.AllNodes().Where(node => node.Is(ResourceStrings2.DecodeString(1197416756)));

        foreach (Irony.Parsing.ParseTreeNode node in nodes)
        {
            // Each node of the first matched term is moved one position left and given a length of
            // 1; a node at position 5, column 6 becomes position 4, column 5, length 1.
            Irony.Parsing.SourceLocation location = new Irony.Parsing.SourceLocation(
                                                       node.Span.Location.Position - 1, node.Span.Location.Line,
                                                       node.Span.Location.Column - 1);
            node.Span = new Irony.Parsing.SourceSpan(location, 1);
        }

        IEnumerable<Irony.Parsing.ParseTreeNode> operatorNodes =
            parseTree.Root.AllNodes().Where(node => node.Is(ResourceStrings2.DecodeString(1197416708)) |
                                                    node.Is(ResourceStrings2.DecodeString(1197416803)));

        // Nodes of either operator term have their start pulled left over any whitespace in front
        // of them.
        foreach (Irony.Parsing.ParseTreeNode node in operatorNodes)
            ExcelFormulaParsing.FixTokenLocation(node, formula);

        return parseTree;
    }

    /// <summary>
    /// Widens the node's span to start at the left edge of the whitespace before it, keeping the
    /// same end. For "A1  +B1" the operator is at position 4, so the left edge is 2, the column
    /// drops by 2, and the length becomes 5 - 2 = 3.
    /// </summary>
    internal static void FixTokenLocation(Irony.Parsing.ParseTreeNode node, string formula)
    {
        int formerLeftLocation = ExcelFormulaParsing.KeepJustifyLeftLocationOfOperatorNode(node, formula);

        Irony.Parsing.SourceLocation location = node.Span.Location;

        // When no whitespace comes before the node, the span and token are left untouched.
        if (formerLeftLocation == location.Position)
            return;

        Irony.Parsing.SourceLocation newLocation = new Irony.Parsing.SourceLocation(formerLeftLocation, location.Line,
                                                                         location.Column -
                                                                         (location.Position -
                                                                         formerLeftLocation));
        node.Span = new Irony.Parsing.SourceSpan(newLocation, node.Span.EndPosition - formerLeftLocation);

        // Update the lexeme text in the token to reflect the offset change
        FieldInfo fi = typeof(Irony.Parsing.Token).GetField(ResourceStrings2.DecodeString(1197422192), BindingFlags.Instance | BindingFlags.Public);
        // The token's text is set through a public instance field looked up by name, so that it
        // matches the widened span, here "  +". If no such field is found, the conditional call
        // skips the update and only the span changes.
        fi?.SetValue(node.Token, formula.Substring(formerLeftLocation, node.Span.Length));
    }

    /// <summary>
    /// Walks back from the node's start while the character before it is whitespace, stopping at 0.
    /// The result is never greater than the node's position.
    /// </summary>
    private static int KeepJustifyLeftLocationOfOperatorNode(Irony.Parsing.ParseTreeNode node, string formula)
    {
        int result = node.Span.Location.Position;

        while (result > 0 && char.IsWhiteSpace(formula[result - 1]))
            result--;

        return result;
    }
}
/// <summary>
/// Pairs a table cell with its canvas.
/// </summary>
internal sealed class TableCellContext
{
    private TableCell cell;
    private CellCanvas cellSizes;

    /// <summary>
    /// Both values are stored as given, with no null check. The setters are private, so the pair
    /// cannot change after construction.
    /// </summary>
    public TableCellContext(TableCell cell, CellCanvas cellSize)
    {
        this.SetCell(cell);
        this.SetContext(cellSize);
    }

    /// <summary>
    /// Gets a TableCell instance.
    /// </summary>
    public TableCell GetCell()
    {
        return this.cell;
    }

    private void SetCell(TableCell value)
    {
        this.cell = value;
    }

    /// <summary>
    /// Gets the canvas of the TableCell.
    /// </summary>
    public CellCanvas GetContext()
    {
        // Returns the canvas reference passed to the constructor; the field name differs from the
        // accessor name but holds the same value.
        return this.cellSizes;
    }

    private void SetContext(CellCanvas value)
    {
        this.cellSizes = value;
    }
}
