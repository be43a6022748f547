using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Fonts;

/// <summary>
/// Lays out a paragraph: its inline content is broken into lines that fit between the indents,
/// breaking after spaces and tabs (a word wider than the line is broken between characters), and
/// the lines are stacked on the canvas; a line that does not fit below the content already there
/// moves the rest of the paragraph to the next canvas. Each canvas gets one paragraph box.
/// </summary>
internal sealed class ParagraphLayout : LayoutEngineBase
{
    /// <summary>
    /// Word's default tab stop interval, half an inch.
    /// </summary>
    private const double DefaultTabStop = 36;

    public ParagraphLayout(LayoutEngineBase parent, Canvas canvas, Element element, CanvasContext context)
        : base(parent, canvas, element, context)
    {
    }

    public override Canvas ResolveCanvas() => GetCanvas();

    protected override LayoutResult LayoutContent()
    {
        Paragraph paragraph = (Paragraph)GetElement();
        ParagraphFormat format = GetContext().GetFormatProvider().GetParagraphFormat(paragraph);
        bool canBreak = GetContext().GetStoryType() == StoryType2.Body && !(GetCanvas() is CellCanvas);
        if (format.PageBreakBefore && canBreak && GetCanvas().RunningY > 0)
            SetCanvas(GetOwnerProvider().GetNextCanvas(GetCanvas(), BreakScope.Page));

        double left = format.LeftIndentation.Points;
        double right = format.RightIndentation.Points;
        double firstLine = format.FirstLineIndentationOffset.Points;
        TabStop[] tabStops = format.TabStops?.ToArray() ?? new TabStop[0];
        double[] barTabs = tabStops.Where(t => t.Alignment == TabStopAlignment.Bar).Select(t => t.Position.Points).ToArray();
        List<Piece> pieces = CollectPieces(paragraph);

        var boxes = new List<LayoutBox>();
        var lines = new List<LayoutBox>();
        Canvas firstCanvas = GetCanvas();
        bool occupied = GetCanvas().RunningY > 0;
        bool moved = false;
        GetCanvas().RunningY += format.SpaceBefore.Points;
        double top = GetCanvas().RunningY;
        int index = 0;
        bool firstLineOfParagraph = true;
        do
        {
            double start = left + (firstLineOfParagraph ? firstLine : 0);
            Line line = BreakLine(pieces, ref index, start, GetCanvas().Width - right, firstLineOfParagraph ? left : start, tabStops);
            line.IsLast = index >= pieces.Count;
            double height = GetLineHeight(line, format.LineSpacing);
            // A line that does not fit moves on, unless the canvas holds nothing else: it then
            // stays, as it would not fit on a fresh canvas either.
            if (GetCanvas().RunningY + height > GetCanvas().MaxHeight && !moved && (occupied || lines.Count > 0 || GetCanvas().MaxHeight <= 0))
            {
                if (lines.Count > 0)
                    boxes.Add(CreateBox(paragraph, top, format, lines, barTabs, left, right));
                lines = new List<LayoutBox>();
                SetCanvas(GetOwnerProvider().GetNextCanvas(GetCanvas()));
                top = GetCanvas().RunningY;
                occupied = top > 0;
            }
            moved = false;
            lines.Add(PlaceLine(paragraph, line, start, GetCanvas().Width - right, height, format));
            GetCanvas().RunningY += height;
            firstLineOfParagraph = false;
            if (line.Break is BreakKindMapper breakBox && canBreak)
            {
                boxes.Add(CreateBox(paragraph, top, format, lines, barTabs, left, right));
                lines = new List<LayoutBox>();
                SetCanvas(GetOwnerProvider().GetNextCanvas(GetCanvas(), breakBox.MapToBreakScope()));
                top = GetCanvas().RunningY;
                occupied = false;
                moved = true;
            }
        }
        while (index < pieces.Count);
        if (lines.Count > 0)
            boxes.Add(CreateBox(paragraph, top, format, lines, barTabs, left, right));
        GetCanvas().RunningY += format.SpaceAfter.Points;
        GetContext().GetCanvasTracker().RecordCanvases(paragraph, firstCanvas, GetCanvas());
        return LayoutResult.Full(boxes);
    }

