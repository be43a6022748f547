/*
 * Static helpers for walking a document element tree. Fixed sets of element types decide which
 * nodes count as blocks, inline content, or field and bookmark markers. The queries pass these
 * sets as predicates to FindNext, FindPrevious, Descendants and GetAncestors. They find
 * neighbouring paragraphs, rows and block siblings, and a cell's first or last paragraph. They
 * also test whether a paragraph is blank, whether a break character ends its paragraph, and
 * whether an element follows a page break or a non-continuous section break.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Shapes.Charts;
using Cyledex.Toolkit.Documents.Tables;

internal static class ElementQueries
{
  /// <summary>
  /// ContainerTypes below is this set without SectionBreak.
  /// </summary>
  internal static readonly HashSet<Type> BlockTypes = new HashSet<Type>() { typeof(BookmarkStart), typeof(BookmarkEnd), typeof(BlockMarker), typeof(Paragraph), typeof(Table), typeof(SectionBreak) };
  internal static readonly HashSet<Type> ContainerTypes = new HashSet<Type>() { typeof(BookmarkStart), typeof(BookmarkEnd), typeof(BlockMarker), typeof(Paragraph), typeof(Table) };
  internal static readonly HashSet<Type> RowBoundaryTypes = new HashSet<Type>() { typeof(BookmarkStart), typeof(BookmarkEnd), typeof(TableRow) };
  internal static readonly HashSet<Type> CellBoundaryTypes = new HashSet<Type>() { typeof(BookmarkStart), typeof(BookmarkEnd), typeof(TableCell) };
  internal static readonly HashSet<Type> RunBoundaryTypes = new HashSet<Type>() { typeof(BookmarkStart), typeof(BookmarkEnd), typeof(Run) };
  internal static readonly HashSet<Type> InlineContentTypes = new HashSet<Type>() { typeof(Text), typeof(SpecialCharacter), typeof(AbsolutePositionTab), typeof(Picture), typeof(Shape), typeof(ShapeGroup), typeof(DrawingCanvas), typeof(ShapeContainer), typeof(FieldStart), typeof(FieldSeparator), typeof(FieldEnd), typeof(FieldInstructionText), typeof(BookmarkStart), typeof(BookmarkEnd), typeof(CheckBox), typeof(TextInput), typeof(DropDown) };
  internal static readonly HashSet<Type> ChartParagraphTypes = new HashSet<Type>() { typeof(ChartParagraph) };
  internal static readonly HashSet<Type> ChartRunTypes = new HashSet<Type>() { typeof(ChartRun) };
  internal static readonly HashSet<Type> ChartTextTypes = new HashSet<Type>() { typeof(ChartText) };
  /// <summary>
  /// These three block-level types bound the row, sibling and cell searches; unlike BlockTypes, the
  /// set holds no bookmarks or markers.
  /// </summary>
  internal static readonly HashSet<Type> ParagraphTableBreakTypes = new HashSet<Type>(new[] { typeof(Paragraph), typeof(Table), typeof(SectionBreak) });
  internal static readonly HashSet<Type> FieldBookmarkTypes = new HashSet<Type>() { typeof(BookmarkStart), typeof(BookmarkEnd), typeof(FieldStart), typeof(FieldEnd) };
  /// <summary>
  /// This field refers to the same set instance as InlineContentTypes, so a change made through
  /// either field shows in both.
  /// </summary>
  internal static readonly HashSet<Type> FieldContainingTypes = InlineContentTypes;

  public static Paragraph FindNextParagraph(Paragraph p)
  {
    // The first predicate skips p itself; the third matches p, Shape and ShapeGroup, whereas the
    // one in FindPreviousParagraph leaves out ShapeGroup.
    return (Paragraph)p.FindNext(x => x is Paragraph && x != p, null, x => x == p || x is Shape || x is ShapeGroup);
  }

  public static Paragraph FindPreviousParagraph(Paragraph p)
  {
    return (Paragraph)p.FindPrevious(x => x is Paragraph && x != p, null, x => x == p || x is Shape);
  }

  public static Element FindEnclosingRow(Element e)
  {
    // This search runs backward, with the TableRow test as the second predicate and the block
    // types as the third; FindRowAfter is the same search run forward.
    return e.FindPrevious(x => ParagraphTableBreakTypes.Contains(x.GetType()) && x != e, x => x is TableRow, x => ParagraphTableBreakTypes.Contains(x.GetType()));
  }

  public static Element FindRowAfter(Element e)
  {
    return e.FindNext(x => ParagraphTableBreakTypes.Contains(x.GetType()) && x != e, x => x is TableRow, x => ParagraphTableBreakTypes.Contains(x.GetType()));
  }

  public static Paragraph FindFirstCellParagraph(TableCell cell)
  {
    // Each direct child of the cell is tried in order, and the first paragraph any of them yields
    // is returned, so leading children that yield none are passed over; a cell where no child
    // yields one throws.
    for (int i = 0; i < cell.Elements.Count; ++i)
    {
      var paragraph = (Paragraph)cell.Elements[i].FindNext(x => x is Paragraph,
          x => !(x is Paragraph) && ParagraphTableBreakTypes.Contains(x.GetType()),
          x => x is TableCell);
      if (paragraph != null)
        return paragraph;
    }
    throw new Exception(ResourceStrings2.DecodeString(1197353128));
  }

  public static Paragraph FindLastCellParagraph(TableCell cell)
  {
    // Unlike FindFirstCellParagraph, an empty cell gives null instead of throwing, and only the
    // last child is searched from.
    if (cell.Elements.Count == 0) return null;
    return (Paragraph)cell.Elements[cell.Elements.Count - 1].FindPrevious(x => x is Paragraph,
        x => !(x is Paragraph) && ParagraphTableBreakTypes.Contains(x.GetType()),
        x => x is TableCell);
  }

  public static bool IsCharacterAtParagraphEnd(SpecialCharacter sp, Paragraph p)
  {
    // The result is true when nothing inside p follows sp except bookmark markers and field start
    // or end markers; elements that contain sp are not counted.
    return sp.FindNext(x => !x.IsAncestorOrSelfOf(sp) && p.IsAncestorOrSelfOf(x) && !FieldBookmarkTypes.Contains(x.GetType()),
        x => x.GetAncestorOrSelf<Paragraph>() != p, null) == null;
  }

  public static bool IsPageOrSectionBreak(Element element)
  {
    Element sibling = element.GetPreviousSibling();

    // A first child has no previous sibling, so it never counts as following a break.
    if (sibling == null) { return false; }

    Element prev = sibling.FindPrevious(x => !FieldBookmarkTypes.Contains(x.GetType()) &&
        (FieldContainingTypes.Contains(x.GetType()) || x is SectionBreak), null, x => FieldContainingTypes.Contains(x.GetType()));

    // The result is true for a page break character, or for a section break whose section start is
    // anything but Continuous; column breaks and continuous section breaks give false.
    return prev is SpecialCharacter && ((SpecialCharacter)prev).Type == SpecialCharacterType.PageBreak ||
        (prev is SectionBreak && ((SectionBreak)prev).Section.Start != SectionStart.Continuous);
  }

  public static Element FindBlockSibling(Element e)
  {
    return e.FindNext(x => ParagraphTableBreakTypes.Contains(x.GetType()) && x != e, null, x => ParagraphTableBreakTypes.Contains(x.GetType()));
  }

  public static bool IsParagraphBlank(Paragraph p, bool excludeBreaks, bool trimWhitespace)
  {
    // The paragraph is blank when no child counts as content. Shapes and form fields always count
    // as content. Text counts when it is non-empty, or, with trimWhitespace, when it holds more than
    // whitespace. Special characters count unless excludeBreaks is set and they are
    // column or page breaks.
    return !p.Descendants(child =>
    {
      if (child is ShapeBase || child is FormField) return true;
      var text = child as Text;
      // Example: a paragraph whose only text is a single space is blank when trimWhitespace is
      // true, but not when it is false.
      if (text != null) return trimWhitespace ? !string.IsNullOrWhiteSpace(text.Value) : !string.IsNullOrEmpty(text.Value);
      var sp = child as SpecialCharacter;
      if (sp == null) return false;
      return !excludeBreaks || (sp.Type != SpecialCharacterType.ColumnBreak &&
        sp.Type != SpecialCharacterType.PageBreak);
    }).Any();
  }

  public static bool HasOnlyBlockContent(Element e)
  {
    // Only a block element with no block ancestor qualifies, so a paragraph inside a table returns
    // false because the table is among its ancestors; non-block elements always return false.
    if (ParagraphTableBreakTypes.Contains(e.GetType()))
      return !e.GetAncestors().Any(x => ParagraphTableBreakTypes.Contains(x.GetType()));
    return false;
  }
}
