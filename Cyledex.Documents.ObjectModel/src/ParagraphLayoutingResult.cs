/*
 * Turns one paragraph into positioned line boxes and groups them into one ParagraphSegment for
 * each layout area the paragraph spans. DoLayout resolves formats, indents, tab stops and borders,
 * then CollectItems converts the paragraph's runs, fields, shapes, form fields and bookmarks into
 * the flat item list _items. ArrangeLines walks that list with a shared x, y and item index,
 * opening a LineBox whenever an item no longer fits. CommitLine places each line, applies spacing
 * and alignment, positions floating shapes, and enforces the widow, orphan and keep rules. Any of
 * those checks can call RestartFromLine, which drops the affected lines and rewinds the index to
 * their first item, so the loop lays them out again. Lines gathered in _pendingLines become a
 * segment whenever the flow changes area or the paragraph ends.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using PdfSharp.Drawing;

internal sealed partial class ParagraphLayoutingResult : ElementLayout
{
    private Paragraph _paragraph;
    private ParagraphFormat _paragraphFormat;
    /// <summary>
    /// Paragraph-mark formatting, resolved in InitValues. It sizes the mark of an empty paragraph,
    /// the marks placed before page and column breaks, and lines whose items carry no font metrics.
    /// </summary>
    private CharacterFormat _characterFormat;
    private ListLevel _listLevel;
    /// <summary>
    /// Set the first time CommitLine moves the last line for a keep-with-next chain, so that move
    /// happens at most once per DoLayout call.
    /// </summary>
    private bool _keepWithNextHandled;
    private ParagraphBorders _border;
    private double _areaWidth;
    /// <summary>
    /// Left edge of the first line: the left indentation plus a positive special indentation.
    /// </summary>
    private double _layoutingAreaOffsetFirstSymbol;
    /// <summary>
    /// Left edge of every later line: the left indentation plus the size of a negative special
    /// indentation.
    /// </summary>
    private double _layoutingAreaOffsetOtherSymbols;
    private double _layoutingAreaWidthFirstSymbol;
    private double _layoutingAreaWidthOtherSymbols;
    /// <summary>
    /// Area width minus both indentations, ignoring the special indentation. Each segment gets this
    /// width, and the border frame width is built on it.
    /// </summary>
    private double _layoutingAreaWidth;
    /// <summary>
    /// Non-bar tab stops sorted by position, so FindTabStop can take the first one right of x. Null
    /// when none are defined.
    /// </summary>
    private TabStop[] _tabStops;
    /// <summary>
    /// Sorted bar tab positions. They never move text and are only handed to each segment.
    /// </summary>
    private double[] _barTabStops;
    private bool _widowControl;
    private LineSpacing _lineSpacing;
    private HorizontalAlignment _alignment;
    private double _initialLeftIndentation;
    private double _initialRightIndentation;
    private double _initialSpecialIndentation;
    private double _spaceBefore;
    private double _spaceAfter;
    private bool _noSpaceBetweenParagraphsOfSameStyle;
    /// <summary>
    /// True when CollectItems found no content and added a paragraph mark. Only then can the
    /// paragraph vanish before a section break or after a table.
    /// </summary>
    private bool _isEmpty;
    /// <summary>
    /// Finished segments in order, one per area the paragraph reached; they form the layout result.
    /// ArrangeLines rebuilds the list on every call.
    /// </summary>
    private List<ParagraphSegment> _segments;
    /// <summary>
    /// Lines placed in the current area but not yet wrapped into a segment. It is null right after
    /// FinishSegment until the next line is committed.
    /// </summary>
    private List<LineBox> _pendingLines;
    /// <summary>
    /// Lets PlaceLine move a line that does not fit to the next area once. If the line still does
    /// not fit there, it is placed and marked overflowing, which stops an endless chain of moves.
    /// The flag is reset after each placed line.
    /// </summary>
    private bool _overflowRetried;
    /// <summary>
    /// Area in which the paragraph started. KeepLinesTogether and the keep-with-next check compare
    /// the current area with it.
    /// </summary>
    private LayoutNode _firstLayoutingArea;
    /// <summary>
    /// Set when the previous or next paragraph has identical borders and indents, so the two share
    /// one frame with no border line between them.
    /// </summary>
    private bool _bordersJoinedWithPrevious;
    private bool _bordersJoinedWithNext;
    private Border? _leftBorder;
    private Border? _topBorder;
    private Border? _rightBorder;
    private Border? _bottomBorder;
    /// <summary>
    /// True when the joined previous paragraph has an inside horizontal border; the top distance is
    /// then kept as the gap below that line.
    /// </summary>
    private bool _previousHasInsideBorder;
    /// <summary>
    /// Gap between the text and the bottom border line. It takes the top distance instead when
    /// joined with the next paragraph, because the inside border is drawn there.
    /// </summary>
    private double _bottomBorderDistance;
    /// <summary>
    /// Number of segments created; it equals _segments.Count. RestartFromLine decrements it to
    /// remove the last segment once that segment has lost all its lines.
    /// </summary>
    private int _segmentCount;
    /// <summary>
    /// Vertical room the top border takes above the text. It is added to y before the first line.
    /// </summary>
    private double _topBorderExtent;
    private double _bottomBorderExtent;
    /// <summary>
    /// Area y where the paragraph began. ShouldMoveToNextArea treats zero as the area top, and
    /// shapes positioned relative to the paragraph use it.
    /// </summary>
    private double _startY;
    /// <summary>
    /// Top of the content in the current area. In the first area this is after space before and the
    /// top border; after a break or a move it is the area's current y. Each new segment records it.
    /// </summary>
    private double _contentStartY;
    /// <summary>
    /// Items in reading order, built by CollectItems. ArrangeLines indexes into this list, and
    /// FitsOnLine may insert the remainder of a split word.
    /// </summary>
    private List<ChildItem> _items = new List<ChildItem>();
    /// <summary>
    /// Every committed line of the paragraph, in order across all areas. Restarts remove lines from
    /// its end.
    /// </summary>
    private List<LineBox> _lines = new List<LineBox>();

    public ParagraphLayoutingResult(ElementLayout parent, LayoutNode layoutingArea, Element element, LayoutContext context)
        : base(parent, layoutingArea, element, context)
    {
    }

    /// <summary>
    /// Splits a text value into matches that LayoutingText turns into space, line-break or word
    /// items. It tells them apart by named groups whose names come from the same string table.
    /// </summary>
    private static readonly Regex TabSplitRegex = new Regex(StringTable.Get(-527942854), RegexOptions.Compiled);
    /// <summary>
    /// Splits small-caps text into pieces. LayoutingText either uppercases a piece and shrinks its
    /// font, or keeps the piece in the run's font.
    /// </summary>
    private static readonly Regex SmallCapsSplitString = new Regex(StringTable.Get(-527942783), RegexOptions.Compiled);

    /// <summary>
    /// Runs one layout attempt. The returned result holds the segments, no items at all, or a
    /// request to retry the layout.
    /// </summary>
    public override LayoutResult DoLayout()
    {
        // Every attempt is counted in the shared context, including attempts that end in a retry.
        GetContext().LayoutAttempts++;

        InitValues();
        // The background is pushed before items are built so that nested layouts see it. It is
        // popped before every return below, so the stack stays balanced when the layout stops.
        PushBackground();
        InitBorders();

        // The starting area and y are recorded before anything moves the flow. Example: current y
        // 100, space before 6 and a top border 1 wide with distance 4 give a content start of 111.
        _firstLayoutingArea = GetArea();
        _startY = GetArea().GetCurrentY();
        double y = _startY;
        y += _spaceBefore;
        y += _topBorderExtent;
        _contentStartY = y;

        // Collecting items can lay out the text-box content of shapes, which may ask the
        // controller for a retry. The attempt then stops with nothing placed.
        CollectItems();
        if (GetController().IsRetryLayoutingRequired())
        {
            if (_paragraphFormat.Background != null)
                GetContext().GetBackgroundStack().Pop();
            return LayoutResult.CreateRetryLayoutingRequired();
        }

        // An empty paragraph right before a section break, preceded only by a paragraph or nothing,
        // takes no space.
        if (IsEmptyBeforeSectionBreak())
        {
            if (_paragraphFormat.Background != null)
                GetContext().GetBackgroundStack().Pop();
            return LayoutResult.CreateSuccessful(new ChildItem[0]);
        }

        // An empty last paragraph directly after a table in the current container also takes no
        // space.
        if (IsEmptyAfterTable())
        {
            if (_paragraphFormat.Background != null)
                GetContext().GetBackgroundStack().Pop();
            return LayoutResult.CreateSuccessful(new ChildItem[0]);
        }

        // y enters at the content start and leaves at the bottom of the last placed line, possibly
        // in a later area.
        ArrangeLines(ref y);
        if (GetController().IsRetryLayoutingRequired())
        {
            if (_paragraphFormat.Background != null)
                GetContext().GetBackgroundStack().Pop();
            return LayoutResult.CreateRetryLayoutingRequired();
        }

        // Space after and the bottom border are added only when a segment lies in the final area.
        // If the paragraph ended with a page or column break and nothing followed, the new area
        // holds no segment and y stays at that area's current y.
        bool endsInCurrentArea = _segments.Any(s => s.GetArea() == GetArea());
        if (endsInCurrentArea)
        {
            y += _spaceAfter;
            y += _bottomBorderExtent;
        }

        GetArea().SetCurrentY(y);

        if (_paragraphFormat.Background != null)
            GetContext().GetBackgroundStack().Pop();

        return LayoutResult.CreateSuccessful(_segments.Cast<ChildItem>().ToArray());
    }

    private void PushBackground()
    {
        if (_paragraphFormat.Background != null)
            GetContext().GetBackgroundStack().Push(_paragraphFormat.Background);
    }

    /// <summary>
    /// Resolves everything the later steps read: formats, indents, spacing, area widths and tab
    /// stops. It must run before InitBorders and CollectItems.
    /// </summary>
    private void InitValues()
    {
        _paragraph = (Paragraph)GetElement();
        _paragraphFormat = GetContext().GetFormatResolver().GetParagraphFormat(_paragraph);
        // The paragraph-mark format is resolved apart from run formatting because empty lines and
        // break markers have no run of their own.
        _characterFormat = Format.CreateResolvedFormat<CharacterFormat>(_paragraph,
            CharacterFormatResolveMode.ParagraphMark);

        _border = _paragraphFormat.Borders;
        _listLevel = _paragraphFormat.ListLevel;

        _widowControl = _paragraphFormat.WidowControl;
        _lineSpacing = _paragraphFormat.LineSpacing;
        _alignment = _paragraphFormat.Alignment;

        _initialLeftIndentation = _paragraphFormat.LeftIndentation.Points;
        _initialRightIndentation = _paragraphFormat.RightIndentation.Points;
        _initialSpecialIndentation = _paragraphFormat.SpecialIndentation.Points;

        _noSpaceBetweenParagraphsOfSameStyle = _paragraphFormat.NoSpaceBetweenParagraphsOfSameStyle;

        // Spacing depends on the neighbouring paragraphs, so it is worked out here instead of
        // being read straight from the format.
        _spaceBefore = GetSpaceBefore();
        _spaceAfter = GetSpaceAfter();

        SetLayoutAreaWidthsAndOffsets();

        // Bar stops are separated from the rest: only non-bar stops position text, and bar
        // positions are only passed on to segments. Empty arrays become null so later code checks
        // a single case.
        if (_paragraphFormat.TabStops != null)
        {
            _tabStops = _paragraphFormat.TabStops.Where(t => t.Alignment != TabStopAlignment.Bar).
                OrderBy(x => x.Position.Points).ToArray();
            if (_tabStops.Length == 0)
                _tabStops = null;

            _barTabStops = _paragraphFormat.TabStops.Where(t => t.Alignment == TabStopAlignment.Bar).
                OrderBy(x => x.Position.Points).Select(x => x.Position.Points).ToArray();
            if (_barTabStops.Length == 0)
                _barTabStops = null;
        }
    }

    /// <summary>
    /// Derives where lines start and how wide they are. Example: area 468, left 36, right 18 and
    /// special 18 give the first line offset 54 and width 396, and later lines offset 36 and width
    /// 414. A special of -18 instead gives the first line offset 36 and width 414, and later lines
    /// offset 54 and width 396.
    /// </summary>
    private void SetLayoutAreaWidthsAndOffsets()
    {
        _areaWidth = GetArea().GetWidth();
        _layoutingAreaWidth = _areaWidth - (_initialLeftIndentation + _initialRightIndentation);

        _layoutingAreaOffsetFirstSymbol = _initialLeftIndentation;
        _layoutingAreaOffsetOtherSymbols = _initialLeftIndentation;

        if (_initialSpecialIndentation > 0)
        {
            _layoutingAreaOffsetFirstSymbol += _initialSpecialIndentation;
        }

        if (_initialSpecialIndentation < 0)
        {
            _layoutingAreaOffsetOtherSymbols -= _initialSpecialIndentation;
        }

        _layoutingAreaWidthFirstSymbol = _areaWidth - (_layoutingAreaOffsetFirstSymbol + _initialRightIndentation);
        _layoutingAreaWidthOtherSymbols = _areaWidth - (_layoutingAreaOffsetOtherSymbols + _initialRightIndentation);
    }

    /// <summary>
    /// A relayout can change the area, so offsets and widths are recomputed from its current width.
    /// </summary>
    protected override void OnReLayoutFinished()
    {
        SetLayoutAreaWidthsAndOffsets();
    }

    /// <summary>
    /// Collapses this paragraph's space before against the previous paragraph's space after, so the
    /// larger of the two separates them. Example: before 12 with previous after 8 gives 4; previous
    /// after 18 gives 0. Same-style neighbours with the no-space option get 0, and a paragraph with
    /// no previous one keeps its full value.
    /// </summary>
    private double GetSpaceBefore()
    {
        Paragraph adjacentParagraph = ElementFilters.FindPreviousParagraph(_paragraph);

        if (adjacentParagraph != null && adjacentParagraph.Style == _paragraph.Style &&
            _noSpaceBetweenParagraphsOfSameStyle)
            return 0;

        if (adjacentParagraph == null)
            return _paragraphFormat.SpaceBefore.Points;

        ParagraphFormat adjacentFormat = GetContext().GetFormatResolver().GetParagraphFormat(adjacentParagraph);
        double spaceBefore = _paragraphFormat.SpaceBefore.Points - adjacentFormat.SpaceAfter.Points;
        if (spaceBefore > 0)
            return spaceBefore;

        return 0;
    }

    /// <summary>
    /// Space after is not collapsed here because the next paragraph subtracts it from its own space
    /// before. It is dropped entirely between same-style paragraphs with the no-space option.
    /// </summary>
    private double GetSpaceAfter()
    {
        Paragraph adjacentParagraph = ElementFilters.FindNextParagraph(_paragraph);

        if (adjacentParagraph != null && adjacentParagraph.Style == _paragraph.Style &&
            _noSpaceBetweenParagraphsOfSameStyle)
            return 0;

        return _paragraphFormat.SpaceAfter.Points;
    }

    /// <summary>
    /// A border whose style is None or whose width is zero draws nothing and becomes null, so
    /// callers only test HasValue.
    /// </summary>
    private static Border? GetVisibleBorder(Border border)
    {
        if (border.Style == BorderStyle.None || !(border.Width != Length.Zero))
            return null;

        return border;
    }

    /// <summary>
    /// Decides which border lines this paragraph draws and how much vertical room they take. When
    /// borders and indents match a neighbour, the two paragraphs join into one frame: the shared
    /// top line is dropped, and the bottom line becomes the inside horizontal border.
    /// </summary>
    private void InitBorders()
    {
        if (_border == null)
            return;

        Border topBorder = _border.Top;
        _previousHasInsideBorder = false;

        Paragraph previousParagraph = (Paragraph)_paragraph.FindPrevious(
            x => x is Paragraph && x != _paragraph,
            x => x is Table || x is TableCell || x is Shape);
        if (previousParagraph != null)
        {
            ParagraphFormat previousFormat = GetContext().GetFormatResolver().GetParagraphFormat(previousParagraph);
            ParagraphBorders previousBorders = previousFormat.Borders;
            if (previousBorders != null)
            {
                // When joined, no top line is drawn here. The previous paragraph's inside border,
                // if it has one, separates the two, and the top distance becomes the gap above
                // this text.
                _bordersJoinedWithPrevious = HaveSameBorders(previousFormat, _paragraphFormat);
                if (_bordersJoinedWithPrevious)
                {
                    topBorder = Border.None;
                    if (previousBorders.InsideHorizontal != Border.None)
                        _previousHasInsideBorder = true;
                }
            }
        }

        _topBorder = GetVisibleBorder(topBorder);

        Border bottomBorder = _border.Bottom;
        _bottomBorderDistance = _border.BottomDistanceFromText.Points;

        Paragraph nextParagraph = (Paragraph)_paragraph.FindNext(
            x => x is Paragraph && x != _paragraph,
            x => x is Table || x is TableCell || x is Shape);
        if (nextParagraph != null)
        {
            ParagraphFormat nextFormat = GetContext().GetFormatResolver().GetParagraphFormat(nextParagraph);
            ParagraphBorders nextBorders = nextFormat.Borders;
            if (nextBorders != null)
            {
                _bordersJoinedWithNext = HaveSameBorders(_paragraphFormat, nextFormat);
                if (_bordersJoinedWithNext)
                {
                    // When joined with the next paragraph, the bottom line becomes the inside
                    // horizontal border, sitting the top distance below this text. This matches
                    // the gap the next paragraph keeps below that line.
                    _bottomBorderDistance = _border.TopDistanceFromText.Points;
                    bottomBorder = _border.InsideHorizontal;
                }
            }
        }

        _bottomBorder = GetVisibleBorder(bottomBorder);
        _leftBorder = GetVisibleBorder(_border.Left);
        _rightBorder = GetVisibleBorder(_border.Right);

        // Example: a visible top border 0.5 wide with a 4 point distance reserves 4.5. When joined
        // to a previous paragraph that has an inside border, only the 4 point distance remains;
        // without that border, nothing remains.
        if (_bordersJoinedWithPrevious)
            _topBorderExtent = _previousHasInsideBorder ? _border.TopDistanceFromText.Points : 0;
        else
            _topBorderExtent = _topBorder.HasValue ? _topBorder.Value.Width.Points + _border.TopDistanceFromText.Points : 0;

        _bottomBorderExtent = _bottomBorder.HasValue ? _bottomBorder.Value.Width.Points + _bottomBorderDistance : 0;
    }

    /// <summary>
    /// Two paragraphs join only if both indents match, the four outer borders match, the inside
    /// horizontal borders match or one of them is None, and the distances from text match.
    /// </summary>
    private bool HaveSameBorders(ParagraphFormat first, ParagraphFormat second)
    {
        if (first.LeftIndentation == second.LeftIndentation && first.RightIndentation == second.RightIndentation)
        {
            ParagraphBorders firstBorders = first.Borders;
            ParagraphBorders secondBorders = second.Borders;
            if (firstBorders.Left == secondBorders.Left && firstBorders.Top == secondBorders.Top &&
                firstBorders.Right == secondBorders.Right && firstBorders.Bottom == secondBorders.Bottom)
            {
                if (firstBorders.InsideHorizontal == secondBorders.InsideHorizontal ||
                    firstBorders.InsideHorizontal == Border.None || secondBorders.InsideHorizontal == Border.None)
                {
                    if (firstBorders.LeftDistanceFromText == secondBorders.LeftDistanceFromText &&
                        firstBorders.TopDistanceFromText == secondBorders.TopDistanceFromText &&
                        firstBorders.LeftDistanceFromText == secondBorders.LeftDistanceFromText &&
                        firstBorders.BottomDistanceFromText == secondBorders.BottomDistanceFromText &&
                        firstBorders.RightDistanceFromText == secondBorders.RightDistanceFromText &&
                        firstBorders.BottomDistanceFromText == secondBorders.BottomDistanceFromText)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Wraps the pending lines of the current area into a segment with its frame; at least one line
    /// must be pending. Height runs from the first line's top to the last line's bottom: lines at
    /// 100 and 114, the last 14 tall, give 28. Each line is tied to its segment so RestartFromLine
    /// can remove it later, and the area's current y is set to y.
    /// </summary>
    private void FinishSegment(ref double y, bool isLastSegment)
    {
        LineBox lastLine = _pendingLines[_pendingLines.Count - 1];
        double height = lastLine.GetOffsetY() + lastLine.GetVerticalExtent() - _pendingLines[0].GetOffsetY();

        SegmentFrame frame = CreateSegmentFrame(y, height, isLastSegment);
        ParagraphSegment segment = new ParagraphSegment(_paragraph, GetArea(), 0, _contentStartY, _layoutingAreaWidth,
            height, _pendingLines, _barTabStops, frame, _paragraphFormat);
        _segments.Add(segment);

        for (int i = 0; i < _pendingLines.Count; i++)
            _pendingLines[i].SetSegment(segment);

        _pendingLines = null;
        _segmentCount++;
        GetArea().SetCurrentY(y);
    }

    /// <summary>
    /// Builds the border frame for a segment, or returns null when the paragraph has no borders.
    /// The top line appears only on the first segment and the bottom line only on the last. The
    /// bottom line is also dropped when the border would reach past the area height.
    /// </summary>
    private SegmentFrame CreateSegmentFrame(double y, double segmentHeight, bool isLastSegment)
    {
        bool isFirstSegment = _segmentCount == 0;
        SegmentFrame frame = null;

        ParagraphBorders borders = _paragraphFormat.Borders;
        if (borders != null)
        {
            Border? leftBorder = _leftBorder;
            Border? topBorder = isFirstSegment ? _topBorder : null;
            Border? rightBorder = _rightBorder;
            Border? bottomBorder = isLastSegment ? _bottomBorder : null;

            if (isLastSegment && bottomBorder.HasValue && y + _bottomBorderExtent > GetArea().GetHeight())
                bottomBorder = null;

            // The frame reaches past the text by the left distance plus 1.56 on the left. The
            // width grows by both distances plus 3.12, so the right side also gains its distance
            // plus 1.56.
            double left = _initialLeftIndentation - borders.LeftDistanceFromText.Points - 1.56;

            // The first segment's frame starts above its first line to cover the top distance.
            // When joined with the previous paragraph it also covers the space before, so the two
            // frames meet.
            double top = _pendingLines[0].GetOffsetY();
            if (isFirstSegment)
            {
                if (_bordersJoinedWithPrevious)
                {
                    top -= _spaceBefore;
                    if (_previousHasInsideBorder)
                        top -= borders.TopDistanceFromText.Points;
                }
                else if (topBorder.HasValue)
                {
                    top -= _border.TopDistanceFromText.Points;
                }
            }

            double width = _layoutingAreaWidth + borders.LeftDistanceFromText.Points +
                borders.RightDistanceFromText.Points + 3.12;

            // Height mirrors the top adjustments. When joined with the next paragraph, the space
            // after is included so this frame reaches the next one.
            double height = segmentHeight + (bottomBorder.HasValue ? _bottomBorderDistance : 0);
            if (isFirstSegment)
            {
                if (_bordersJoinedWithPrevious)
                {
                    height += _spaceBefore;
                    if (_previousHasInsideBorder)
                        height += borders.TopDistanceFromText.Points;
                }
                else if (topBorder.HasValue)
                {
                    height += _border.TopDistanceFromText.Points;
                }
            }

            if (_bordersJoinedWithNext)
                height += _spaceAfter;

            frame = new SegmentFrame(_paragraph, GetArea(), left, top, width, height,
                leftBorder, topBorder, rightBorder, bottomBorder);
        }

        return frame;
    }

    /// <summary>
    /// The line-breaking loop. It tracks x, the open LineBox, an open tab group, the item index and
    /// y, and each pass closes a line, handles a break, or adds one item. When CommitLine reports a
    /// restart it has already rewound index and cleared the line, so the loop continues from the
    /// rewound item.
    /// </summary>
    private void ArrangeLines(ref double y)
    {
        double x = 0;
        _segmentCount = 0;
        _segments = new List<ParagraphSegment>();

        LineBox line = null;
        TabState tab = null;
        int index = 0;
        int lineItemCount = 0;
        bool skippedExclusion = false;
        // Height used to probe for floating obstacles when a line opens. It stays zero until
        // CommitLine finds that a placed line meets a different number of obstacles than it was
        // opened with.
        double probeHeight = 0;

        while (true)
        {
            // At the end of the items, the open line is the paragraph's last one, which matters
            // for justification and for the keep and widow checks.
            if (index == _items.Count)
            {
                if (line != null)
                {
                    line.SetIsLast(true);
                    bool restart = CommitLine(ref line, ref index, ref y, ref tab, ref probeHeight, ref skippedExclusion);
                    if (GetController().IsRetryLayoutingRequired())
                        return;
                    if (restart)
                        continue;
                }

                // No pending lines means the last committed lines already went into segments, as
                // after a trailing break, so no empty segment is created.
                if (_pendingLines == null)
                    break;

                FinishSegment(ref y, true);
                return;
            }

            ChildItem item = _items[index];
            LayoutElementBase element = item as LayoutElementBase;
            TextElement textElement = item as TextElement;

            // A page or column break closes the current line and segment, then moves the flow
            // unless the break is ignored. The break item itself is never placed on a line.
            if (item is SpecialCharacterElement)
            {
                ElementKind breakKind;
                switch (((SpecialCharacterElement)item).GetSpecialType())
                {
                    case SpecialCharacterType.ColumnBreak:
                        breakKind = ElementKind.TextColumn;
                        break;
                    case SpecialCharacterType.PageBreak:
                        breakKind = ElementKind.Page;
                        break;
                    default:
                        throw new Exception(string.Format(StringTable.Get(-527944626),
                            ((SpecialCharacterElement)item).GetSpecialType()));
                }

                if (line != null)
                {
                    line.SetEndsWithBreak(true);
                    bool restart = CommitLine(ref line, ref index, ref y, ref tab, ref probeHeight, ref skippedExclusion);
                    if (GetController().IsRetryLayoutingRequired())
                        return;
                    if (restart)
                        continue;

                    FinishSegment(ref y, false);
                }

                // An ignored page break leaves the area unchanged, and y is read back from the
                // area, where FinishSegment stored it.
                if (!IsIgnoredBreak((SpecialCharacter)item.GetElement()))
                    SetArea(GetFlow().BreakTo(GetArea(), breakKind));

                y = GetArea().GetCurrentY();
                _contentStartY = y;
                index++;
            }
            else
            {
                // A tab on an open line ends any previous tab group and opens a new one. StartTab
                // moves x at once for left and list tabs.
                if (line != null && textElement != null && textElement.IsTab())
                {
                    if (tab != null)
                        FinishTab(ref tab, ref x, index - 1);
                    tab = StartTab(ref x, index);
                }

                // This runs before the fit test so the item is measured from beyond any floating
                // obstacle it would collide with.
                if (line != null && line.HasObstacles() && !skippedExclusion)
                    SkipExclusions(line, ref index, ref x, out skippedExclusion);

                bool fitsOnLine = FitsOnLine(line, index, tab, skippedExclusion, x);
                // A new line opens when there is none, when the item does not fit, or for a line
                // break. After opening, an element other than a line break is not consumed: the
                // loop repeats the same index so exclusions and fit are checked against the new
                // line. A line break and non-element items go straight onto the new line.
                if (line == null || !fitsOnLine || item is LineBreakElement)
                {
                    if (line != null)
                    {
                        bool restart = CommitLine(ref line, ref index, ref y, ref tab, ref probeHeight, ref skippedExclusion);
                        if (GetController().IsRetryLayoutingRequired())
                            return;
                        if (restart)
                            continue;
                    }

                    line = CreateLine(ref x, ref y, ref lineItemCount, ref probeHeight);
                    if (item is LayoutElementBase && !(item is LineBreakElement))
                        continue;
                }

                if (element != null)
                {
                    // Line metrics are the maxima over the line's elements. A positive element
                    // position is subtracted from that element's descent.
                    if (element.GetAscent() > line.GetAscent())
                        line.SetAscent(element.GetAscent());

                    double descentShift = element.GetPosition() > 0 ? -element.GetPosition() : 0;
                    if (element.GetDescent() + descentShift > line.GetDescent())
                        line.SetDescent(element.GetDescent() + descentShift);

                    if (element.GetLineGap() > line.GetLineGap())
                        line.SetLineGap(element.GetLineGap());
                }

                if (element != null)
                {
                    double ascentShift = element.GetPosition() < 0 ? -element.GetPosition() : 0;
                    if (element.GetAscent() + ascentShift > line.GetTopExtent())
                        line.SetTopExtent(element.GetAscent() + ascentShift);
                }
                else if (item.GetVerticalExtent() > line.GetTopExtent())
                {
                    line.SetTopExtent(item.GetVerticalExtent());
                }

                item.SetArea(GetArea());
                line.GetItems().Add(item);
                item.SetOffsetX(x);

                // After x jumps past an exclusion, a space or marker item does not advance x and
                // the flag stays set, so the next item starts at the obstacle's far edge. Any
                // other item advances x and clears the flag.
                if (!skippedExclusion || !(item is FixedWidthElement) && !(item is ElementBase))
                {
                    x += item.GetHorizontalExtent();
                    skippedExclusion = false;
                }

                index++;
                lineItemCount++;
            }
        }
    }

    /// <summary>
    /// Opens a tab group at x. Left and list tabs jump x to the stop at once; right, center and
    /// decimal tabs leave x in place for FinishTab to shift the group later. OriginalX keeps the
    /// pre-tab x so the tab's width can be computed.
    /// </summary>
    private TabState StartTab(ref double x, int index)
    {
        double startX = x;
        double tabPosition;
        TabStopAlignment alignment;
        TabStopLeader leader;

        FindTabStop(x, out tabPosition, out alignment, out leader, false);

        double newX;
        if (alignment == TabStopAlignment.Left || alignment == TabStopAlignment.List)
            newX = tabPosition;
        else
            newX = x;

        x = newX;
        return new TabState(alignment, leader, tabPosition, newX, startX, index);
    }

    /// <summary>
    /// Closes a tab group that runs from the tab item through lastIndex: measures it, shifts it to
    /// meet the stop, and records the tab's leader and width. Example for a right tab: the group
    /// starts at 100 with the stop at 200 and width 40, so the shift is 60 and the group ends at
    /// 200. A width over 100 gives no shift. A center tab does the same with half the width.
    /// </summary>
    private void FinishTab(ref TabState tab, ref double x, int lastIndex)
    {
        double width = 0;
        for (int i = tab.StartIndex; i <= lastIndex; i++)
            width += _items[i].GetHorizontalExtent();

        double shift;
        switch (tab.Alignment)
        {
            case TabStopAlignment.Right:
                if (width > tab.Position - tab.StartX)
                    shift = 0;
                else
                    shift = tab.Position - tab.StartX - width;
                break;

            case TabStopAlignment.Center:
                if (width / 2 > tab.Position - tab.StartX)
                    shift = 0;
                else
                    shift = tab.Position - tab.StartX - width / 2;
                break;

            // Decimal tabs line up the current culture's decimal separator with the stop. The
            // separator is measured in the last text of the group that contains one; without a
            // separator the whole width is used, as for a right tab.
            case TabStopAlignment.Decimal:
                {
                    string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    double widthToSeparator = width;
                    for (int i = tab.StartIndex; i <= lastIndex; i++)
                    {
                        TextElement text = _items[i] as TextElement;
                        if (text != null)
                        {
                            int separatorIndex = text.GetText().IndexOf(separator);
                            if (separatorIndex != -1)
                            {
                                double prefixWidth = FontMetrics.MeasureText(text.GetText().Substring(0, separatorIndex), text.GetFont());
                                widthToSeparator = text.GetOffsetX() + prefixWidth - tab.StartX;
                            }
                        }
                    }

                    if (widthToSeparator > tab.Position - tab.StartX)
                        shift = 0;
                    else
                        shift = tab.Position - tab.StartX - widthToSeparator;
                    break;
                }

            default:
                shift = 0;
                break;
        }

        if (shift > 0)
        {
            for (int i = tab.StartIndex; i <= lastIndex; i++)
            {
                ChildItem item = _items[i];
                item.SetOffsetX(item.GetOffsetX() + shift);
            }
        }

        // The tab element is the group's first item. Its width becomes the distance from the
        // pre-tab x to where it now sits, for example 22 for a left tab from 50 to a stop at 72. x
        // then moves to the end of the group.
        TextElement tabElement = (TextElement)_items[tab.StartIndex];
        tabElement.SetLeader(tab.Leader);
        tabElement.SetTabWidth(tabElement.GetOffsetX() - tab.OriginalX);
        x = tabElement.GetOffsetX() + width;
        tab = null;
    }

    /// <summary>
    /// Moves x past every exclusion the next item would overlap, using the whole unbreakable word's
    /// width for text. Exclusions are sorted by start, so after one jump the later ones are tested
    /// from the new x. The out flag tells the caller an obstacle was skipped.
    /// </summary>
    private void SkipExclusions(LineBox line, ref int index, ref double x, out bool skipped)
    {
        ChildItem item = _items[index];
        double width;
        if (item is TextElement)
            width = GetWordWidth((TextElement)item, index);
        else
            width = item.GetHorizontalExtent();

        skipped = false;
        List<Interval> exclusions = line.GetExclusions();
        for (int i = 0; i < exclusions.Count; i++)
        {
            Interval exclusion = exclusions[i];
            if (!(exclusion.GetEnd() <= x))
            {
                if (x + width > exclusions[i].GetStart())
                {
                    skipped = true;
                    x = exclusions[i].GetEnd();
                }
            }
        }
    }

    /// <summary>
    /// Decides whether the item at index can go on the open line. A null line reports true because
    /// the caller opens a new one anyway.
    /// </summary>
    private bool FitsOnLine(LineBox line, int index, TabState tab, bool skippedExclusion, double x)
    {
        if (line == null)
            return true;

        // When the open tab's stop lies beyond the area width, the item stays on the line instead
        // of wrapping.
        if (tab != null && tab.Position > _areaWidth)
            return true;

        ChildItem item = _items[index];
        TextElement textElement = item as TextElement;

        // Spaces, formatted runs, paragraph marks and bookmark adapters never force a break.
        // Trailing spaces are removed later in PlaceLine.
        if (item is FixedWidthElement || item is FormattedRun)
            return true;

        if (item is ParagraphMarkElement || item is ElementAdapter)
            return true;

        // A line holding only marker items and list numbers counts as empty for the rules below.
        List<ChildItem> lineItems = line.GetItems();
        bool lineIsEmpty = true;
        for (int i = 0; i < lineItems.Count; i++)
        {
            if (!(lineItems[i] is ElementBase) && !(lineItems[i] is ListNumberElement))
            {
                lineIsEmpty = false;
                break;
            }
        }

        // Room left from x to the line's right edge. Example: available width 414 from start 36
        // with x at 400 leaves 50.
        double remainingWidth = line.GetAvailableWidth() + line.GetStartX() - x;

        if (textElement != null)
        {
            // A word that does not fit moves to the next line. The exception is an empty line with
            // no obstacle skipped: there the word is split so the line does not stay empty.
            double wordWidth = GetWordWidth(textElement, index);
            if (wordWidth <= remainingWidth)
                return true;

            if (wordWidth > remainingWidth)
            {
                if (lineIsEmpty && !skippedExclusion)
                {
                    // Splitting walks the text items from index, skipping other items, and stops
                    // at the first text that would exceed the line width. A leading left tab
                    // counts its distance to the stop as width already used.
                    int splitIndex = index;
                    double usedWidth = 0;
                    if (textElement.IsTab())
                    {
                        if (lineIsEmpty && tab.Alignment == TabStopAlignment.Left)
                            usedWidth += tab.Position - line.GetStartX();
                    }

                    TextElement splitText;
                    while (true)
                    {
                        if (!(_items[splitIndex] is TextElement))
                        {
                            splitIndex++;
                        }
                        else
                        {
                            splitText = (TextElement)_items[splitIndex];
                            if (usedWidth + splitText.GetHorizontalExtent() > line.GetAvailableWidth())
                                break;

                            usedWidth += splitText.GetHorizontalExtent();
                            splitIndex++;
                        }
                    }

                    double availableWidth = line.GetAvailableWidth() - usedWidth;
                    GetContext().GetFormatResolver().GetCharacterFormat((Run)((Text)splitText.GetElement()).GetCompositeParent());

                    XFont font = splitText.GetFont();
                    string text = splitText.GetText();
                    // Characters are measured one by one. Example: for 'abcdef' with room for
                    // three characters, the loop stops at index 3 and the step back gives 2. The
                    // element keeps 'abc', and 'def' becomes a new item inserted right after it.
                    double fittingWidth = 0;
                    int charIndex = 0;
                    for (; charIndex < text.Length; charIndex++)
                    {
                        double charWidth = FontMetrics.MeasureText(text[charIndex].ToString(), font);
                        if (fittingWidth + charWidth > availableWidth)
                            break;

                        fittingWidth += charWidth;
                    }

                    charIndex--;
                    string restText = text.Substring(charIndex + 1);
                    double restWidth = FontMetrics.MeasureText(restText, font);

                    TextElement restElement = new TextElement((Text)splitText.GetElement(), GetArea(), restWidth,
                        splitText.GetVerticalExtent(), restText, false, splitText.GetFormat(), splitText.GetAscent(),
                        splitText.GetDescent(), splitText.GetLineGap(), font, splitText.GetForeground(),
                        splitText.GetPosition(), splitText.GetSubSuperDisplacement());
                    _items.Insert(splitIndex + 1, restElement);

                    splitText.SetText(text.Substring(0, charIndex + 1));
                    splitText.SetHorizontalExtent(fittingWidth);
                    return true;
                }
            }

            return false;
        }

        // Other items fit when they fit the remaining room. An item wider than the whole line
        // still goes on an empty line, so it cannot hold back the layout.
        if (item.GetHorizontalExtent() <= remainingWidth)
            return true;

        if (item.GetHorizontalExtent() > line.GetAvailableWidth())
        {
            if (lineIsEmpty)
                return true;

            return false;
        }

        return false;
    }

    /// <summary>
    /// Width of the unbreakable word starting at index. Following pieces are added while
    /// CanBreakAfter is false, up to and including the first text that allows a break. Non-text
    /// items inside the word add nothing. UpdateBreakOpportunities sets the flags.
    /// </summary>
    private double GetWordWidth(TextElement text, int index)
    {
        double width = text.GetHorizontalExtent();
        if (!text.CanBreakAfter())
        {
            int i = index + 1;
            while (true)
            {
                if (_items[i] is TextElement)
                {
                    TextElement nextText = (TextElement)_items[i];
                    width += nextText.GetHorizontalExtent();
                    if (nextText.CanBreakAfter())
                        break;
                }

                i++;
            }
        }

        return width;
    }

    /// <summary>
    /// Opens a line at the first-line or later-line offset; a line is first when no line has been
    /// committed yet, including after a restart back to the first line. Floating obstacles are
    /// looked up only in normal mode and outside shape content. probeHeight stands in for the line
    /// height, which is not yet known.
    /// </summary>
    private LineBox CreateLine(ref double x, ref double y, ref int lineItemCount, ref double probeHeight)
    {
        lineItemCount = 0;
        bool isFirstLine = _lines.Count == 0;
        if (isFirstLine)
            x = _layoutingAreaOffsetFirstSymbol;
        else
            x = _layoutingAreaOffsetOtherSymbols;

        List<Interval> exclusions = null;
        List<Rect> obstacles = null;
        if (GetContext().GetMode() == LayoutMode.Normal && !(GetArea() is Bounds))
            GetExclusions(x, y, _areaWidth, probeHeight, out exclusions, out obstacles);

        double availableWidth = isFirstLine ? _layoutingAreaWidthFirstSymbol : _layoutingAreaWidthOtherSymbols;
        double startX = isFirstLine ? _layoutingAreaOffsetFirstSymbol : _layoutingAreaOffsetOtherSymbols;

        return new LineBox(_paragraph, GetArea(), x, y, _areaWidth, availableWidth, startX, obstacles, exclusions, isFirstLine);
    }

    /// <summary>
    /// Finishes the open line and decides whether layout goes on. True means the line was dropped
    /// or a restart was requested, with index, y or the area changed as needed, so the caller must
    /// not advance. False means the line's items were committed, or the controller was asked to
    /// restart for a floating-shape conflict.
    /// </summary>
    private bool CommitLine(ref LineBox line, ref int index, ref double y, ref TabState tab, ref double probeHeight, ref bool skippedExclusion)
    {
        bool tryKeepWithNext;
        // On the paragraph's last line, a keep-with-next chain restart aimed at this paragraph
        // moves the rest to the next area once, closing the current segment first.
        if (line.IsLast() && !_keepWithNextHandled && ShouldMoveToNextArea(out tryKeepWithNext))
        {
            _keepWithNextHandled = true;
            if (_pendingLines != null && _pendingLines.Count > 0)
                FinishSegment(ref y, false);

            SetArea(GetFlow().MoveToNextArea(GetArea()));
            y = GetArea().GetCurrentY();
            _contentStartY = y;

            // If the paragraph is to stay with the block before it, the keep request is made.
            // Otherwise the last line is laid out again from the top of the new area.
            if (tryKeepWithNext && RequestKeepWithNext())
                return true;

            RestartFromLine(line, LineRestart.FromAreaTop, ref line, ref index, ref y);
            return true;
        }

        // A line beside floating obstacles that received no items is dropped. y jumps to the
        // obstacle bottom nearest the top, where the line is tried again.
        if (line.HasObstacles() && line.GetItems().Count == 0)
        {
            double lowestBottom = double.MaxValue;
            for (int i = 0; i < line.GetObstacles().Count; i++)
            {
                Rect obstacle = line.GetObstacles()[i];
                if (obstacle.GetBottom() < lowestBottom)
                    lowestBottom = line.GetObstacles()[i].GetBottom();
            }

            y = lowestBottom;
            line = null;
            skippedExclusion = false;
            return true;
        }

        // Any open tab group is closed before placement. Its x result is discarded because the
        // line ends here.
        double tabX = 0;
        if (tab != null)
            FinishTab(ref tab, ref tabX, index - 1);

        LayoutNode area = GetArea();
        bool movedToNextArea;
        PlaceLine(line, ref y, out movedToNextArea);
        // The line did not fit and the flow moved. With KeepLinesTogether while still in the first
        // area, the whole paragraph restarts from its first line; otherwise only this line moves.
        if (movedToNextArea)
        {
            if (RequestKeepWithNext())
                return true;

            LineBox restartLine;
            if (_paragraphFormat.KeepLinesTogether && area == _firstLayoutingArea)
                restartLine = _lines != null && _lines.Count > 0 ? _lines[0] : line;
            else
                restartLine = line;

            RestartFromLine(restartLine, LineRestart.FromAreaTop, ref line, ref index, ref y);
            return true;
        }

        // Placement is provisional: the checks below can still remove this line through
        // RestartFromLine.
        y = y + line.GetVerticalExtent();

        if (_pendingLines == null)
            _pendingLines = new List<LineBox>();

        _pendingLines.Add(line);
        _lines.Add(line);

        // The line was opened with obstacles probed at probeHeight. Now that its real height is
        // known, obstacles are probed again, and if the count differs the line is redone at the
        // same position with its real height as the probe. Example: opened at y 100 with probe 0
        // and no obstacle, placed 14 tall, a float starting at 108 now overlaps, so the counts 0
        // and 1 differ.
        if (GetContext().GetMode() == LayoutMode.Normal && !(GetArea() is Bounds))
        {
            List<Interval> exclusions;
            List<Rect> obstacles;
            GetExclusions(line.GetOffsetX(), line.GetOffsetY(), line.GetHorizontalExtent(), line.GetVerticalExtent(),
                out exclusions, out obstacles);

            int previousCount = line.GetExclusions() != null ? line.GetExclusions().Count : 0;
            int currentCount = exclusions != null ? exclusions.Count : 0;
            if (previousCount != currentCount)
            {
                probeHeight = line.GetVerticalExtent();
                RestartFromLine(line, LineRestart.FromLinePosition, ref line, ref index, ref y);
                return true;
            }
        }

        // Widow control: a last line alone in its area, with earlier lines before it, pulls the
        // previous line along. If that previous line's segment holds exactly two lines, both move
        // so the earlier area is not left with one line. Overflowing lines and lines ending in a
        // break are not moved.
        if (line.IsLast() && _widowControl && _pendingLines.Count == 1 && _lines.Count > 1 && !line.IsOverflowing() &&
            !_lines[_lines.Count - 2].IsOverflowing() && !_lines[_lines.Count - 2].EndsWithBreak())
        {
            LineBox restartLine = _lines[_lines.Count - 2];
            if (restartLine.GetSegment().GetLines().Count == 2 && !restartLine.GetSegment().GetLines()[0].IsOverflowing())
                restartLine = restartLine.GetSegment().GetLines()[0];

            RestartFromLine(restartLine, LineRestart.FromAreaTop, ref line, ref index, ref y);
            return true;
        }

        // Orphan control: when the previous line is the only line in an earlier area, layout
        // restarts from it so it joins this line.
        bool previousLineInOtherArea = _lines.Count > 1 ? _lines[_lines.Count - 2].GetArea() != GetArea() : false;
        if (previousLineInOtherArea && _widowControl && !line.IsOverflowing() && !_lines[_lines.Count - 2].IsOverflowing() &&
            _lines[_lines.Count - 2].GetSegment().GetLines().Count == 1 && !_lines[_lines.Count - 2].EndsWithBreak())
        {
            LineBox orphanLine = _lines[_lines.Count - 2];
            RestartFromLine(orphanLine, LineRestart.FromAreaTop, ref line, ref index, ref y);
            return true;
        }

        // Floating shapes anchored in this line are positioned once the line's position is final.
        // A wrapping shape that conflicts with an existing placement, or overlaps a line of this
        // paragraph, causes a restart; the conflict with the lowest index, or the earliest
        // overlapped line, is chosen.
        LineBox overlappedLine = null;
        ElementPlacement conflictingPlacement = null;
        for (int i = 0; i < line.GetItems().Count; i++)
        {
            FloatingShapeAnchor anchor = line.GetItems()[i] as FloatingShapeAnchor;
            if (anchor == null)
                continue;

            // In normal mode, a shape already laid out in the document is not positioned again.
            if (GetContext().GetMode() != LayoutMode.Normal ||
                GetContext().GetDocumentLayout().FindShapeLayout((ShapeBase)anchor.GetElement()) == null)
            {
                PositionedItem shapeLayout = anchor.GetLayout();
                shapeLayout.SetArea(anchor.GetArea());
                PositionFloatingShape(shapeLayout, line);
                shapeLayout.Commit();
                GetContext().GetDocumentLayout().RegisterShapeLayout(shapeLayout);

                if (GetContext().GetMode() == LayoutMode.Normal)
                {
                    ShapeBase shape = (ShapeBase)shapeLayout.GetElement();
                    if (shape.TextWrappingStyle == TextWrappingStyle.Square ||
                        shape.TextWrappingStyle == TextWrappingStyle.Through ||
                        shape.TextWrappingStyle == TextWrappingStyle.Tight ||
                        shape.TextWrappingStyle == TextWrappingStyle.TopAndBottom)
                    {
                        ElementPlacement placement = GetContext().GetDocumentLayout().FindPlacementConflict(shapeLayout);
                        if (placement != null)
                        {
                            if (conflictingPlacement == null || conflictingPlacement.GetIndex() > placement.GetIndex())
                                conflictingPlacement = placement;
                        }
                        else
                        {
                            LineBox overlapped = FindOverlappedLine(shapeLayout);
                            if (overlapped != null)
                            {
                                if (overlappedLine == null || _lines.IndexOf(overlapped) < _lines.IndexOf(overlappedLine))
                                    overlappedLine = overlapped;
                            }
                        }
                    }
                }
            }
        }

        if (conflictingPlacement != null)
        {
            // A placement conflict is handed to the controller, and the line stays uncommitted.
            GetController().RequestRestart(_paragraph, RestartReason.FloatingObjectPlacement, conflictingPlacement, null);
            return false;
        }

        if (overlappedLine != null)
        {
            RestartFromLine(overlappedLine, LineRestart.FromLinePosition, ref line, ref index, ref y);
            return true;
        }

        // Only a line that passed every check commits its items.
        for (int i = 0; i < line.GetItems().Count; i++)
            line.GetItems()[i].Commit();

        line = null;
        skippedExclusion = false;
        return false;
    }

    /// <summary>
    /// Undoes layout back to restartLine. It and every later line are removed from _lines, their
    /// segments and the pending list, item widths are restored, and index rewinds to the line's
    /// first item. A line not yet in _lines only rewinds index. FromAreaTop sets y to 0 in the
    /// current area; FromLinePosition returns to the line's own area and y.
    /// </summary>
    private void RestartFromLine(LineBox restartLine, LineRestart mode, ref LineBox line, ref int index, ref double y)
    {
        int restartIndex = _items.IndexOf(restartLine.GetItems()[0]);
        int lineIndex = _lines.IndexOf(restartLine);
        if (lineIndex > -1)
        {
            for (int i = _lines.Count - 1; i >= lineIndex; i--)
            {
                LineBox removedLine = _lines[i];
                ParagraphSegment segment = removedLine.GetSegment();
                if (segment != null)
                {
                    segment.GetLines().Remove(removedLine);
                    if (segment.GetLines().Count == 0)
                    {
                        // Segments are created in order, so an emptied segment is always the last
                        // one and is removed by position.
                        _segmentCount--;
                        _segments.RemoveAt(_segmentCount);
                    }
                }

                List<ChildItem> items = removedLine.GetItems();
                for (int j = 0; j < items.Count; j++)
                {
                    if (items[j] is ILayoutItem)
                        ((ILayoutItem)items[j]).ApplyWidth();
                }

                _lines.RemoveAt(i);

                if (_pendingLines != null && _pendingLines.Count > 0)
                {
                    int pendingIndex = _pendingLines.IndexOf(removedLine);
                    if (pendingIndex >= 0)
                        _pendingLines.RemoveAt(pendingIndex);
                }
            }
        }

        index = restartIndex;
        line = null;

        if (mode == LineRestart.FromAreaTop)
        {
            y = 0;
            return;
        }

        if (mode == LineRestart.FromLinePosition)
        {
            SetArea(restartLine.GetArea());
            y = restartLine.GetOffsetY();
        }
    }

    private void PlaceLine(LineBox line, ref double y, out bool movedToNextArea)
    {
        movedToNextArea = false;
        List<ChildItem> items = line.GetItems();
        double naturalHeight = line.GetTopExtent() + line.GetDescent() + line.GetLineGap();

        ApplyLineSpacing(line);

        double lineHeight = line.GetVerticalExtent() > naturalHeight ? naturalHeight : line.GetVerticalExtent();
        if (lineHeight > GetArea().GetHeight() - y)
        {
            if (!_overflowRetried)
            {
                if (_pendingLines != null && _pendingLines.Count > 0)
                    FinishSegment(ref y, false);

                SetArea(GetFlow().MoveToNextArea(GetArea()));
                movedToNextArea = true;
                y = GetArea().GetCurrentY();
                _contentStartY = y;
                _overflowRetried = true;
                return;
            }

            // On the second attempt in a row, the line is placed anyway and marked overflowing.
            // The widow and orphan checks skip overflowing lines.
            line.SetOverflowing(true);
        }

        _overflowRetried = false;

        if (line.GetItems().Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                ChildItem item = items[i];
                item.SetArea(GetArea());

                // Non-text items taller than the line's top extent are clipped to it.
                if (!(item is LayoutElementBase) && item.GetVerticalExtent() > line.GetTopExtent())
                    item.SetVerticalExtent(line.GetTopExtent());

                LayoutElementBase element = item as LayoutElementBase;
                double descent = element != null ? element.GetDescent() : 0;
                // Items sit on the baseline: top equals baseline minus height plus descent, then
                // shifted by position and the sub/superscript displacement. Example: baseline 112,
                // height 14 and descent 3 give 101.
                item.SetOffsetY(line.GetBaseline() - item.GetVerticalExtent() + descent);

                if (element != null)
                    element.SetOffsetY(element.GetOffsetY() + (element.GetPosition() + element.GetSubSuperDisplacement()));
            }

            // Trailing spaces are removed before alignment so they do not count as used width.
            for (int i = items.Count - 1; i >= 0; i--)
            {
                FixedWidthElement trailingSpace = items[i] as FixedWidthElement;
                if (trailingSpace == null)
                    break;

                items.RemoveAt(i);
            }

            AlignHorizontally(line);
            CollectHighlights(line);
        }
    }

    /// <summary>
    /// Sets the line's height, top extent and baseline from its metrics and the paragraph's spacing
    /// rule. Any other rule throws.
    /// </summary>
    private void ApplyLineSpacing(LineBox line)
    {
        // A line with no font metrics takes them from the paragraph-mark font, storing ascent plus
        // descent as its ascent.
        if (line.GetAscent() == 0 && line.GetDescent() == 0)
        {
            XFont font = FontMetrics.ToXFont(_characterFormat);
            double descent = FontMetrics.GetDescent(font);
            double ascent = FontMetrics.GetAscent(font);
            line.SetAscent(ascent + descent);
            if (line.GetAscent() > line.GetTopExtent())
                line.SetTopExtent(line.GetAscent());
        }

        switch (_lineSpacing.Rule)
        {
            // Multiple: the natural height times the factor, plus the extra top extent of tall
            // items. Example: ascent 10, descent 3, gap 1 and factor 1.5 give 21. Below 1, ascent
            // and descent are scaled and the top extent loses what the ascent lost: factor 0.8
            // makes ascent 8 and descent 2.4.
            case LineSpacingRule.Multiple:
                {
                    double height = line.GetAscent() + line.GetDescent() + line.GetLineGap();
                    height *= _lineSpacing.Value;
                    if (_lineSpacing.Value < 1)
                    {
                        double scaledAscent = line.GetAscent() * _lineSpacing.Value;
                        double scaledDescent = line.GetDescent() * _lineSpacing.Value;
                        double topExtent = line.GetTopExtent() - (line.GetAscent() - scaledAscent);
                        height = topExtent + scaledDescent;
                        line.SetTopExtent(topExtent);
                        line.SetAscent(scaledAscent);
                        line.SetDescent(scaledDescent);
                    }
                    else
                    {
                        height += line.GetTopExtent() - line.GetAscent();
                    }

                    line.SetVerticalExtent(height);
                    line.SetBaseline(line.GetOffsetY() + line.GetTopExtent());
                    return;
                }

            // Exactly: the height is forced to the value, and taller items cannot raise the line.
            // Example with ascent 10 and descent 3: a value of 12 scales both by 12/13, while a
            // value of 20 sets the ascent to 17.
            case LineSpacingRule.Exactly:
                {
                    double fontHeight = line.GetAscent() + line.GetDescent();
                    double exactHeight = _lineSpacing.Value;
                    if (exactHeight < fontHeight)
                    {
                        double scale = exactHeight / fontHeight;
                        line.SetAscent(line.GetAscent() * scale);
                        line.SetDescent(line.GetDescent() * scale);
                    }
                    else
                    {
                        line.SetAscent(exactHeight - line.GetDescent());
                    }

                    line.SetTopExtent(line.GetAscent());
                    line.SetVerticalExtent(line.GetAscent() + line.GetDescent());
                    line.SetBaseline(line.GetOffsetY() + line.GetAscent());
                    return;
                }

            // At least: when the font height is smaller than the value, the difference is added
            // above. Example: ascent 10, descent 3 and minimum 18 add 5 to the top extent.
            case LineSpacingRule.AtLeast:
                {
                    double fontHeight = line.GetAscent() + line.GetDescent();
                    double minimumHeight = _lineSpacing.Value;
                    if (fontHeight < minimumHeight)
                        line.SetTopExtent(line.GetTopExtent() + (minimumHeight - fontHeight));

                    line.SetAscent(line.GetTopExtent());
                    line.SetVerticalExtent(line.GetAscent() + line.GetDescent() + line.GetLineGap());
                    line.SetBaseline(line.GetOffsetY() + line.GetAscent());
                    return;
                }

            default:
                throw new Exception(string.Format(StringTable.Get(-527944668), _lineSpacing.Rule));
        }
    }

    /// <summary>
    /// Left alignment needs no work because items were already placed from the line start. The last
    /// line of a justified paragraph stays as placed.
    /// </summary>
    private void AlignHorizontally(LineBox line)
    {
        switch (_alignment)
        {
            case HorizontalAlignment.Left:
                return;

            case HorizontalAlignment.Right:
                AlignRight(line);
                return;

            case HorizontalAlignment.Center:
                AlignCenter(line);
                return;

            case HorizontalAlignment.Justify:
                if (!line.IsLast())
                    AlignJustify(line);
                return;

            default:
                throw new Exception(string.Format(StringTable.Get(-527944676),
                    typeof(HorizontalAlignment).Name, _alignment));
        }
    }

    /// <summary>
    /// Shifts every item right by the free space, which is the unused part of the available width.
    /// </summary>
    private void AlignRight(LineBox line)
    {
        List<ChildItem> items = line.GetItems();
        double freeSpace;
        double spacesWidth;
        GetFreeSpace(line, out freeSpace, out spacesWidth);

        for (int i = 0; i < items.Count; i++)
        {
            ChildItem item = items[i];
            item.SetOffsetX(item.GetOffsetX() + freeSpace);
        }
    }

    /// <summary>
    /// Works like right alignment but shifts by half the free space.
    /// </summary>
    private void AlignCenter(LineBox line)
    {
        List<ChildItem> items = line.GetItems();
        double freeSpace;
        double spacesWidth;
        GetFreeSpace(line, out freeSpace, out spacesWidth);

        for (int i = 0; i < items.Count; i++)
        {
            ChildItem item = items[i];
            item.SetOffsetX(item.GetOffsetX() + freeSpace / 2);
        }
    }

    /// <summary>
    /// Stretches spaces so the line fills its width. Each space's natural width is multiplied by
    /// (spaces + free) / spaces, and items are laid out again from the line start, with tab widths
    /// added. Example: spaces 10 wide with 30 free give a factor of 4.
    /// </summary>
    private void AlignJustify(LineBox line)
    {
        List<ChildItem> items = line.GetItems();
        if (line.IsLast())
            return;

        double freeSpace;
        double spacesWidth;
        GetFreeSpace(line, out freeSpace, out spacesWidth);
        double ratio = (spacesWidth + freeSpace) / spacesWidth;

        double offset = line.GetStartX();
        for (int i = 0; i < items.Count; i++)
        {
            ChildItem item = items[i];
            LayoutElementBase element = item as LayoutElementBase;
            if (element != null && element.IsTab())
                offset += element.GetTabWidth();

            item.SetOffsetX(offset);

            FixedWidthElement space = item as FixedWidthElement;
            if (space != null)
                space.SetHorizontalExtent(space.GetWidth() * ratio);

            offset += item.GetHorizontalExtent();
        }
    }

    /// <summary>
    /// Free space is the available width minus the natural width of the spaces, the extent of other
    /// items and the width of tabs. spacesWidth is the natural width of the spaces alone.
    /// </summary>
    private void GetFreeSpace(LineBox line, out double freeSpace, out double spacesWidth)
    {
        List<ChildItem> items = line.GetItems();
        freeSpace = line.GetAvailableWidth();
        spacesWidth = 0;

        for (int i = 0; i < items.Count; i++)
        {
            ChildItem item = items[i];
            FixedWidthElement space = item as FixedWidthElement;
            if (space != null)
            {
                spacesWidth = spacesWidth + space.GetWidth();
                freeSpace = freeSpace - space.GetWidth();
            }
            else
            {
                freeSpace = freeSpace - item.GetHorizontalExtent();
                LayoutElementBase element = item as LayoutElementBase;
                if (element != null && element.IsTab())
                    freeSpace = freeSpace - element.GetTabWidth();
            }
        }
    }

    /// <summary>
    /// Adds one highlight rectangle for each run of consecutive elements sharing the same brush
    /// object, preferring the highlight over the background. An item with no brush, or one that is
    /// not a LayoutElementBase, ends the run. The rectangle spans the line's top extent plus
    /// descent.
    /// </summary>
    private void CollectHighlights(LineBox line)
    {
        List<ChildItem> items = line.GetItems();
        HighlightElement highlight = null;

        for (int i = 0; i < items.Count; i++)
        {
            LayoutElementBase element = items[i] as LayoutElementBase;
            Brush brush = null;
            if (element != null)
                brush = element.GetFormat().Highlight != null ? element.GetFormat().Highlight : element.GetFormat().Background;

            if (element == null || brush == null)
            {
                highlight = null;
            }
            else
            {
                if (highlight != null && !ReferenceEquals(highlight.GetBrush(), brush))
                    highlight = null;

                if (highlight == null)
                {
                    highlight = new HighlightElement(element.GetElement(), GetArea(), element.GetOffsetX(), line.GetOffsetY(),
                        0, line.GetTopExtent() + line.GetDescent(), brush);
                    line.GetDecorations().Add(highlight);
                }

                highlight.SetHorizontalExtent(highlight.GetHorizontalExtent() + element.GetHorizontalExtent());
            }
        }
    }

    /// <summary>
    /// Returns the first custom stop right of x. With customOnly and no such stop, the result is
    /// false; otherwise the default grid is used, with its origin at minus the section's left
    /// margin. Example: margin 72, width 36 and x 10 give ceil(82/36) = 3, so the stop is at 36. An
    /// x exactly on a grid stop takes the next stop: x 36 gives 72. A zero default width leaves the
    /// position at x.
    /// </summary>
    private bool FindTabStop(double x, out double position, out TabStopAlignment alignment, out TabStopLeader leader, bool customOnly)
    {
        alignment = TabStopAlignment.Left;
        leader = TabStopLeader.None;
        position = 0;

        if (_tabStops != null)
        {
            for (int i = 0; i < _tabStops.Length; i++)
            {
                TabStop tabStop = _tabStops[i];
                if (tabStop.Position.Points > x && tabStop.Alignment != TabStopAlignment.Bar)
                {
                    alignment = tabStop.Alignment;
                    leader = tabStop.Leader;
                    position = tabStop.Position.Points;
                    return true;
                }
            }
        }

        if (customOnly)
            return false;

        double defaultTabWidth = _paragraph.OwnerDocument.Settings.DefaultTabWidth.Points;
        if (defaultTabWidth == 0)
        {
            position = x;
        }
        else
        {
            double origin = -GetArea().GetPage().GetSection().PageSetup.PageMargins.Left.Points;
            position = origin + Math.Ceiling((-origin + x) / defaultTabWidth) * defaultTabWidth;
            double difference = x - position;
            if (difference > -1e-09 && difference < 1e-09)
                position = position + defaultTabWidth;
        }

        return true;
    }

    private bool IsIgnoredBreak(SpecialCharacter specialCharacter)
    {
        if (IsPageBreakBeforeNewPageSection(specialCharacter))
            return true;

        return false;
    }

    /// <summary>
    /// A page break is dropped when the next block is a section break that starts a new page. It is
    /// also dropped when IsIsolatedIn holds for the break and the next paragraph is empty and
    /// followed by such a section break.
    /// </summary>
    private bool IsPageBreakBeforeNewPageSection(SpecialCharacter specialCharacter)
    {
        if (specialCharacter.Type != SpecialCharacterType.PageBreak)
            return false;

        bool isIsolated = ElementFilters.IsIsolatedIn(specialCharacter, _paragraph);

        SectionBreak sectionBreak = ElementFilters.FindFollowingBlock(_paragraph) as SectionBreak;
        if (sectionBreak != null && sectionBreak.Section.Start == SectionStart.NewPage)
            return true;

        Paragraph followingParagraph = ElementFilters.FindFollowingBlock(_paragraph) as Paragraph;
        if (isIsolated && followingParagraph != null && ElementFilters.IsEmptyParagraph(followingParagraph))
        {
            SectionBreak followingSectionBreak = ElementFilters.FindFollowingBlock(followingParagraph) as SectionBreak;
            if (followingSectionBreak != null && followingSectionBreak.Section.Start == SectionStart.NewPage)
                return true;
        }

        return false;
    }

    private bool IsEmptyBeforeSectionBreak()
    {
        // Only a paragraph that CollectItems found empty can vanish here.
        if (!_isEmpty)
            return false;

        Element previousBlock = ElementFilters.FindPreviousBlockSibling(_paragraph);
        if (previousBlock is SectionBreak)
            return false;

        if (previousBlock != null && !(previousBlock is Paragraph))
            return false;

        if (!(ElementFilters.FindNextBlockSibling(_paragraph) is SectionBreak))
            return false;

        return true;
    }

    /// <summary>
    /// Reads the top list of the container stack: the paragraph must be its last element, and the
    /// element before it must be a table. An empty stack never matches.
    /// </summary>
    private bool IsEmptyAfterTable()
    {
        if (GetContext().GetContainerStack().Count == 0)
            return false;

        if (!_isEmpty)
            return false;

        List<Element> containerElements = GetContext().GetContainerStack().Peek();
        if (containerElements.Count > 1 && _paragraph == containerElements[containerElements.Count - 1] &&
            containerElements[containerElements.Count - 2] is Table)
            return true;

        return false;
    }

    /// <summary>
    /// Applies only while the controller's restart request is a keep-with-next chain starting at
    /// this paragraph. Counting the last line, at least 4 lines with widow control, or more than 2
    /// without, move on without a keep attempt; for example, 3 committed lines plus the last make
    /// 4. Shorter paragraphs move and try the keep only if they changed area or did not start at y
    /// 0.
    /// </summary>
    private bool ShouldMoveToNextArea(out bool tryKeepWithNext)
    {
        LayoutItem request = GetController().GetRestartRequest();
        if (request != null && request.Context() == RestartReason.KeepWithNextChain && request.StartElement() == _paragraph)
        {
            int lineCount = _lines != null && _lines.Count > 0 ? _lines.Count + 1 : 1;
            if (_widowControl && lineCount >= 4 || !_widowControl && lineCount > 2)
            {
                tryKeepWithNext = false;
                return true;
            }

            if (_firstLayoutingArea != GetArea() || _startY != 0)
            {
                tryKeepWithNext = true;
                return true;
            }
        }

        tryKeepWithNext = false;
        return false;
    }

    /// <summary>
    /// Checks whether the previous block asks to be kept with this paragraph. For a table, the first
    /// paragraph of the first cell in its last row decides.
    /// </summary>
    private bool IsKeptWithAdjacent(out Element adjacent)
    {
        adjacent = ElementFilters.FindPreviousBlockSibling(_paragraph);

        if (adjacent is Paragraph)
        {
            Paragraph adjacentParagraph = (Paragraph)adjacent;
            return GetContext().GetFormatResolver().GetParagraphFormat(adjacentParagraph).KeepWithNext;
        }

        if (adjacent is Table)
        {
            Table table = (Table)adjacent;
            TableCell cell = table.GetCellGrid()[table.Rows.Count - 1, 0];
            Paragraph cellParagraph = ElementFilters.GetFirstParagraph(cell);
            return GetContext().GetFormatResolver().GetParagraphFormat(cellParagraph).KeepWithNext;
        }

        // Any other block, or no block, never asks to be kept, and adjacent is cleared.
        adjacent = null;
        return false;
    }

    /// <summary>
    /// Asks the controller to restart at the previous block when that block wants to stay with this
    /// paragraph and is not laid out in the same content area. It does nothing outside normal mode
    /// or while a chain restart for this paragraph is already active. True tells the caller the
    /// request was made.
    /// </summary>
    private bool RequestKeepWithNext()
    {
        LayoutItem request = GetController().GetRestartRequest();
        if (request == null || request.Context() != RestartReason.KeepWithNextChain || request.Element() != _paragraph)
        {
            Element adjacent;
            if (GetContext().GetMode() == LayoutMode.Normal && IsKeptWithAdjacent(out adjacent) &&
                !GetContext().GetDocumentLayout().IsLaidOut(adjacent, GetArea().FindAncestor<ContentArea>()))
            {
                ElementPlacement placement = GetController().GetPlacements().Get(adjacent);
                GetController().RequestRestart(_paragraph, RestartReason.KeepWithNextChain, placement, adjacent);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds _items: the list number first, then items for each run element, plus adapters for
    /// bookmarks; other paragraph children add nothing. Collection stops as soon as a shape's
    /// content layout asks for a retry.
    /// </summary>
    private void CollectItems()
    {
        if (_listLevel != null)
            AddListNumber();

        for (int i = 0; i < _paragraph.Elements.Count; i++)
        {
            Element childElement = _paragraph.Elements[i];
            if (childElement is Run)
            {
                Run run = childElement as Run;
                for (int j = 0; j < run.Elements.Count; j++)
                {
                    Element runElement = run.Elements[j];

                    if (runElement is Text)
                        LayoutingText((Text)runElement);
                    else if (runElement is SpecialCharacter)
                        LayoutingSpecialCharacter((SpecialCharacter)runElement);
                    else if (runElement is ShapeBase)
                        LayoutingShape((ShapeBase)runElement);
                    else if (runElement is FieldCharacter || runElement is FieldInstructionText)
                    {
                        // Field instruction text adds no item.
                        if (runElement is FieldStart)
                            LayoutingFieldStart((FieldStart)runElement);
                        if (runElement is FieldSeparator)
                            LayoutingFieldSeparator((FieldSeparator)runElement);
                        if (runElement is FieldEnd)
                            LayoutingFieldEnd((FieldEnd)runElement);
                    }
                    else if (runElement is CheckBox)
                        LayoutingCheckBox((CheckBox)runElement);
                    else if (runElement is TextInput)
                        LayoutingTextInput((TextInput)runElement);
                    else if (runElement is DropDown)
                        LayoutingDropDown((DropDown)runElement);
                    else
                        throw new Exception(string.Format(StringTable.Get(-527944462), runElement.GetType().Name));

                    if (GetController().IsRetryLayoutingRequired())
                        return;
                }
            }
            else if (childElement is BookmarkStart || childElement is BookmarkEnd)
                LayoutingBookmark(childElement);
        }

        // Break flags need the complete list, so they are set after collection.
        UpdateBreakOpportunities();

        // An empty paragraph gets a paragraph mark so its line still has a height.
        if (!HasContent())
        {
            _isEmpty = true;
            AddParagraphMark();
        }
    }

    /// <summary>
    /// Marker items and list numbers alone do not count as content, but a floating shape anchor
    /// always does.
    /// </summary>
    private bool HasContent()
    {
        bool result = false;
        for (int i = 0; i < _items.Count; i++)
        {
            if (!(_items[i] is ElementBase) && !(_items[i] is ListNumberElement) || _items[i] is FloatingShapeAnchor)
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// The mark's height is its font's ascent plus descent plus line gap.
    /// </summary>
    private void AddParagraphMark()
    {
        XFont xFont = FontMetrics.ToXFont(_characterFormat);
        double descent = FontMetrics.GetDescent(xFont);
        double ascent = FontMetrics.GetAscent(xFont);
        double lineGap = FontMetrics.GetLineGap(xFont);
        double lineHeight = descent + ascent + lineGap;

        ParagraphMarkElement paragraphMark = new ParagraphMarkElement(_paragraph, GetArea(), lineHeight, _characterFormat,
            ascent, descent, lineGap, xFont);
        _items.Add(paragraphMark);
    }

    /// <summary>
    /// Adds the list number item and, for a tab trailing character, possibly a separate tab item.
    /// The number is shifted left by its alignment: half its width for Center, all of it for Right.
    /// The item's width is offset plus number width plus trailing width, so x after it is where the
    /// text starts.
    /// </summary>
    private void AddListNumber()
    {
        string numberText = GetContext().GetDocumentLayout().GetListNumbers()[_paragraph];
        CharacterFormat numberFormat = Format.CreateResolvedFormat<CharacterFormat>(_paragraph, CharacterFormatResolveMode.Bullet);

        XFont xFont = FontMetrics.ToXFont(numberFormat);
        double descent = FontMetrics.GetDescent(xFont);
        double ascent = FontMetrics.GetAscent(xFont);
        double lineGap = FontMetrics.GetLineGap(xFont);
        double lineHeight = descent + ascent + lineGap;

        Brush foreground;
        if (numberFormat.Foreground == null)
            foreground = GetContext().GetDefaultForeground();
        else
            foreground = numberFormat.Foreground;

        double numberWidth = numberText.Length > 0 ? FontMetrics.MeasureText(numberText, xFont) : 0;

        double alignmentOffset;
        switch (_listLevel.NumberAlignment)
        {
            case ListNumberAlignment.Left:
                alignmentOffset = 0;
                break;
            case ListNumberAlignment.Center:
                alignmentOffset = -(numberWidth / 2);
                break;
            case ListNumberAlignment.Right:
                alignmentOffset = -numberWidth;
                break;
            default:
                throw new Exception(string.Format(StringTable.Get(-527950413),
                    typeof(ListNumberTrailingCharacter), _listLevel.NumberTrailingCharacter));
        }

        double numberOffset = alignmentOffset;
        TextElement tabElement = null;
        double trailingWidth = 0;

        switch (_listLevel.NumberTrailingCharacter)
        {
            case ListNumberTrailingCharacter.Nothing:
                trailingWidth = 0;
                break;

            case ListNumberTrailingCharacter.Space:
                trailingWidth = FontMetrics.MeasureText(StringTable.Get(-527954471), xFont);
                break;

            // With a hanging indentation that the number ends before, and the option not disabled,
            // only custom stops are searched and the hanging position serves as the stop. Example:
            // left 36, special -18 and a number 10 wide: the number ends at 46, the hanging
            // position is 54, and with no custom stop the trailing width is 8, so the text starts
            // at 54.
            case ListNumberTrailingCharacter.Tab:
                {
                    bool useTabStop = false;
                    double numberEnd = _layoutingAreaOffsetFirstSymbol + (alignmentOffset + numberWidth);
                    bool useHangingIndentation = _initialSpecialIndentation <= 0 &&
                        numberEnd <= _layoutingAreaOffsetFirstSymbol - _initialSpecialIndentation &&
                        !_paragraph.OwnerDocument.Settings.LayoutOptions.DoNotUseHangingIndentationAsNumberingTabStop;

                    double tabStopPosition;
                    TabStopAlignment tabStopAlignment;
                    TabStopLeader tabStopLeader;
                    bool tabStopFound = FindTabStop(numberEnd, out tabStopPosition, out tabStopAlignment, out tabStopLeader,
                        useHangingIndentation);

                    if (tabStopFound)
                    {
                        // In that case, a custom stop before the number's end or past the hanging
                        // position gives way to the hanging position. Otherwise a real tab item is
                        // added and FinishTab places the text.
                        if (useHangingIndentation && (tabStopPosition < numberEnd ||
                            tabStopPosition > _layoutingAreaOffsetFirstSymbol - _initialSpecialIndentation))
                            trailingWidth = -_initialSpecialIndentation - (numberWidth + alignmentOffset);
                        else
                            useTabStop = true;
                    }
                    else
                    {
                        trailingWidth = -_initialSpecialIndentation - (numberWidth + alignmentOffset);
                    }

                    if (useTabStop)
                    {
                        tabElement = new TextElement(_paragraph, GetArea(), 0, lineHeight, string.Empty, true, numberFormat,
                            ascent, descent, lineGap, xFont, numberFormat.Foreground, 0, 0);
                        trailingWidth = 0;
                    }

                    break;
                }

            default:
                throw new Exception(string.Format(StringTable.Get(-527950413),
                    typeof(ListNumberTrailingCharacter), _listLevel.NumberTrailingCharacter));
        }

        bool isSubscript = numberFormat.Subscript;
        bool isSuperscript = numberFormat.Superscript;
        double runSubSuperDisplacement = 0;
        // Sub- and superscripts use a scaled font. The displacement moves a superscript up by the
        // ascent it lost and a subscript down by the descent it lost; example: ascent 10 and scale
        // 0.6 give -4. Line metrics stay those of the full font.
        if (isSubscript || isSuperscript)
        {
            double scale = FontMetrics.GetSubSuperscriptScaleFactor(xFont);
            xFont = new XFont(xFont.FontFamily.Name, scale * xFont.Size, xFont.Style, xFont.PdfOptions);

            if (isSuperscript)
                runSubSuperDisplacement = -ascent * (1 - scale);
            else
                runSubSuperDisplacement = descent * (1 - scale);
        }

        // The format's position is negated for the element, so a raised number gets a negative
        // element position.
        double position = numberFormat.Position.Points;
        ListNumberElement numberElement = new ListNumberElement(_paragraph, GetArea(), numberOffset + numberWidth + trailingWidth,
            lineHeight, numberText, numberFormat, ascent, descent, lineGap, xFont, foreground, numberOffset, trailingWidth,
            -position, runSubSuperDisplacement);
        _items.Add(numberElement);

        if (tabElement != null)
            _items.Add(tabElement);
    }

    /// <summary>
    /// Converts one text node into space, line-break and word items using the run's resolved
    /// format. Metrics come from the unscaled font, so sub- and superscripts keep the full line
    /// height.
    /// </summary>
    private void LayoutingText(Text text)
    {
        Run run = text.FindAncestor<Run>();
        CharacterFormat characterFormat = GetContext().GetFormatResolver().GetCharacterFormat(run);

        XFont xFont = FontMetrics.ToXFont(characterFormat);
        double descent = FontMetrics.GetDescent(xFont);
        double ascent = FontMetrics.GetAscent(xFont);
        double lineGap = FontMetrics.GetLineGap(xFont);
        double lineHeight = descent + ascent + lineGap;

        double runSubSuperDisplacement = 0;
        if (characterFormat.Subscript || characterFormat.Superscript)
        {
            double scale = FontMetrics.GetSubSuperscriptScaleFactor(xFont);
            xFont = new XFont(xFont.FontFamily.Name, scale * xFont.Size, xFont.Style, xFont.PdfOptions);

            if (characterFormat.Superscript)
                runSubSuperDisplacement = -ascent * (1 - scale);
            else
                runSubSuperDisplacement = descent * (1 - scale);
        }

        // Every space in the run gets this fixed width, and justification stretches it later.
        double spaceWidth = FontMetrics.MeasureText(StringTable.Get(-527954471), xFont);

        ContextFlags flags = default(ContextFlags);
        flags.SetSkipCharacterStyle(true);
        // When the run sets no foreground outside its character style, the context default is
        // used; otherwise the resolved format's foreground is used.
        object resolvedForeground = CharacterFormat.ResolveRunFormatFull(run, CharacterFormat.ForegroundKey, null, flags);

        Brush runForeground;
        if (ReferenceEquals(resolvedForeground, Sentinels.Unset))
            runForeground = GetContext().GetDefaultForeground();
        else
            runForeground = characterFormat.Foreground;

        Match match = TabSplitRegex.Match(text.Value);
        LayoutElementBase lineText = null;
        // A zero-length match ends the loop, so an empty match cannot repeat forever.
        for (; match.Success && match.Length > 0; match = match.NextMatch())
        {
            bool textEndsWithSpace = match.Groups[StringTable.Get(-527954489)].Success;

            if (match.Groups[StringTable.Get(-527944494)].Success)
            {
                lineText = new FixedWidthElement(text, GetArea(), spaceWidth, lineHeight, textEndsWithSpace, characterFormat,
                    ascent, descent, lineGap, xFont, -characterFormat.Position.Points, runSubSuperDisplacement);
                _items.Add(lineText);
            }
            else if (match.Groups[StringTable.Get(-527954442)].Success)
            {
                lineText = new LineBreakElement(text, GetArea(), 0, lineHeight, textEndsWithSpace, characterFormat,
                    ascent, descent, lineGap, xFont, -characterFormat.Position.Points, runSubSuperDisplacement);
                _items.Add(lineText);
            }
            else
            {
                string currentTextValue = match.Groups[StringTable.Get(-527944538)].Value;
                bool hasSuffix = match.Groups[StringTable.Get(-527944519)].Success;
                // When the suffix group matched, a fixed string from the string table is appended
                // to the word.
                if (hasSuffix)
                    currentTextValue += StringTable.Get(-527944562);

                if (characterFormat.AllCaps)
                {
                    currentTextValue = currentTextValue.ToUpper();
                }

                // Small caps: each piece becomes its own text element, glued to the next so the
                // word cannot break inside it. Only the last piece allows a break. Text with no
                // match throws.
                if (characterFormat.SmallCaps && currentTextValue.Length > 0)
                {
                    Match smallCapsMatch = SmallCapsSplitString.Match(currentTextValue);
                    if (!smallCapsMatch.Success)
                        throw new Exception(string.Format(StringTable.Get(-527944570), currentTextValue));

                    bool textEndsWithBlank = true;
                    for (; smallCapsMatch.Success; smallCapsMatch = smallCapsMatch.NextMatch())
                    {
                        string capsText;
                        XFont capsFont;
                        if (smallCapsMatch.Groups[StringTable.Get(-527944382)].Success)
                        {
                            capsText = smallCapsMatch.Groups[StringTable.Get(-527944382)].Value;
                            capsText = capsText.ToUpper();
                            // Pieces from the first group are uppercased and drawn at 0.8 of the
                            // font size.
                            capsFont = new XFont(xFont.FontFamily.Name, 0.8 * xFont.Size,
                                xFont.Style, xFont.PdfOptions);
                        }
                        else if (smallCapsMatch.Groups[StringTable.Get(-527944404)].Success)
                        {
                            capsText = smallCapsMatch.Groups[StringTable.Get(-527944404)].Value;
                            capsFont = xFont;
                        }
                        else
                        {
                            throw new Exception(string.Format(StringTable.Get(-527944386), currentTextValue));
                        }

                        double capsTextWidth = capsText.Length > 0 ? FontMetrics.MeasureText(capsText, capsFont) : 0.0;
                        textEndsWithSpace &= textEndsWithBlank;

                        lineText = new TextElement(text, GetArea(), capsTextWidth, lineHeight, capsText, textEndsWithSpace,
                            characterFormat, ascent, descent, lineGap, capsFont, runForeground,
                            -characterFormat.Position.Points, runSubSuperDisplacement);
                        ((TextElement)lineText).SetCanBreakAfter(false);
                        _items.Add(lineText);
                    }

                    ((TextElement)lineText).SetCanBreakAfter(true);
                }
                else
                {
                    double textWidth = currentTextValue.Length > 0 ? FontMetrics.MeasureText(currentTextValue, xFont) : 0.0;
                    lineText = new TextElement(text, GetArea(), textWidth, lineHeight, currentTextValue, textEndsWithSpace,
                        characterFormat, ascent, descent, lineGap, xFont, runForeground,
                        -characterFormat.Position.Points, runSubSuperDisplacement);
                    _items.Add(lineText);
                }
            }
        }
    }

    /// <summary>
    /// Page and column breaks add a paragraph mark before the break item, so the line closed by the
    /// break has a height.
    /// </summary>
    private void LayoutingSpecialCharacter(SpecialCharacter specialCharacter)
    {
        switch (specialCharacter.Type)
        {
            case SpecialCharacterType.PageBreak:
            case SpecialCharacterType.ColumnBreak:
                {
                    XFont xFont = FontMetrics.ToXFont(_characterFormat);
                    double descent = FontMetrics.GetDescent(xFont);
                    double ascent = FontMetrics.GetAscent(xFont);
                    double lineGap = FontMetrics.GetLineGap(xFont);
                    double lineHeight = descent + ascent + lineGap;

                    ParagraphMarkElement paragraphMark = new ParagraphMarkElement(_paragraph, GetArea(), lineHeight,
                        _characterFormat, ascent, descent, lineGap, xFont);
                    _items.Add(paragraphMark);

                    SpecialCharacterElement breakElement = new SpecialCharacterElement(specialCharacter, specialCharacter.Type);
                    _items.Add(breakElement);
                    return;
                }

            // A line break adds a zero-width formatted run that carries the run's metrics, then
            // the break item that makes ArrangeLines start a new line.
            case SpecialCharacterType.LineBreak:
                {
                    CharacterFormat characterFormat = GetContext().GetFormatResolver().GetCharacterFormat(specialCharacter.FindAncestor<Run>());
                    XFont xFont = FontMetrics.ToXFont(characterFormat);
                    double descent = FontMetrics.GetDescent(xFont);
                    double ascent = FontMetrics.GetAscent(xFont);
                    double lineGap = FontMetrics.GetLineGap(xFont);
                    double lineHeight = descent + ascent + lineGap;

                    double runSubSuperDisplacement = 0;
                    if (characterFormat.Subscript || characterFormat.Superscript)
                    {
                        double scale = FontMetrics.GetSubSuperscriptScaleFactor(xFont);
                        xFont = new XFont(xFont.FontFamily.Name, scale * xFont.Size, xFont.Style, xFont.PdfOptions);

                        if (characterFormat.Superscript)
                            runSubSuperDisplacement = -ascent * (1 - scale);
                        else
                            runSubSuperDisplacement = descent * (1 - scale);
                    }

                    FormattedRun formattedRun = new FormattedRun(specialCharacter, GetArea(), 0, lineHeight, false, characterFormat,
                        ascent, descent, lineGap, xFont, -characterFormat.Position.Points, runSubSuperDisplacement);
                    _items.Add(formattedRun);

                    LineBreakElement lineBreak = new LineBreakElement(specialCharacter, GetArea(), 0, lineHeight, false, characterFormat,
                        ascent, descent, lineGap, xFont, -characterFormat.Position.Points, runSubSuperDisplacement);
                    _items.Add(lineBreak);
                    return;
                }

            // A tab becomes an empty zero-width text element, and StartTab and FinishTab give it
            // its width later.
            case SpecialCharacterType.Tab:
                {
                    CharacterFormat characterFormat = GetContext().GetFormatResolver().GetCharacterFormat(specialCharacter.FindAncestor<Run>());
                    XFont xFont = FontMetrics.ToXFont(characterFormat);
                    double descent = FontMetrics.GetDescent(xFont);
                    double ascent = FontMetrics.GetAscent(xFont);
                    double lineGap = FontMetrics.GetLineGap(xFont);
                    double lineHeight = descent + ascent + lineGap;

                    double runSubSuperDisplacement = 0;
                    if (characterFormat.Subscript || characterFormat.Superscript)
                    {
                        double scale = FontMetrics.GetSubSuperscriptScaleFactor(xFont);
                        xFont = new XFont(xFont.FontFamily.Name, scale * xFont.Size, xFont.Style, xFont.PdfOptions);

                        if (characterFormat.Superscript)
                            runSubSuperDisplacement = -ascent * (1 - scale);
                        else
                            runSubSuperDisplacement = descent * (1 - scale);
                    }

                    TextElement tabElement = new TextElement(specialCharacter, GetArea(), 0, lineHeight, string.Empty, true,
                        characterFormat, ascent, descent, lineGap, xFont, characterFormat.Foreground,
                        -characterFormat.Position.Points, runSubSuperDisplacement);
                    _items.Add(tabElement);
                    return;
                }

            default:
                throw new Exception(string.Format(StringTable.Get(-527944218), specialCharacter.Type));
        }
    }

    /// <summary>
    /// In normal mode, a shape laid out before is reused. Inline shapes become ordinary line items;
    /// other shapes get an anchor, and CommitLine positions them once the line is placed.
    /// </summary>
    private void LayoutingShape(ShapeBase shape)
    {
        PositionedItem shapeLayout = null;
        if (GetContext().GetMode() == LayoutMode.Normal)
            shapeLayout = GetContext().GetDocumentLayout().FindShapeLayout(shape);

        if (shapeLayout == null)
        {
            if (shape is Picture)
            {
                shapeLayout = LayoutingPicture((Picture)shape);
            }
            else if (shape is Shape)
            {
                shapeLayout = LayoutingShapeContent((Shape)shape);
                if (GetController().IsRetryLayoutingRequired())
                    return;
            }
            else
            {
                throw new Exception(string.Format(StringTable.Get(-527944234), shape.GetType()));
            }
        }

        if (shape.TextWrappingStyle == TextWrappingStyle.InLineWithText)
        {
            _items.Add(shapeLayout);
            return;
        }

        FloatingShapeAnchor anchor = new FloatingShapeAnchor(shape, shapeLayout);
        _items.Add(anchor);
    }

    private PictureLayout LayoutingPicture(Picture picture)
    {
        PictureLayout pictureLayout = new PictureLayout(picture, GetArea(), 0, 0,
            picture.GetTotalWidth().Points, picture.GetTotalHeight().Points);
        return pictureLayout;
    }

    /// <summary>
    /// Lays out text-box content in its own bounds, sized as the shape minus its padding, on the
    /// current page, and keeps only the items laid out for that page. A retry request aborts with
    /// null.
    /// </summary>
    private ShapeLayout LayoutingShapeContent(Shape shape)
    {
        Bounds contentBounds = null;
        List<ChildItem> contentItems = null;

        if (shape.Content != null && shape.Content.Elements.Count > 0)
        {
            TextBoxContent content = shape.Content;
            double contentWidth = shape.Width.Points - content.Padding.Left.Points - content.Padding.Right.Points;
            double contentHeight = shape.Height.Points - content.Padding.Top.Points - content.Padding.Bottom.Points;

            LayoutNode page = GetArea().GetPage();
            contentBounds = new Bounds(null, null, page, 0, 0, contentWidth, contentHeight);

            Dictionary<SectionPage, List<ChildItem>> pageItems =
                GetContext().GetDocumentLayout().LayoutElements(shape.Content.Elements, contentBounds);
            if (GetController().IsRetryLayoutingRequired())
                return null;

            pageItems.TryGetValue(GetArea().GetPage(), out contentItems);
        }

        ShapeLayout shapeLayout = new ShapeLayout(shape, GetArea(), 0, 0, shape.Width.Points, shape.Height.Points, contentBounds);
        shapeLayout.SetContent(contentItems);
        return shapeLayout;
    }

    /// <summary>
    /// Field starts and ends push and pop the context's field stack, so every start must be matched
    /// by an end as items are collected.
    /// </summary>
    private void LayoutingFieldStart(FieldStart fieldStart)
    {
        FieldStartElement fieldStartElement = new FieldStartElement(fieldStart);
        _items.Add(fieldStartElement);

        GetContext().GetFieldStack().Push(fieldStart.Field);
    }

    private void LayoutingFieldSeparator(FieldSeparator fieldSeparator)
    {
        FieldSeparatorElement fieldSeparatorElement = new FieldSeparatorElement(fieldSeparator);
        _items.Add(fieldSeparatorElement);
    }

    private void LayoutingFieldEnd(FieldEnd fieldEnd)
    {
        FieldEndElement fieldEndElement = new FieldEndElement(fieldEnd);
        _items.Add(fieldEndElement);

        GetContext().GetFieldStack().Pop();
    }

    /// <summary>
    /// An auto-sized box takes the font size. A fixed size scales the font metrics by size over
    /// font size: size 15 with a 10 point font multiplies ascent, descent and gap by 1.5.
    /// </summary>
    private void LayoutingCheckBox(CheckBox checkBox)
    {
        CharacterFormat characterFormat = GetContext().GetFormatResolver().GetCharacterFormat(checkBox.FindAncestor<Run>());

        XFont xFont = FontMetrics.ToXFont(characterFormat);
        double descent = FontMetrics.GetDescent(xFont);
        double ascent = FontMetrics.GetAscent(xFont);
        double lineGap = FontMetrics.GetLineGap(xFont);

        double checkBoxSize;
        if (checkBox.AutoSize)
        {
            checkBoxSize = characterFormat.FontSize;
        }
        else
        {
            checkBoxSize = checkBox.Size.Points;
            double scaleFactor = checkBoxSize / characterFormat.FontSize;
            descent *= scaleFactor;
            ascent *= scaleFactor;
            lineGap *= scaleFactor;
        }

        CheckBoxElement checkBoxElement = new CheckBoxElement(checkBox, checkBoxSize, characterFormat, ascent,
            descent, lineGap, xFont);
        _items.Add(checkBoxElement);
    }

    /// <summary>
    /// Works out the displayed text and stores it in the custom tag. Current date and time read the
    /// clock at layout time. Dates and numbers are reformatted when they parse and shown as typed
    /// otherwise.
    /// </summary>
    private void LayoutingTextInput(TextInput textInput)
    {
        CharacterFormat characterFormat = GetContext().GetFormatResolver().GetCharacterFormat(textInput.FindAncestor<Run>());

        XFont xFont = FontMetrics.ToXFont(characterFormat);
        double descent = FontMetrics.GetDescent(xFont);
        double ascent = FontMetrics.GetAscent(xFont);
        double lineGap = FontMetrics.GetLineGap(xFont);
        double lineHeight = descent + ascent + lineGap;

        switch (textInput.Type)
        {
            case TextInputType.CurrentDate:
            case TextInputType.CurrentTime:
                textInput.SetCustomTag(DateTime.Now.ToString(textInput.Format));
                break;

            case TextInputType.Date:
                DateTime dateTimeValue;
                if (DateTime.TryParse(textInput.Text, out dateTimeValue))
                    textInput.SetCustomTag(dateTimeValue.ToString(textInput.Format));
                else
                    textInput.SetCustomTag(textInput.Text);
                break;

            case TextInputType.Expression:
                textInput.SetCustomTag(textInput.Format);
                break;

            case TextInputType.Number:
                decimal decimalValue;
                if (decimal.TryParse(textInput.Text, out decimalValue))
                    textInput.SetCustomTag(decimalValue.ToString(textInput.Format));
                else
                    textInput.SetCustomTag(textInput.Text);
                break;

            default:
                textInput.SetCustomTag(textInput.Text);
                break;
        }

        // A positive MaxLength cuts the shown text: MaxLength 5 turns '123456' into '12345'.
        if (textInput.MaxLength > 0 && textInput.GetCustomTag().Length > textInput.MaxLength)
            textInput.SetCustomTag(textInput.GetCustomTag().Substring(0, textInput.MaxLength));

        double textWidth = textInput.GetCustomTag().Length > 0 ?
            FontMetrics.MeasureText(textInput.GetCustomTag(), xFont) : 0;

        TextElement textElement = new TextElement(textInput, GetArea(), textWidth, lineHeight, textInput.GetCustomTag(), false,
            characterFormat, ascent, descent, lineGap, xFont, characterFormat.Foreground, 0.0, 0.0);
        _items.Add(textElement);
    }

    private void LayoutingDropDown(DropDown dropDown)
    {
        CharacterFormat characterFormat = GetContext().GetFormatResolver().GetCharacterFormat(dropDown.FindAncestor<Run>());

        XFont xFont = FontMetrics.ToXFont(characterFormat);
        double descent = FontMetrics.GetDescent(xFont);
        double ascent = FontMetrics.GetAscent(xFont);
        double lineGap = FontMetrics.GetLineGap(xFont);
        double lineHeight = descent + ascent + lineGap;

        // The selected item's text is shown as an unbreakable text element.
        string resultText = dropDown.SelectedItemText;

        double textWidth = resultText.Length > 0 ? FontMetrics.MeasureText(resultText, xFont) : 0;
        TextElement textElement = new TextElement(dropDown, GetArea(), textWidth, lineHeight, resultText, false,
            characterFormat, ascent, descent, lineGap, xFont, characterFormat.Foreground, 0.0, 0.0);
        _items.Add(textElement);
    }

    /// <summary>
    /// Bookmarks become adapter items so they keep their place in the item sequence.
    /// </summary>
    private void LayoutingBookmark(Element element)
    {
        ElementAdapter bookmarkElement = new ElementAdapter(element);
        _items.Add(bookmarkElement);
    }

    /// <summary>
    /// Marks where lines may break. A text element followed directly by another non-tab text
    /// element cannot break after it unless it ends with a hyphen. Field characters and bookmarks
    /// between the two do not separate them; any other item does.
    /// </summary>
    private void UpdateBreakOpportunities()
    {
        TextElement previousText = null;
        for (int i = 0; i < _items.Count; i++)
        {
            ChildItem item = _items[i];
            if (item is TextElement)
            {
                TextElement currentText = (TextElement)item;
                if (previousText != null && !currentText.IsTab())
                {
                    string previousValue = previousText.GetText();
                    if (previousValue.Length <= 0 || previousValue[previousValue.Length - 1] != '-')
                        previousText.SetCanBreakAfter(false);
                }

                previousText = currentText;
            }
            else if (!(item.GetElement() is FieldCharacter) && !(item.GetElement() is BookmarkStart) &&
                !(item.GetElement() is BookmarkEnd))
            {
                previousText = null;
            }
        }
    }

    /// <summary>
    /// Places a floating shape horizontally, then vertically relative to the given line. An element
    /// that is not a shape, or an inline shape, throws.
    /// </summary>
    private void PositionFloatingShape(PositionedItem shapeLayout, LineBox line)
    {
        ShapeBase shape = shapeLayout.GetElement() as ShapeBase;
        if (shape == null)
            throw new Exception(string.Format(StringTable.Get(-527944290), shapeLayout.GetType().Name,
                shapeLayout.GetElement().GetType().Name));

        if (shape.TextWrappingStyle == TextWrappingStyle.InLineWithText)
            throw new Exception(string.Format(StringTable.Get(-527944131), shape.GetType().Name));

        PositionHorizontally(shapeLayout);
        PositionVertically(shapeLayout, line);
    }

    /// <summary>
    /// Picks a reference range from the positioning base and places the shape in it. Inside and
    /// outside margins follow page parity: on even pages inside means the right margin and outside
    /// the left.
    /// </summary>
    private void PositionHorizontally(PositionedItem shapeLayout)
    {
        ShapeBase shape = shapeLayout.GetElement() as ShapeBase;

        LayoutNode area;
        LayoutNode marginArea;
        if (shapeLayout.GetArea() is BodyBox)
        {
            area = marginArea = shapeLayout.GetArea();
        }
        else
        {
            area = shapeLayout.GetArea();
            marginArea = area.GetAncestor<SectionElement>();
        }

        HorizontalPositionPositioningBase positioningBase = shape.HorizontalPosition.PositioningBase;
        if (positioningBase == HorizontalPositionPositioningBase.InsideMargin)
            positioningBase = marginArea.GetPage().GetPageNumber() % 2 == 0
                ? HorizontalPositionPositioningBase.RightMargin
                : HorizontalPositionPositioningBase.LeftMargin;

        if (positioningBase == HorizontalPositionPositioningBase.OutsideMargin)
            positioningBase = marginArea.GetPage().GetPageNumber() % 2 == 0
                ? HorizontalPositionPositioningBase.LeftMargin
                : HorizontalPositionPositioningBase.RightMargin;

        double start;
        double end;
        switch (positioningBase)
        {
            case HorizontalPositionPositioningBase.Character:
                throw new NotImplementedException(StringTable.Get(-527943994));

            case HorizontalPositionPositioningBase.Column:
                start = area.GetLeft();
                end = area.GetLeft() + area.GetWidth();
                break;

            case HorizontalPositionPositioningBase.LeftMargin:
                start = 0;
                end = area.GetLeft();
                break;

            case HorizontalPositionPositioningBase.Margin:
                start = marginArea.GetLeft();
                end = marginArea.GetLeft() + marginArea.GetWidth();
                break;

            case HorizontalPositionPositioningBase.Page:
                start = 0;
                end = marginArea.GetPage().GetWidth();
                break;

            case HorizontalPositionPositioningBase.RightMargin:
                start = area.GetLeft() + area.GetWidth();
                end = marginArea.GetPage().GetWidth();
                break;

            default:
                throw new Exception(string.Format(StringTable.Get(-527950413),
                    typeof(HorizontalPositionPositioningBase), shape.HorizontalPosition.PositioningBase));
        }

        switch (shape.HorizontalPosition.Type)
        {
            case HorizontalPositionType.Alignment:
                switch (shape.HorizontalPosition.Alignment)
                {
                    case HorizontalPositionAlignment.Left:
                        shapeLayout.SetLeft(start);
                        return;

                    case HorizontalPositionAlignment.Center:
                        shapeLayout.SetLeft(start + (end - start) / 2 - shapeLayout.GetHorizontalExtent() / 2);
                        return;

                    case HorizontalPositionAlignment.Right:
                        shapeLayout.SetLeft(end - shapeLayout.GetHorizontalExtent());
                        return;

                    default:
                        throw new Exception(string.Format(StringTable.Get(-527950413),
                            typeof(HorizontalPositionPositioningBase), shape.HorizontalPosition.PositioningBase));
                }

            case HorizontalPositionType.AbsoluteOffset:
                shapeLayout.SetLeft(start + shape.HorizontalPosition.Offset);
                return;

            // Example: a range from 72 to 540 at 50 percent gives 306.
            case HorizontalPositionType.PercentageOffset:
                shapeLayout.SetLeft(start + (end - start) * (shape.HorizontalPosition.Offset / 100));
                return;

            default:
                throw new Exception(string.Format(StringTable.Get(-527950413),
                    typeof(HorizontalPositionType), shape.HorizontalPosition.Type));
        }
    }

    /// <summary>
    /// Picks a vertical reference range from the positioning base and places the shape in it by
    /// alignment, absolute offset or percentage.
    /// </summary>
    private void PositionVertically(PositionedItem shapeLayout, LineBox line)
    {
        ShapeBase shape = shapeLayout.GetElement() as ShapeBase;

        LayoutNode marginArea;
        if (shapeLayout.GetArea() is BodyBox)
            marginArea = shapeLayout.GetArea();
        else
            marginArea = shapeLayout.GetArea().GetAncestor<SectionElement>();

        double top;
        double bottom;
        switch (shape.VerticalPosition.PositioningBase)
        {
            case VerticalPositionPositioningBase.BottomMargin:
                top = marginArea.GetTop() + marginArea.GetHeight();
                bottom = marginArea.GetPageNode().GetHeight();
                break;

            case VerticalPositionPositioningBase.InsideMargin:
                top = 0;
                bottom = marginArea.GetTop();
                break;

            // Line and Paragraph bases collapse the range to one page y: the line's top, or the
            // paragraph's start.
            case VerticalPositionPositioningBase.Line:
                top = bottom = GetArea().ToPageY(line.GetOffsetY());
                break;

            case VerticalPositionPositioningBase.Margin:
                top = marginArea.GetTop();
                bottom = marginArea.GetTop() + marginArea.GetHeight();
                break;

            case VerticalPositionPositioningBase.OutsideMargin:
                top = marginArea.GetTop() + marginArea.GetHeight();
                bottom = marginArea.GetPageNode().GetHeight();
                break;

            case VerticalPositionPositioningBase.Page:
                top = 0;
                bottom = marginArea.GetPageNode().GetHeight();
                break;

            case VerticalPositionPositioningBase.Paragraph:
                top = GetArea().ToPageY(_startY);
                bottom = top;
                break;

            case VerticalPositionPositioningBase.TopMargin:
                top = 0;
                bottom = marginArea.GetTop();
                break;

            default:
                throw new Exception(string.Format(StringTable.Get(-527950413),
                    typeof(VerticalPositionPositioningBase), shape.VerticalPosition.PositioningBase));
        }

        switch (shape.VerticalPosition.Type)
        {
            case VerticalPositionType.Alignment:
                switch (shape.VerticalPosition.Alignment)
                {
                    case VerticalPositionAlignment.Top:
                        shapeLayout.SetTop(top);
                        return;

                    case VerticalPositionAlignment.Center:
                        shapeLayout.SetTop(top + (bottom - top) / 2 - shapeLayout.GetVerticalExtent() / 2);
                        return;

                    case VerticalPositionAlignment.Bottom:
                        shapeLayout.SetTop(bottom - shapeLayout.GetVerticalExtent());
                        return;

                    default:
                        throw new Exception(string.Format(StringTable.Get(-527950413),
                            typeof(VerticalPositionPositioningBase), shape.VerticalPosition.PositioningBase));
                }

            case VerticalPositionType.AbsoluteOffset:
                shapeLayout.SetTop(top + shape.VerticalPosition.Offset);
                return;

            case VerticalPositionType.PercentageOffset:
                shapeLayout.SetTop(top + (bottom - top) * (shape.VerticalPosition.Offset / 100));
                return;

            default:
                throw new Exception(string.Format(StringTable.Get(-527950413),
                    typeof(VerticalPositionType), shape.VerticalPosition.Type));
        }
    }

    /// <summary>
    /// Returns the earliest line of this paragraph whose rectangle overlaps the shape; CommitLine
    /// restarts from it.
    /// </summary>
    private LineBox FindOverlappedLine(PositionedItem shapeLayout)
    {
        Rect shapeRect = shapeLayout.GetRect();
        for (int i = 0; i < _lines.Count; i++)
        {
            if (_lines[i].GetRect().Overlaps(shapeRect))
                return _lines[i];
        }

        return null;
    }

    /// <summary>
    /// Collects floating shapes on the page whose wrap rectangles overlap the probe rectangle. Each
    /// becomes an obstacle rectangle and an excluded horizontal interval; behind-text and in-front
    /// shapes are ignored. Both lists stay null when nothing overlaps.
    /// </summary>
    private void GetExclusions(double x, double y, double width, double height, out List<Interval> exclusions, out List<Rect> obstacles)
    {
        exclusions = null;
        obstacles = null;

        List<PositionedItem> floatingItems = GetContext().GetDocumentLayout().GetFloatingItems(GetArea().GetPage());
        if (floatingItems == null)
            return;

        Rect lineRect = new Rect(x, y, x + width, y + height);
        for (int i = 0; i < floatingItems.Count; i++)
        {
            ShapeBase shape = (ShapeBase)floatingItems[i].GetElement();
            if (shape.TextWrappingStyle == TextWrappingStyle.BehindText || shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
                continue;

            Rect shapeRect = GetArea().ToPageRect(floatingItems[i].GetWrapRect());
            if (!shapeRect.Overlaps(lineRect))
                continue;

            if (exclusions == null)
            {
                exclusions = new List<Interval>();
                obstacles = new List<Rect>();
            }

            obstacles.Add(shapeRect);

            Interval exclusion;
            // Top-and-bottom wrapping blocks the whole line width.
            if (shape.TextWrappingStyle == TextWrappingStyle.TopAndBottom)
            {
                exclusion = new Interval(double.MinValue, double.MaxValue);
            }
            else
            {
                double left = shapeRect.GetLeft();
                double right = shapeRect.GetRight();
                switch (shape.TextWrappingSides)
                {
                    case TextWrappingSides.Left:
                        right = double.MaxValue;
                        break;
                    case TextWrappingSides.Right:
                        left = double.MinValue;
                        break;
                    case TextWrappingSides.Largest:
                        if (left - x < x + width - right)
                            left = double.MinValue;
                        else
                            right = double.MaxValue;
                        break;
                }

                exclusion = new Interval(left, right);
            }

            // Intervals are kept sorted by start, which SkipExclusions relies on.
            int insertIndex = 0;
            for (; insertIndex < exclusions.Count; insertIndex++)
            {
                if (exclusion.GetStart() < exclusions[insertIndex].GetStart())
                    break;
            }

            exclusions.Insert(insertIndex, exclusion);
        }
    }

    /// <summary>
    /// Picks black or white to contrast with a brush's colour, weighting green double. Example:
    /// (50, 50, 50) sums to 200, below 255, so white; pure blue sums to exactly 255, so black. A
    /// non-solid brush or an empty colour gives black.
    /// </summary>
    internal static Brush GetContrastBrush(Brush brush)
    {
        Color color;
        if (brush is SolidColorBrush)
            color = ((SolidColorBrush)brush).Color;
        else
            color = Color.Empty;

        if (color.IsEmpty)
            return Brushes.Black;

        int brightness = color.R + color.B + 2 * color.G;
        if (brightness < 255)
            return Brushes.White;

        return Brushes.Black;
    }

    /// <summary>
    /// An open tab group: alignment, leader, stop position, the x where the group starts after the
    /// tab, the x before the tab, and the index of the tab item in _items.
    /// </summary>
    private sealed class TabState
    {
        public TabStopAlignment Alignment;
        public TabStopLeader Leader;
        public double Position;
        public double StartX;
        public double OriginalX;
        public int StartIndex;

        public TabState(TabStopAlignment alignment, TabStopLeader leader, double position, double startX, double originalX, int startIndex)
        {
            Alignment = alignment;
            Leader = leader;
            Position = position;
            StartX = startX;
            OriginalX = originalX;
            StartIndex = startIndex;
        }
    }
}