    /// <summary>
    /// The paragraph's part on the current canvas, from top to the running y, with a border box
    /// between the indents when the paragraph has visible borders.
    /// </summary>
    private ParagraphBox CreateBox(Paragraph paragraph, double top, ParagraphFormat format, List<LayoutBox> lines, double[] barTabs, double left, double right)
    {
        Canvas canvas = GetCanvas();
        double height = canvas.RunningY - top;
        ParagraphBorders borders = format.Borders;
        Border? Side(Border border) => border.IsVisible() ? border : (Border?)null;
        BorderedElement borderBox = null;
        if (borders != null && (borders.Left.IsVisible() || borders.Top.IsVisible() || borders.Right.IsVisible() || borders.Bottom.IsVisible()))
            borderBox = new BorderedElement(paragraph, canvas, left, top, canvas.Width - left - right, height, Side(borders.Left), Side(borders.Top), Side(borders.Right), Side(borders.Bottom));
        return new ParagraphBox(paragraph, canvas, top, height, format, lines, barTabs, borderBox);
    }

    /// <summary>
    /// The inline content as pieces: words with their trailing spaces split off, tabs, breaks,
    /// markers and inline pictures. The list label comes first.
    /// </summary>
    private List<Piece> CollectPieces(Paragraph paragraph)
    {
        var pieces = new List<Piece>();
        CharacterFormat markFormat = paragraph.ParagraphMarkCharacterFormat;
        if (GetContext().GetLayouter().GetListLabels().TryGetValue(paragraph, out string label))
        {
            Font font = CreateFont(markFormat);
            pieces.Add(new Piece { Box = new TextFragment(paragraph, GetCanvas(), font.MeasureStringWidth(label), label, markFormat, font, markFormat.Foreground, markFormat.Foreground) });
            pieces.Add(new Piece { Box = new TabBox(paragraph, GetCanvas(), markFormat, font, font, markFormat.Foreground), IsTab = true });
        }
        for (Element element = paragraph.Elements.FirstOrDefault(); element != null && paragraph.IsAncestorOf(element); element = element.GetNextInDocumentOrder())
        {
            Run run = element.GetAncestor<Run>();
            CharacterFormat format = run != null ? GetContext().GetFormatProvider().GetCharacterFormat(run) : markFormat;
            if (format.Hidden)
                continue;
            if (element is Text text)
                AddText(pieces, run, format, format.AllCaps ? text.Value.ToUpperInvariant() : text.Value);
            else if (element is SpecialCharacter special)
            {
                Font font = CreateFont(format);
                switch (special.Type)
                {
                    case SpecialCharacterType.Tab:
                        pieces.Add(new Piece { Box = new TabBox(special, GetCanvas(), format, font, font, format.Foreground), IsTab = true });
                        break;
                    case SpecialCharacterType.LineBreak:
                        pieces.Add(new Piece { Box = new SpacerNode(special), Font = font, IsBreak = true });
                        break;
                    default:
                        pieces.Add(new Piece { Box = new BreakKindMapper(special, special.Type), Font = font, IsBreak = true });
                        break;
                }
            }
            else if (element is Picture picture && picture.TextWrappingStyle == TextWrappingStyle.InLineWithText)
                pieces.Add(new Piece { Box = new PositionedPicture(picture, GetCanvas(), 0, 0, picture.Width.Points, picture.Height.Points) });
            else if (element is FieldStart fieldStart)
                pieces.Add(new Piece { Box = new FieldStartMarker(fieldStart) });
            else if (element is FieldEnd fieldEnd)
                pieces.Add(new Piece { Box = new FieldEndMarker(fieldEnd) });
            else if (element is BookmarkStart bookmarkStart)
                pieces.Add(new Piece { Box = new BookmarkMarker(bookmarkStart) });
            else if (element is BookmarkEnd bookmarkEnd)
                pieces.Add(new Piece { Box = new MarkerNode(bookmarkEnd) });
        }
        if (pieces.Count == 0 || pieces[pieces.Count - 1].IsBreak)
            pieces.Add(new Piece { Font = CreateFont(markFormat) });
        return pieces;
    }

    private void AddText(List<Piece> pieces, Run run, CharacterFormat format, string text)
    {
        Font font = CreateFont(format);
        int start = 0;
        while (start < text.Length)
        {
            bool isSpace = text[start] == ' ';
            int end = start;
            while (end < text.Length && (text[end] == ' ') == isSpace)
                end++;
            string part = text.Substring(start, end - start);
            pieces.Add(new Piece { Run = run, Format = format, Font = font, Text = part, Width = font.MeasureStringWidth(part), IsSpace = isSpace });
            start = end;
        }
    }

    internal static Font CreateFont(CharacterFormat format)
    {
        FontStyle style = (format.Bold ? FontStyle.Bold : FontStyle.Regular) | (format.Italic ? FontStyle.Italic : FontStyle.Regular)
            | (format.UnderlineType != UnderlineType.None ? FontStyle.Underline : FontStyle.Regular) | (format.Strikethrough ? FontStyle.Strikeout : FontStyle.Regular);
        return new Font(new FontFamily(format.Font?.FontNameAscii ?? string.Empty), format.FontSize, style, format.Spacing.Points, format.Scaling / 100,
            format.Kerning > 0 && format.FontSize >= format.Kerning);
    }

    /// <summary>
    /// Takes the pieces from index on that fit between start and end; the line may break only
    /// after a space or a tab, or between the characters of a word wider than the whole line.
    /// </summary>
    private Line BreakLine(List<Piece> pieces, ref int index, double start, double end, double hangingStop, TabStop[] tabStops)
    {
        var line = new Line();
        double x = start;
        int breakAt = -1;
        while (index < pieces.Count)
        {
            Piece piece = pieces[index];
            if (piece.IsBreak)
            {
                line.Break = piece.Box;
                line.Pieces.Add(new Placed(piece, x, 0));
                index++;
                return line;
            }
            double width = piece.Width;
            if (piece.IsTab)
                width = GetTabWidth(pieces, index, x, hangingStop, tabStops, (TabBox)piece.Box);
            else if (piece.Box != null && !(piece.Box is ElementBase))
                width = piece.Box.GetWidth();
            if (!piece.IsSpace && x + width > end && line.Pieces.Any(p => p.Piece.Text != null || p.Piece.Box is CharacterBox || p.Piece.Box is PositionedPicture))
            {
                if (breakAt >= 0)
                {
                    index -= line.Pieces.Count - breakAt;
                    line.Pieces.RemoveRange(breakAt, line.Pieces.Count - breakAt);
                }
                return line;
            }
            if (!piece.IsSpace && piece.Text != null && x + width > end && piece.Text.Length > 1)
            {
                int fit = 1;
                while (fit < piece.Text.Length - 1 && x + piece.Font.MeasureStringWidth(piece.Text.Substring(0, fit + 1)) <= end)
                    fit++;
                Piece rest = piece.Split(fit);
                pieces.Insert(index + 1, rest);
                width = piece.Width;
            }
            line.Pieces.Add(new Placed(piece, x, width));
            x += width;
            index++;
            if (piece.IsSpace || piece.IsTab)
                breakAt = line.Pieces.Count;
        }
        return line;
    }

    /// <summary>
    /// A tab reaches the next tab stop after x: the paragraph's own stops, the left indent of a
    /// hanging first line, then the default stops. A right or centred stop leaves room for the
    /// text up to the next tab.
    /// </summary>
    private static double GetTabWidth(List<Piece> pieces, int index, double x, double hangingStop, TabStop[] tabStops, TabBox tab)
    {
        TabStop? stop = FindTabStop(x, tabStops);
        tab.SetLeader(stop?.Leader ?? TabStopLeader.None);
        double position = stop?.Position.Points ?? (hangingStop > x ? hangingStop : (Math.Floor(x / DefaultTabStop) + 1) * DefaultTabStop);
        if (stop.HasValue && (stop.Value.Alignment == TabStopAlignment.Right || stop.Value.Alignment == TabStopAlignment.Center))
        {
            double following = pieces.Skip(index + 1).TakeWhile(p => !p.IsTab && !p.IsBreak).Sum(p => p.Width);
            position -= stop.Value.Alignment == TabStopAlignment.Right ? following : following / 2;
        }
        return Math.Max(0, position - x);
    }

    private static TabStop? FindTabStop(double x, TabStop[] tabStops)
    {
        foreach (TabStop stop in tabStops.OrderBy(t => t.Position.Points))
        {
            if (!stop.ClearsTabStop && stop.Alignment != TabStopAlignment.Bar && stop.Position.Points > x + 0.01)
                return stop;
        }
        return null;
    }

    private static double GetLineHeight(Line line, LineSpacing spacing)
    {
        foreach (Placed placed in line.Pieces)
        {
            Piece piece = placed.Piece;
            if (piece.Box is PositionedPicture)
                line.Ascent = Math.Max(line.Ascent, piece.Box.GetHeight());
            else if (piece.Font != null || piece.Box is CharacterBox)
            {
                Font font = piece.Font ?? ((CharacterBox)piece.Box).GetFont();
                line.Ascent = Math.Max(line.Ascent, font.GetVerticalOffset());
                line.Descent = Math.Max(line.Descent, font.GetHeight() - font.GetVerticalOffset());
            }
        }
        double natural = line.Ascent + line.Descent;
        switch (spacing.Rule)
        {
            case LineSpacingRule.Exactly:
                return spacing.Value;
            case LineSpacingRule.AtLeast:
                return Math.Max(natural, spacing.Value);
            default:
                return natural * spacing.Value;
        }
    }

    /// <summary>
    /// Builds the line box: the pieces placed on the baseline, moved by the alignment; a justified
    /// line that does not end the paragraph spreads the free space over its spaces.
    /// </summary>
    private LayoutBox PlaceLine(Paragraph paragraph, Line line, double start, double end, double height, ParagraphFormat format)
    {
        Canvas canvas = GetCanvas();
        double y = canvas.RunningY;
        double baseline = y + line.Ascent;
        List<Placed> content = line.Pieces;
        int last = content.FindLastIndex(p => !p.Piece.IsSpace && !(p.Piece.Box is ElementBase));
        double used = last >= 0 ? content[last].X + content[last].Width - start : 0;
        double shift = 0, extra = 0;
        int spaces = content.Take(last + 1).Count(p => p.Piece.IsSpace);
        switch (format.Alignment)
        {
            case HorizontalAlignment.Center:
                shift = (end - start - used) / 2;
                break;
            case HorizontalAlignment.Right:
                shift = end - start - used;
                break;
            case HorizontalAlignment.Justify:
                if (line.Break == null && spaces > 0 && !line.IsLast)
                    extra = (end - start - used) / spaces;
                break;
        }
        var children = new List<LayoutBox>();
        var backgrounds = new List<BrushedShape>();
        double offset = shift;
        for (int i = 0; i < content.Count; i++)
        {
            Piece piece = content[i].Piece;
            double x = content[i].X + offset;
            double width = content[i].Width;
            if (piece.IsSpace && extra > 0 && i < last)
            {
                width += extra;
                offset += extra;
            }
            LayoutBox box = piece.Box;
            if (piece.Text == null && box == null)
                continue;
            if (piece.Text != null)
            {
                box = new TextRunBox(paragraph, canvas, width, piece.Text, piece.Format, piece.Font, piece.Font, piece.Format.Foreground, 0, width);
                Brush background = piece.Format.Highlight ?? piece.Format.Background;
                if (background != null)
                    backgrounds.Add(new BrushedShape(piece.Run, canvas, x, y, width, height, background));
            }
            box.SetCanvas(canvas);
            box.SetX(x);
            if (box is CharacterBox character)
            {
                box.SetWidth(width);
                box.SetY(baseline - character.GetAscent() + character.GetBaselineShift() + character.GetVerticalOffset());
            }
            else if (box is PositionedPicture picture)
            {
                picture.SetCanvasLeft(canvas.AbsoluteX + x);
                picture.SetCanvasTop(canvas.GetAbsoluteY(baseline - box.GetHeight()));
            }
            else
            {
                box.SetY(y);
                box.SetHeight(height);
            }
            children.Add(box);
        }
        return new BlockContainer(paragraph, canvas, start, y, 0, end - start, height, end - start, height, children, backgrounds, line.Break is BreakKindMapper breakBox ? breakBox.GetBreakCode() : line.Break != null ? BreakCode.Line : BreakCode.None);
    }

    private sealed class Piece
    {
        public Run Run;
        public CharacterFormat Format;
        public Font Font;
        public string Text;
        public double Width;
        public bool IsSpace;
        public bool IsTab;
        public bool IsBreak;
        public LayoutBox Box;

        /// <summary>
        /// Keeps the first count characters here and returns the rest as a new piece.
        /// </summary>
        public Piece Split(int count)
        {
            var rest = new Piece { Run = Run, Format = Format, Font = Font, Text = Text.Substring(count) };
            rest.Width = Font.MeasureStringWidth(rest.Text);
            Text = Text.Substring(0, count);
            Width = Font.MeasureStringWidth(Text);
            return rest;
        }
    }

    private struct Placed
    {
        public Piece Piece;
        public double X;
        public double Width;

        public Placed(Piece piece, double x, double width)
        {
            Piece = piece;
            X = x;
            Width = width;
        }
    }

    private sealed class Line
    {
        public readonly List<Placed> Pieces = new List<Placed>();
        public LayoutBox Break;
        public bool IsLast;
        public double Ascent;
        public double Descent;
    }
}
