/*
 * Walks the laid-out pages of a Document and replays their layout boxes as drawing calls on the
 * builder _p, producing PDF output page by page. Render runs DocumentLayouter first, then for each
 * selected page calls BeginPage, draws the header and footer boxes, then the body boxes, then
 * EndPage. PrintDocumentToPage dispatches each box by its type, and container handlers call back
 * into it, so nested paragraphs, blocks, cells, columns and text boxes are drawn depth first.
 * Hyperlink areas are tracked across this walk through the hyperlink stack, the _blocks stack and
 * the start coordinate _fha. Rotation and clip state is set on the builder before children are
 * drawn and cleared after them, and decoded pictures are cached in _images.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing.Imaging;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using PdfSharp.Pdf;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Saving.FixedDocument;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Tables;
using Cyledex.Toolkit.Fonts;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Processing;

using Color = Cyledex.Toolkit.Documents.Color;
using DocHyperlinkInfo = Cyledex.Toolkit.Documents.Fields.HyperlinkInfo;
using DocCheckBox = Cyledex.Toolkit.Documents.Fields.CheckBox;
using DocImageData = Cyledex.Toolkit.Documents.Shapes.ImageData;
using DocImageInfo = Cyledex.Toolkit.Documents.Saving.FixedDocument.ImageInfo;

internal sealed partial class PdfPageRenderer
{
	private Document _document;
	private ExportContext _context;
	private IBuilder _p;
	private ExportOptions _options;
	private LayoutingResult _rootLayoutBoxListMappings;
	private HyperlinkStackHolder _hyperlinks;
	private FlatFormatProvider _ffp;
	private Dictionary<Paragraph, string> _lists;
	private PrintPageSelection _pageSelection;
	/// <summary>
	/// Paragraph boxes currently being drawn, pushed and popped around their children by
	/// DoPrintParagraph.
	/// </summary>
	private Stack<ParagraphBox> _paragraphs = new Stack<ParagraphBox>();
	/// <summary>
	/// Enclosing block containers; hyperlink field markers peek the top one to size the link
	/// rectangle, so markers must sit inside a block pushed by DoPrintBlockContainer, since
	/// Stack.Peek throws on an empty stack.
	/// </summary>
	private Stack<BlockContainer> _blocks = new Stack<BlockContainer>();
	/// <summary>
	/// Absolute X where the current hyperlink segment starts; set by DoHyperlinkFrom and read by
	/// DoHyperlink to get the segment width.
	/// </summary>
	double _fha;
	/// <summary>
	/// Image cache keyed by the hash code of the image data as a string, created on first use by
	/// GetImageInfo.
	/// </summary>
	private Dictionary<string, DocImageInfo> _images;

	public PdfPageRenderer(Document doc, ExportContext context, IBuilder p, ExportOptions options, 
		LayoutingResult rootLayoutBoxListMappings, FlatFormatProvider ffp, Dictionary<Paragraph,string> lists, PrintPageSelection pageSelection)
	{
		_document = doc;
		_context = context;
		_p = p;
		_options = options;
		_rootLayoutBoxListMappings = rootLayoutBoxListMappings;
		_ffp = ffp;
		_lists = lists;
		_pageSelection = pageSelection;
	}

	/// <summary>
	/// Runs layout, then emits pages to the builder in canvas order between BeginDocument and
	/// EndDocument.
	/// </summary>
	public void Render()
	{
		_context.CheckHFTable();
		var layoutBoxListMappings = new DocumentLayouter(_document, _context, LayoutMode.Pdf, _rootLayoutBoxListMappings, _ffp, _lists).DoLayoutAndGet();

		_context.CheckHFTable();
		_p.BeginDocument();

		// Filter is null when no page selection was given, in which case every page is drawn.
		bool[] filter = _pageSelection?.GetSelectedPages(_document, layoutBoxListMappings.PageCanvases.Count);
		// A selection that marks no page at all is rejected before any page is emitted.
		if (filter != null && !filter.Any(_ => _))
			throw new Exception(ResourceStrings2.DecodeString(1197442524));

		_hyperlinks = new HyperlinkStackHolder();
		// Counts every canvas, drawn or skipped, so it stays the index into filter.
		int pageNumber = 0;
		foreach (var pageCanvas in layoutBoxListMappings.PageCanvases)
		{
			if (filter == null || filter[pageNumber])
			{
				List<LayoutBox> layoutBoxes;
				// A page with no entry in the mapping still gets its header and footer but no body
				// boxes.
				if (!layoutBoxListMappings.PageCanvasToRootLayoutBoxListMappings.TryGetValue(pageCanvas, out layoutBoxes))
					layoutBoxes = null;

				_p.BeginPage(pageCanvas);
				// Header and footer are drawn before the body, so body content lands on top of
				// them.
				PrintPage(pageCanvas);

				if (layoutBoxes != null)
					PrintDocumentToPage(layoutBoxes);

				_p.EndPage();
			}
			pageNumber++;
		}
		_p.EndDocument();
	}


	internal PdfDocument CreateDocument()
	{
		// Creates an empty PdfSharp document and sets its Creator metadata from a resource string.
		var doc = new PdfDocument();
		doc.Info.Creator = ResourceStrings2.DecodeString(1197358190);
		return doc;
	}

	internal PdfPage AddPdfPage(PdfDocument pdf, Canvas pageCanvas)
	{
		// The page takes the canvas width and its MaxHeight as height, both passed to PdfSharp
		// unchanged.
		PdfPage page = pdf.Pages.Add();
		page.Width = pageCanvas.Width;
		page.Height = pageCanvas.MaxHeight;
		return page;
	}

	/// <summary>
	/// Draws a translucent blue rectangle over each child canvas of each child canvas of the page,
	/// showing where these nested regions lie.
	/// </summary>
	private void PrintChildCanvases(PageCanvas pageCanvas)
	{
		// SelectMany flattens the second level of canvases; the first-level canvases themselves
		// are not drawn.
		List<ChildCanvas> childCanvases = pageCanvas.ChildCanvases.SelectMany(_ => _.ChildCanvases).Cast<ChildCanvas>().ToList();

		for (int idx = 0; idx < childCanvases.Count; ++idx)
		{
			ChildCanvas childCanvas = childCanvases[idx];
			_p.DrawRectangle((Brush)Color.FromArgb(30, 100, 50, 255), childCanvas.AbsoluteX, childCanvas.AbsoluteY, childCanvas.Width, childCanvas.MaxHeight);
		}
	}

	/// <summary>
	/// Draws a millimetre grid with a ruler along the top and left edges: lines every 10 mm are
	/// thickest and labelled in centimetres, lines every 5 mm are thinner, and other millimetre
	/// lines appear only when showMarkers is true.
	/// </summary>
	private void PrintPageDetails(PageSetup setup, bool showMarkers)
	{
		int i;
		string s;

		Length l = setup.PageSize.Width;
		double w = l.Points;
		l = setup.PageSize.Height;
		double h = l.Points;
		Font f = new Font(ResourceStrings2.DecodeString(1197374006), 5);
		SolidColorBrush b = new SolidColorBrush(Color.FromArgb(150, Colors.DarkBlue));
		SolidColorBrush b1 = new SolidColorBrush(Color.FromArgb(35, Colors.DarkBlue));
		SolidColorBrush b2 = new SolidColorBrush(Color.FromArgb(23, Colors.DarkBlue));
		SolidColorBrush b3 = new SolidColorBrush(Color.FromArgb(12, Colors.DarkBlue));
		
		double lw = 0.3, lw2 = 0.15, lw3 = 0.1;
		double ofs;

		//W
		for (i = 0; i <= (int)setup.PageSize.Width.Millimeters; i++)
		{
			s = null;
			
			Brush brush;

			double thickness;
			double gap = 0;
			if (i % 10 == 0)
			{
				brush = b1;
				thickness = lw;
				// Label is the centimetre count, e.g. i = 30 gives "3".
				s = (i / 10).ToString();
				// Ten-millimetre lines start 7 points down, leaving room for the label above them.
				gap = 7;
			}
			else if (i % 5 == 0)
			{
				brush = b2;
				thickness = lw2;
			}
			else
			{
				// Plain millimetre lines are skipped entirely unless markers are requested.
				if (!showMarkers) continue;
				brush = b3;
				thickness = lw3;
			}
			// Converts millimetres to points (72 per inch, 25.4 mm per inch): i = 10 gives about
			// 28.35 points.
			ofs = i * 72/25.4;

			// The line is centred on the offset by shifting it half its thickness to the left.
			_p.DrawRectangle(brush, ofs - thickness / 2, gap, thickness, h);

			// The zero mark gets a line but no label.
			if (s != null && i > 0)
			{
				double sWidth = f.MeasureStringWidth(s);
				// Label is centred horizontally on the line and placed one font height from the
				// top.
				_p.DrawString(s, f, b, b, ofs - sWidth/2, f.GetHeight(), false);
			}
		}

		//H
		for (i = 0; i <= (int)setup.PageSize.Height.Millimeters; i++)
		{
			s = null;

			Brush brush;
			
			double thickness;
			double gap = 0;
			if (i % 10 == 0)
			{
				brush = b1;
				thickness = lw;
				s = (i / 10).ToString();
				// Horizontal ten-millimetre lines start 9 points in from the left, leaving room
				// for the label drawn at x = 2.
				gap = 9;
			}
			else if (i % 5 == 0)
			{
				brush = b2;
				thickness = lw2;
			}
			else
			{
				if (!showMarkers) continue;
				brush = b3;
				thickness = lw3;
			}
			ofs = i * 72 / 25.4;

			_p.DrawRectangle(brush, gap, ofs - thickness / 2, w, thickness);

			if (s != null && i > 0)
			{
				// Label sits 1.5 points below its line.
				_p.DrawString(s, f, b, b, 2, ofs + 1.5, false);
			}
		}
	}




	/// <summary>
	/// Dispatches each box to its handler by runtime type, the first matching check winning;
	/// several handlers recurse back here for their children.
	/// </summary>
	private void PrintDocumentToPage(IList<LayoutBox> rootLayoutBoxList)
	{
		if (rootLayoutBoxList == null)
			return;
		for (int i = 0; i < rootLayoutBoxList.Count; ++i)
		{
			LayoutBox lb = rootLayoutBoxList[i];
			if (lb is ParagraphBox)
				DoPrintParagraph((ParagraphBox)lb);
			else
				if (lb is BlockContainer)
				DoPrintBlockContainer((BlockContainer)lb);
			else
				if (lb is TextRunBox)
				DoPrintTextLayoutPartBox((TextRunBox)lb);
			else
				if (lb is OffsetCharacterBox)
				DoPrintPageNumberBox((OffsetCharacterBox)lb);
			else
				if (lb is TextFragment)
				DoPrintSingleTextPart((TextFragment)lb);
			else
				if (lb is TabBox)
				DoPrintTab((TabBox)lb);
			else
				if (lb is ElementWrapper)
			{
				// A wrapper only adds a clickable area, and only while a hyperlink is open;
				// otherwise it draws nothing.
				if (_hyperlinks.GetHyperlinkStack().Count > 0)
					DoPrintAbsolutePosLayoutBox((ElementWrapper)lb);
			}
			else
				if (lb is PositionedPicture)
				DoPrintPictureLayoutPartBox((PositionedPicture)lb);
			else
				if (lb is TextBoxElement)
				DoPrintShapeLayoutPart((TextBoxElement)lb);
			else
				if (lb is FloatingFrame)
				DoPrintFloatingFrame((FloatingFrame)lb);
			else
				if (lb is PlacedCanvasItem)
				DoPrintCanvasItem((PlacedCanvasItem)lb);
			else
				if (lb is FieldStartMarker)
			{
				// Only fields that carry a hyperlink affect drawing; other field starts are passed
				// over.
				FieldStart fStart = (FieldStart)lb.GetElement();
				if (fStart.Field.GetHyperlink() != null)
				{
					// An outer link still open is closed at this marker's X, so the inner link
					// gets its own rectangle instead of overlapping.
					if (_hyperlinks.GetHyperlinkStack().Count > 0) //close the one above if it was open
					{
						DoHyperlink(_blocks.Peek(), (ElementBase)lb);
					}
					_hyperlinks.GetHyperlinkStack().Push(fStart.Field.GetHyperlink());
					// Starts the new link's segment at the marker's X.
					DoHyperlinkFrom(_blocks.Peek(), lb);
				}
			}
			else if (lb is FieldEndMarker)
			{
				if (((FieldEnd)lb.GetElement()).GetOwnerField().GetHyperlink() != null)
				{
					if (_hyperlinks.GetHyperlinkStack().Count > 0)
					{
						// Closes the current link's segment at the end marker's X before popping
						// it.
						DoHyperlink(_blocks.Peek(), (ElementBase)lb);
					}
					_hyperlinks.GetHyperlinkStack().Pop();
					if (_hyperlinks.GetHyperlinkStack().Count > 0)
					{
						// If an outer link is still open, its segment restarts here, after the
						// inner link.
						DoHyperlinkFrom(_blocks.Peek(), lb);
					}
				}
			}
			else
				if (lb is BookmarkMarker)
				DoPrintBookmark((BookmarkMarker)lb);
			else
				if (lb is FormFieldBox)
				DoPrintCheckBoxBox((FormFieldBox)lb);
			else
				if (lb is CanvasLayout)
				DoPrintColumnsLayoutBox((CanvasLayout)lb);
			else
				if (lb is TableCellLayout)
				DoPrintTableCell((TableCellLayout)lb);
			else
				if (!(lb is SpacerNode || lb is MarkerNode || lb is ElementBase))
			{
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197442396), lb.GetType().Name));
			}
		}
	}

	/// <summary>
	/// With a box, the segment starts at that box's X; with null, at the first child of the block,
	/// which must then have at least one child.
	/// </summary>
	private void DoHyperlinkFrom(BlockContainer block, LayoutBox end)
	{
		if (end != null)
		{
			_fha = end.GetAbsoluteX();
			return;
		}
		_fha = block.GetChildren()[0].GetAbsoluteX();
	}

	/// <summary>
	/// With an end element, width runs from _fha to its X; with null, to the right edge of the
	/// block's last child (its X plus width). Height always spans the whole block line.
	/// </summary>
	private void DoHyperlink(BlockContainer block, ElementBase end)
	{
		double width;
		if (end != null)
			width = end.GetAbsoluteX() - _fha;
		else
			width = block.GetChildren()[block.GetChildren().Count - 1].GetAbsoluteX() + block.GetChildren()[block.GetChildren().Count - 1].GetWidth() - _fha;
		double y = block.GetAbsoluteY();
		PrintPdfHyperlink(_fha, y, width, block.GetHeight());
	}

	/// <summary>
	/// Adds a hyperlink rectangle over a positioned shape, widened by the outline width so the
	/// stroke is clickable too; e.g. a 2-point outline grows the area by 1 point on each side.
	/// </summary>
	private void DoPrintAbsolutePosLayoutBox(ElementWrapper lb)
	{
		ShapeBase gs = (ShapeBase)lb.GetOwner().GetElement();
		BoxGeometry sg = lb.GetOwner().GetPosition();
		double x, y, w, h;
		x = sg.Left();
		y = sg.Top();
		w = sg.Width();
		h = sg.Height();
		double rot;
		// Rotation is in degrees on the shape and applied in radians around the shape's centre.
		if (gs.TryGetValue3<double>(ShapeBase.RotationProperty, out rot) && (rot != 0))
			_p.SetRotateTransform(rot * Math.PI / 180, x + w / 2, y + h / 2);
		double pattabx = gs.IsValueSet(ShapeBase.OutlineProperty) && gs.Outline != null && gs.Outline.HasVisibleOutline() ? gs.Outline.Width.Points : 0;
		PrintPdfHyperlink(x - pattabx / 2, y - pattabx / 2, w + pattabx, h + pattabx);
		// Rotation must be cleared after the link is added, or it would apply to everything drawn
		// later.
		if (rot != 0)
			_p.ClearRotateTransform();
	}

	private void PrintPdfHyperlink(double x, double y, double w, double h)
	{
		// Uses the innermost open hyperlink; the stack must not be empty here.
		DocHyperlinkInfo h1 = _hyperlinks.GetHyperlinkStack().Peek();
		_p.AddHyperlink(h1, x, y, w, h);
	}

	/// <summary>
	/// Draws a block's annotation rectangles, then its children; when a link is open, the link is
	/// split per block so each line gets its own rectangle from first child to last child.
	/// </summary>
	private void DoPrintBlockContainer(BlockContainer block)
	{
		if (_hyperlinks.GetHyperlinkStack().Count > 0)
			DoHyperlinkFrom(block, null);
		foreach (BrushedShape t in block.GetAnnotations()) _p.DrawRectangle(t.GetBrush(), t.GetAbsoluteX(), t.GetAbsoluteY(), t.GetWidth(), t.GetHeight());
		// Pushed so field markers among the children can find their enclosing block.
		_blocks.Push(block);
		PrintDocumentToPage(block.GetChildren());
		_blocks.Pop();
		if (_hyperlinks.GetHyperlinkStack().Count > 0)
			DoHyperlink(block, null);
	}

	private void DoPrintBookmark(BookmarkMarker lb)
	{
		// Bookmarks are emitted only when the export options ask for them.
		if (!_options.IncludeBookmarks())
			return;
		BookmarkStart bk = lb.GetElement() as BookmarkStart;
		// Non-start bookmarks and names with a resource-defined prefix are left out of the PDF
		// outline.
		if (bk == null || bk.Name.StartsWith(ResourceStrings2.DecodeString(1197406403)))
			return;
		_p.AddBookmark(bk.Name, OutlineLevel.BodyText);
	}


	/// <summary>
	/// Draws a paragraph in layers: outline bookmark, background, children, bar tabs, then borders,
	/// and finally reports the paragraph as laid out to the context.
	/// </summary>
	private void DoPrintParagraph(ParagraphBox lb)
	{
		Paragraph par = (Paragraph)lb.GetElement();
		if (_options.IncludeOutline())
		{
			OutlineLevel l = _ffp.GetParagraphFormat(par).OutlineLevel;
			// Paragraphs at outline level 0 get no bookmark; higher levels use the paragraph's
			// plain text as the title.
			if (l > 0) _p.AddBookmark(par.GetPlainText(), l);
		}
		// Background is drawn before the children so the text appears over it.
		if (lb.GetFormat().Background != null) DoPrintParagraphBackgroundAsNeeded(lb);
		_paragraphs.Push(lb);
		PrintDocumentToPage(lb.GetChildren().Cast<LayoutBox>().ToArray());
		_paragraphs.Pop();
		if (lb.GetBarTabPositions() != null) DoPrintBarTabs(lb);
		if (lb.GetBorderBox() != null) PrintTableLayoutBoxBorders(lb.GetBorderBox());
		_context.OnLaidOut(par);
	}

	/// <summary>
	/// When the paragraph has a border box, the background fills the border box rather than the
	/// paragraph's own box.
	/// </summary>
	private void DoPrintParagraphBackgroundAsNeeded(ParagraphBox lb)
	{
		double x, y, w, h;
		if (lb.GetBorderBox() != null)
		{
			x = lb.GetBorderBox().GetAbsoluteX();
			y = lb.GetBorderBox().GetAbsoluteY();
			w = lb.GetBorderBox().GetWidth();
			h = lb.GetBorderBox().GetHeight();
		}
		else
		{
			x = lb.GetAbsoluteX(); y = lb.GetAbsoluteY(); w = lb.GetWidth(); h = lb.GetHeight();
		}
		_p.DrawRectangle(lb.GetFormat().Background, x, y, w, h);
	}

	/// <summary>
	/// Draws each bar tab as a 0.15-point black vertical line spanning the paragraph height,
	/// centred on the tab position converted to absolute X.
	/// </summary>
	private void DoPrintBarTabs(ParagraphBox lb)
	{
		for (int i = 0; i < lb.GetBarTabPositions().Length; ++i)
		{
			double pos = lb.GetBarTabPositions()[i];
			_p.DrawRectangle((Brush)Colors.Black, lb.ToAbsoluteX(pos) - 0.075, lb.GetAbsoluteY(), 0.15, lb.GetHeight());
		}
	}

	/// <summary>
	/// Draws a checkbox as a white square with a 0.75-point border, and with an X of two
	/// 0.525-point diagonals when checked.
	/// </summary>
	private void DoPrintCheckBoxBox(FormFieldBox lb)
	{
		DocCheckBox c = lb.GetElement() as DocCheckBox;
		// Border uses the character colour, falling back to black when none is set.
		Brush chBorder = lb.GetCharacterFormat().Foreground;
		if (chBorder == null)
			chBorder = Brushes.Black;

		double y, h;
		h = lb.GetWidth();
		// The box is as tall as it is wide and centred vertically; e.g. width 10, height 14 gives
		// y = 2.
		y = (lb.GetHeight() - h) / 2;

		// Insets each side by 0.375 points; in the example above the square becomes 9.25 by 9.25,
		// starting 2.375 points below the box top.
		double chOffset = 0.375;
		double chX = lb.GetAbsoluteX() + chOffset;
		double chY = lb.GetAbsoluteY() + chOffset + y;
		double chWidth = lb.GetWidth() - chOffset * 2;
		double chHeight = lb.GetHeight() - chOffset * 2 - (2 * y);
		_p.DrawRectangle((Brush)Brushes.White, chBorder, 0.75, chX, chY, chWidth, chHeight);


		if (c.IsChecked)
		{
			_p.DrawLine(chBorder, 0.5250, chX, chY, chX + chWidth, chY + chHeight);
			_p.DrawLine(chBorder, 0.5250, chX + chWidth, chY, chX, chY + chHeight);
		}
	}
	/// <summary>
	/// Draws a table cell: background, then its content clipped to the cell and rotated for
	/// vertical text, then its borders.
	/// </summary>
	private void DoPrintTableCell(TableCellLayout c)
	{
		SolidColorBrush brush1 = c.GetCellFormat().Background as SolidColorBrush;
		// Only solid, non-transparent backgrounds are painted.
		if (brush1 != null && brush1.Color != Colors.Transparent)	
		{
			if (brush1 != null)
				_p.DrawRectangle((Brush)brush1.Color, c.GetAbsoluteX(), c.GetAbsoluteY(), c.GetWidth(), c.GetHeight());
		}

		// Clipping keeps the cell content from spilling into neighbouring cells.
		_p.SetClipRegion(c.GetAbsoluteX(), c.GetAbsoluteY(), c.GetWidth(), c.GetHeight(), false);

		if (c.GetLayoutCursor() != null)
		{
			TableCellTextDirection d = c.GetCellFormat().TextDirection;
			if (d != default(TableCellTextDirection))
			{
				double dx1 = c.GetAbsoluteX() + c.GetWidth() / 2;
				double dy1 = c.GetAbsoluteY() + c.GetHeight() / 2;
				// Bottom-to-top text is turned by 270 degrees around the cell centre, any other
				// non-default direction by 90 degrees.
				double angle = d == TableCellTextDirection.BottomToTop ? 1.5 * Math.PI : 0.5 * Math.PI;
				_p.SetRotateTransform(angle, dx1, dy1);
			}
			PrintDocumentToPage(c.GetItems());
			if (d != default(TableCellTextDirection))
				_p.ClearRotateTransform();
		}
		// The clip is cleared before borders are drawn, because borders sit outside the cell
		// bounds and would otherwise be cut off.
		_p.ClearClipRegion();

		if (c.GetBorders() != null)
			PrintTableLayoutBoxBorders(c.GetBorders());
	}
	/// <summary>
	/// Draws column content with the current clip suspended, then either the border box or the
	/// separator lines between columns.
	/// </summary>
	private void DoPrintColumnsLayoutBox(CanvasLayout cols)
	{
		_p.SuspendClipRegion();
		PrintDocumentToPage(cols.GetChildren().Cast<LayoutBox>().ToArray());
		if (cols.GetBorderBox() != null)
			PrintTableLayoutBoxBorders(cols.GetBorderBox());
		else
		{
			for (int i = 0; i < cols.GetBorderLines().Count; ++i)
			{
				BorderLine line = cols.GetBorderLines()[i];
				// A separator counts as vertical when it is taller than it is wide.
				DrawBorder(line.GetAbsoluteX(), line.GetAbsoluteY(), line.GetWidth(), line.GetHeight(), line.GetFrameBorder(), line.GetHeight() > line.GetWidth());
			}
		}
		_p.ClearClipRegion();
	}
	/// <summary>
	/// Draws a picture: fill, then the image inset by the outline width, then the outline; a
	/// missing or unreadable image is replaced by a placeholder.
	/// </summary>
	private void DoPrintPictureLayoutPartBox(PositionedPicture lb)
	{
		Picture p = (Picture)lb.GetElement();

		BoxGeometry picture = lb.GetPosition();
		double x = picture.Left();
		double y = picture.Top();
		double w = picture.Width();
		double h = picture.Height();

		double rot;

		if (p.TryGetValue3<double>(ShapeBase.RotationProperty, out rot) && (rot != 0))
			_p.SetRotateTransform(rot * Math.PI / 180, x + w / 2, y + h / 2);

		// Fill comes first so the image is drawn over it.
		DoPrintShape(lb);

		// The image is shrunk by the outline width on every side; e.g. a 100-by-60 box with a
		// 2-point outline draws a 96-by-56 image at x + 2, y + 2.
		double pattabx = p.IsValueSet(ShapeBase.OutlineProperty) && p.Outline != null && p.Outline.HasVisibleOutline() ? p.Outline.Width.Points : 0;
		double drawX = x + pattabx;
		double drawY = y + pattabx;
		double drawWidth = w - 2 * pattabx;
		double drawHeight = h - 2 * pattabx;

		DocImageData imageData = p.ImageData;
		if (imageData == null)
		{
			PrintBrokenImageStub(drawX, drawY, drawWidth, drawHeight);
			// Each early return clears the rotation itself, since the shared cleanup at the end is
			// not reached.
			if (rot != 0)
				_p.ClearRotateTransform();
			return;
		}
		if (imageData.IsSvgImage())
		{
			// SVG data bypasses the cache and is drawn through ImageDrawer.
			ImageDrawer helper = new ImageDrawer(_p, imageData.GetBytes(), drawX, drawY, drawWidth, drawHeight);
			helper.Draw();
		}
		else
		{
			// The same hash string is the cache key in GetImageInfo, so the builder gets a
			// matching identifier for repeated images.
			string identifier = imageData.GetHashCode().ToString();
			DocImageInfo docImageInfo = this.GetImageInfo(p, imageData);
			if (docImageInfo == null)
			{
				PrintBrokenImageStub(drawX, drawY, drawWidth, drawHeight);
				if (rot != 0)
					_p.ClearRotateTransform();
				return;
			}
			_p.DrawImage(docImageInfo, identifier, drawX, drawY, drawWidth, drawHeight);
		}
		PrintPictureOutlineSurrounding(lb);
		if (rot != 0)
			_p.ClearRotateTransform();
	}
	/// <summary>
	/// Returns cached image bytes for this image data, or normalises, crops and optionally blurs
	/// them on first use; returns null when the format cannot be read.
	/// </summary>
	private DocImageInfo GetImageInfo(Picture p, DocImageData imageData)
	{
		byte[] bytes;
		IImageFormat imgF;
		string s;
		int n = imageData.GetHashCode();
		s = n.ToString();
		DocImageInfo result;
		if (_images != null && _images.TryGetValue(s, out result))
		{
			return result;
		}
		bytes = imageData.GetBytes();
		// May replace the bytes with a PNG conversion; on failure nothing is cached and the caller
		// shows the placeholder.
		if (!PdfPageRenderer.GetImageSharpImageFormat(ref bytes, out imgF))
			return null;
		if (imageData.CropLeft != 0 || imageData.CropTop != 0 || imageData.CropRight != 0 || imageData.CropBottom != 0)
		{
			int cropLeft;
			int cropTop;
			int cropWidth;
			int cropHeight;

			SixLabors.ImageSharp.Image image = SixLabors.ImageSharp.Image.Load(bytes);
			// Negative crop values are written back to the image data as 0, so the clamping
			// persists on the element.
			if (imageData.CropLeft < 0) imageData.CropLeft = 0;
			if (imageData.CropTop < 0) imageData.CropTop = 0;
			if (imageData.CropRight < 0) imageData.CropRight = 0;
			if (imageData.CropBottom < 0) imageData.CropBottom = 0;
			// Crops are percentages of the size: a 200-pixel-wide image with CropLeft 10 and
			// CropRight 5 gives cropLeft 20 and cropWidth 200 - 20 - 10 = 170.
			cropLeft = (int)(image.Width * imageData.CropLeft / 100);
			cropTop = (int)(image.Height * imageData.CropTop / 100);
			cropWidth = image.Width - cropLeft - (int)(image.Width * imageData.CropRight / 100);
			cropHeight = image.Height - cropTop - (int)(image.Height * imageData.CropBottom / 100);
			image.Mutate(delegate(IImageProcessingContext ctx)
			{
				SixLabors.ImageSharp.Processing.CropExtensions.Crop(ctx, new SixLabors.ImageSharp.Rectangle(cropLeft, cropTop, cropWidth, cropHeight));
			});
			MemoryStream stream = new MemoryStream();
			// JPEG input stays JPEG after cropping; every other format is saved as PNG.
			if (imgF is JpegFormat)
			{
				image.SaveAsJpeg(stream);
			}
			else
			{
				image.SaveAsPng(stream);
			}
			bytes = stream.ToArray();
		}
		double blur;
		// A positive value under Picture.TransparencyKey is passed to ApplyBlur as the blur
		// amount.
		if (p.TryGetValue3<double>(Picture.TransparencyKey, out blur) && blur > 0.0)
		{
			bytes = ImageInspector.ApplyBlur(bytes, blur);
		}
		if (this._images == null)
			this._images = new Dictionary<string, DocImageInfo>();

		DocImageInfo result2 = new DocImageInfo(bytes);
		// Add would throw on a second entry with the same key, which the TryGetValue check above
		// prevents.
		this._images.Add(s, result2);
		return result2;
	}
	
	/// <summary>
	/// Detects the format with ImageSharp, converting BMP to PNG; unknown data is retried through
	/// System.Drawing, where WMF and EMF are rendered to PNG, unreadable data returns false with
	/// null bytes, and any other format throws.
	/// </summary>
	private static bool GetImageSharpImageFormat(ref byte[] imageData, out IImageFormat imgFormat)
	{
		imgFormat = SixLabors.ImageSharp.Image.DetectFormat(imageData);
		if (imgFormat is BmpFormat)
		{
			SixLabors.ImageSharp.Image image = SixLabors.ImageSharp.Image.Load(imageData);
			using (MemoryStream memoryStream = new MemoryStream())
			{
				image.SaveAsPng(memoryStream);
				imageData = memoryStream.ToArray();
			}
			return true;
		}
		// Formats ImageSharp recognises, other than BMP, are kept as they are.
		if (imgFormat != null)
			return true;

		using (MemoryStream mStream = new MemoryStream(imageData))
		{
			System.Drawing.Image image2;
			try
			{
				image2 = System.Drawing.Image.FromStream(mStream, false, false);
			}
			catch
			{
				imageData = null;
				return false;
			}
			if (image2.RawFormat.Equals(ImageFormat.Wmf) || image2.RawFormat.Equals(ImageFormat.Emf))
			{
				imageData = PdfPageRenderer.ConvertWmfEmfToPng(imageData);
				imgFormat = PngFormat.Instance;
				return true;
			}
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197443799), image2.RawFormat));
		}
	}
	/// <summary>
	/// Placeholder for a missing image: a grey box with a thin black border, a black square at 80%
	/// of the shorter side, and a red X at 48% of it.
	/// </summary>
	private void PrintBrokenImageStub(double x, double y, double w, double h)
	{
		_p.DrawRectangle(new SolidColorBrush(Color.FromRgb(200, 200, 200)), Brushes.Black, 0.3, x, y, w, h);
		// E.g. a 100-by-50 box gives a 40-point square, then a 24-point X drawn with 9.6-point
		// lines, both centred in the box.
		double d = (w < h) ? w : h;
		d *= 0.8;
		double oX = x + (w - d) / 2;
		double oY = y + (h - d) / 2;
		_p.DrawRectangle(Brushes.Black, oX, oY, d, d);
		d *= 0.6;
		double lw = d * 0.4;
		double x2 = x + (w - d) / 2;
		double y2 = y + (h - d) / 2;
		_p.DrawLine(Brushes.Red, lw, x2, y2, x2 + d, y2 + d);
		_p.DrawLine(Brushes.Red, lw, x2, y2 + d, x2 + d, y2);
	}


	private static byte[] ConvertWmfEmfToPng(byte[] bytes)
	{
		byte[] result;
		using (MemoryStream sourceStream = new MemoryStream(bytes))
		{
			using (MemoryStream result2 = new MemoryStream())
			{
				PdfPageRenderer.ConvertWmfEmfToPng(sourceStream, result2);
				result = result2.ToArray();
			}
		}
		return result;
	}

	/// <summary>
	/// Renders the metafile onto a bitmap of its own pixel size and resolution and saves it as PNG;
	/// any exception is swallowed, so the output may be empty.
	/// </summary>
	private static void ConvertWmfEmfToPng(Stream sourceStream, Stream resultStream)
	{
		try
		{
			using (Metafile metafile = new Metafile(sourceStream))
			{
				using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(metafile.Width, metafile.Height))
				{
					bitmap.SetResolution(metafile.HorizontalResolution, metafile.VerticalResolution);
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
					{
						graphics.DrawImage(metafile, 0, 0);
					}
					bitmap.Save(resultStream, ImageFormat.Png);
				}
			}
		}
		catch
		{
		}
	}
	/// <summary>
	/// Draws the outer shadow and then the glow, each only when present, so the glow is layered
	/// over the shadow.
	/// </summary>
	public void DrawShapeEffects(Shape s, ShapeEffects effects, bool flipX, bool flipY, double drawX, double drawY, double drawWidth, double drawHeight)
	{
		OuterShadowEffect outerShadowEffect;
		if (effects.TryGetValue3<OuterShadowEffect>(ShapeEffects.OuterShadowProperty, out outerShadowEffect) && outerShadowEffect != null)
		{
			this.PrintOuterShadowEffect(s, outerShadowEffect, flipX, flipY, drawX, drawY, drawWidth, drawHeight);
		}
		GlowEffect glowEffect;
		if (effects.TryGetValue3<GlowEffect>(ShapeEffects.GlowProperty, out glowEffect) && glowEffect != null)
		{
			this.PrintGlowEffect(s, glowEffect, flipX, flipY, drawX, drawY, drawWidth, drawHeight);
		}
	}

	/// <summary>
	/// Encodes an ImageSharp image as PNG and draws it; a new Guid per call gives each effect image
	/// its own identifier, so they are never shared.
	/// </summary>
	private void DrawEffectImage(SixLabors.ImageSharp.Image image, double x, double y, double w, double h)
	{
		byte[] bytes;
		using (MemoryStream stream = new MemoryStream())
		{
			image.SaveAsPng(stream);
			bytes = stream.ToArray();
		}
		DocImageInfo imageInfo = new DocImageInfo(bytes);
		_p.DrawImage(imageInfo, Guid.NewGuid().ToString(), x, y, w, h);
	}

	/// <summary>
	/// Fills a shape's frame with its colour when the fill is a solid brush; other brush kinds draw
	/// nothing here.
	/// </summary>
	private void DoPrintShape(LayoutBox lb)
	{
		ShapeBase sh = (ShapeBase)lb.GetElement();
		Length l;
		double lineWidth;
		if (sh.Outline == null)
			lineWidth = 0;
		else
		{
			l = sh.Outline.Width;
			lineWidth = l.Points;
		}

		if (sh.Fill != null)
		{
			SolidColorBrush br = sh.Fill as SolidColorBrush;
			if (br != null)
			{
				Color co = br.Color;
				// The fill starts one outline width in from the box corner and uses the shape's
				// own width and height.
				_p.DrawRectangle((Brush)co, lb.GetAbsoluteX() + lineWidth, lb.GetAbsoluteY() + lineWidth, sh.Width.Points, sh.Height.Points);
			}
		}
	}

	/// <summary>
	/// Draws the picture's outline around its full position, only for a positive width and a solid
	/// brush.
	/// </summary>
	private void PrintPictureOutlineSurrounding(PositionedPicture lb)
	{
		Picture p = (Picture)lb.GetElement();
		if (p.GetOutlineWidth() > 0 && p.Outline.Brush != null && p.Outline.Brush is SolidColorBrush)
		{
			Color co = ((SolidColorBrush)p.Outline.Brush).Color;
			BoxGeometry pos = lb.GetPosition();
			_p.DrawBorder((Brush)co, pos.Left(), pos.Top(), pos.Width(), pos.Height(), p.GetOutlineWidth(), p.Outline.JointType);
		}
	}

	/// <summary>
	/// Draws a shape: effects, then geometry with fill and outline, then any text box content
	/// clipped to the text area, all inside the shape's rotation.
	/// </summary>
	private void DoPrintShapeLayoutPart(TextBoxElement lb)
	{
		Shape sh = (Shape)lb.GetElement();
		BoxGeometry sr = lb.GetPosition();
		double x = sr.Left(), y = sr.Top(), w = sr.Width(), h = sr.Height();
		Shape s = (Shape)lb.GetElement();

		// Both flags are set for FlipOrientation.Both.
		bool flipX = s.FlipOrientation == FlipOrientation.Horizontal || s.FlipOrientation == FlipOrientation.Both;
		bool flipY = s.FlipOrientation == FlipOrientation.Vertical || s.FlipOrientation == FlipOrientation.Both;
		double lineWidth;
		Brush lineBrush;
		if (s.IsValueSet(ShapeBase.OutlineProperty))
		{
			lineBrush = s.Outline.Brush;
			Length l = s.Outline.Width;
			lineWidth = l.Points;
		}
		else
		{
			lineBrush = null;
			lineWidth = 0;
		}

		ShapeBorderDashType lineBordDash;
		ShapeOutline gSh;
		if (sh.TryGetValue3<ShapeOutline>(ShapeBase.OutlineProperty, out gSh))
		{
			// Falls back to the property's default dash type when the outline or its dash type is
			// not set.
			if (!gSh.TryGetValue3<ShapeBorderDashType>(ShapeOutline.DashTypeProperty, out lineBordDash))
				lineBordDash = ShapeOutline.DashTypeProperty.GetValue();
		}
		else
			lineBordDash = ShapeOutline.DashTypeProperty.GetValue();


		double rot;
		if (sh.TryGetValue3<double>(ShapeBase.RotationProperty, out rot) && (rot != 0))
			_p.SetRotateTransform(rot * Math.PI / 180, x + w / 2, y + h / 2);

		ShapeEffects shapeEffects;
		// Effects are drawn before the geometry so they appear beneath the shape.
		if (sh.TryGetValue3<ShapeEffects>(ShapeBase.EffectsProperty, out shapeEffects))
			if (shapeEffects != null)
				DrawShapeEffects(sh, shapeEffects, flipX, flipY, x, y, w, h);

		// The geometry is skipped when there is neither an outline brush nor a fill.
		if (lineBrush != null || s.Fill != null)
			_p.DrawGeometryShape(s, s.Fill, lineBrush, lineWidth, lineBordDash, flipX, flipY, x, y, w, h);

		if (lb.GetLayout() != null)
		{
			Padding p;
			if (!sh.Content.TryGetValue3<Padding>(TextBoxContent.PaddingProperty, out p))
			{
				p = Padding.None;
			}
			Margin m;
			if (!sh.Content.TryGetValue3<Margin>(TextBoxContent.MarginProperty, out m))
			{
				m = Margin.None;
			}
			ShapeOutlineInfo tb = lb.GetLayout();
			// Text area width is the laid-out content width plus the left margin and left padding.
			double textAreaW = (tb.Width + m.Left.Points) + p.Left.Points;
			double textAreaH = h - sh.GetOutlineMargin().Top.Points - sh.GetOutlineMargin().Bottom.Points;
			// Clamped so outline margins larger than the shape never give a negative clip height.
			if (textAreaH < 0)
				textAreaH = 0;
			// The clip origin moves left and up by margin and padding from the content's position.
			double textAreaX = tb.AbsoluteX - m.Left.Points - p.Left.Points;
			double textAreaY = tb.AbsoluteY - m.Top.Points - p.Top.Points;
			_p.SetClipRegion(textAreaX, textAreaY, textAreaW, textAreaH, false);

			PrintDocumentToPage(lb.GetItems());
			_p.ClearClipRegion();
		}

		if (rot != 0)
			_p.ClearRotateTransform();
	}

	/// <summary>
	/// Draws only the annotation rectangles of a block container, without its children.
	/// </summary>
	private void DoPrintColumnLine(BlockContainer cu)
	{
		foreach (BrushedShape t in cu.GetAnnotations()) _p.DrawRectangle(t.GetBrush(), t.GetAbsoluteX(), t.GetAbsoluteY(), t.GetWidth(), t.GetHeight());
	}

	/// <summary>
	/// Draws four borders around a box, each outside its edges: first at the left, third at the
	/// right, second on top and fourth at the bottom.
	/// </summary>
	private void PrintTableLayoutBoxBorders(BorderedElement tb)
	{
		double lWidth = 0;
		Border? lBorder = tb.GetFirstBorder();
		if (lBorder.HasValue)
		{
			Border border = lBorder.Value;
			lWidth = border.Width.Points;
			DrawBorder(tb.GetAbsoluteX() - border.Width.Points, tb.GetAbsoluteY(), border.Width.Points, tb.GetHeight(), border, true);
		}
		double rWidth = 0;
		Border? rBorder = tb.GetThirdBorder();
		if (rBorder.HasValue)
		{
			Border border = rBorder.Value;
			rWidth = border.Width.Points;
			DrawBorder(tb.GetAbsoluteX() + tb.GetWidth(), tb.GetAbsoluteY(), border.Width.Points, tb.GetHeight(), border, true);
		}
		Border? tBorder = tb.GetSecondBorder();
		if (tBorder.HasValue)
		{
			Border border = tBorder.Value;
			// Top and bottom are widened by the left and right border widths so they cover the
			// corners.
			DrawBorder(tb.GetAbsoluteX() - lWidth, tb.GetAbsoluteY() - border.Width.Points, tb.GetWidth() + lWidth + rWidth, border.Width.Points, border, false);
		}
		Border? bBorder = tb.GetFourthBorder();
		if (bBorder.HasValue)
		{
			Border border = bBorder.Value;
			DrawBorder(tb.GetAbsoluteX() - lWidth, tb.GetAbsoluteY() + tb.GetHeight(), tb.GetWidth() + lWidth + rWidth, border.Width.Points, border, false);
		}
	}

	private void DrawBorder(double x, double y, double width, double height, Border border, bool isHorizontal)
	{
		// Dashed borders are drawn as 3-point dashes repeated every 5 points, leaving 2-point
		// gaps; other styles are one filled rectangle.
		if (border.Style == BorderStyle.Dashed)
		{
			const double dashLen = 3;
			const double gapLen = 5;

			// With isHorizontal true the dashes run along the height; e.g. a height of 12 gives
			// dashes at 0, 5 and 10 with lengths 3, 3 and 2.
			double length = isHorizontal ? height : width;
			double pos = isHorizontal ? y : x;
			while (length > 0)
			{
				double curLen = length > dashLen ? dashLen : length;
				if (isHorizontal)
					_p.DrawRectangle((Brush)border.Color, x, pos, width, curLen);
				else
					_p.DrawRectangle((Brush)border.Color, pos, y, curLen, height);
				pos += gapLen;
				length -= gapLen;
			}
		}
		else
		{
			_p.DrawRectangle((Brush)border.Color, x, y, width, height);
		}
	}
	
	/// <summary>
	/// Text is placed on its baseline, found as the box bottom minus the font descent; zero-size
	/// fonts draw nothing.
	/// </summary>
	private void DoPrintTextLayoutPartBox(TextRunBox lb)
	{
		if (lb.GetMeasureFont().Size == 0)
			return;
		_p.DrawString(lb.GetText(), lb.GetMeasureFont(), lb.GetBrush(), lb.GetBrush(), lb.GetAbsoluteX() + lb.GetSpacing(), lb.GetAbsoluteY() + lb.GetHeight() - lb.GetDescent(), false);
	}

	private void DoPrintSingleTextPart(TextFragment lb)
	{
		if (!string.IsNullOrEmpty(lb.GetFragmentText()) && lb.GetMeasureFont().Size > 0)
			_p.DrawString(lb.GetFragmentText(), lb.GetMeasureFont(), lb.GetFillBrush(), lb.GetStrokeBrush(), lb.GetAbsoluteX(), lb.GetAbsoluteY() + lb.GetHeight() - lb.GetDescent(), false);
	}

	/// <summary>
	/// Draws the tab's leader characters when it has a leader, then always draws an empty-space
	/// string across the tab width.
	/// </summary>
	private void DoPrintTab(TabBox lb)
	{
		char tc;

		switch (lb.GetTabKind())
		{
			case TabKind.NormalTab:
				if (lb.GetLeader() == TabStopLeader.None)
					break;
				switch (lb.GetLeader())
				{
					case TabStopLeader.Dot:
						tc = '.';
						break;
					case TabStopLeader.Hyphen:
						tc = '-';
						break;
					case TabStopLeader.Underscore:
						tc = '_';
						break;
					default:
						// Any other leader kind raises an exception naming it.
						throw new Exception(string.Format(ResourceStrings2.DecodeString(1197443838), lb.GetLeader()));
				}
				DoPrintLeaderTab(lb, tc);
				break;
			case TabKind.AbsolutePositionTab:
				AbsolutePositionTab tab = (AbsolutePositionTab)lb.GetElement();
				if (tab.Leader == AbsolutePositionTabLeader.None)
					break;
				switch (tab.Leader)
				{
					case AbsolutePositionTabLeader.Dot:
						tc = '.';
						break;
					case AbsolutePositionTabLeader.Hyphen:
						tc = '-';
						break;
					case AbsolutePositionTabLeader.MiddleDot:
						// Only absolute position tabs support the middle-dot leader.
						tc = '·';
						break;
					case AbsolutePositionTabLeader.Underscore:
						tc = '_';
						break;
					default:
						throw new Exception(string.Format(ResourceStrings2.DecodeString(1197443838), lb.GetLeader()));
				}
				DoPrintLeaderTab(lb, tc);
				break;
		}

		_p.DrawEmptySpaceString(lb.GetWidth(), lb.GetMeasureFont(), lb.GetTabBrush(), lb.GetAbsoluteX(), lb.GetAbsoluteY() + lb.GetHeight() - lb.GetDescent(), false);
	}

	/// <summary>
	/// Fills a tab with repeated leader characters, keeping 2.2 points of padding on each side when
	/// the tab has room for it.
	/// </summary>
	private void DoPrintLeaderTab(TabBox lb, char lc)
	{
		double lcw = lb.GetMeasureFont().MeasureStringWidth(lc.ToString());
		// Padding is dropped when the width minus 4.4 points is less than two characters.
		double ofsW = (lb.GetWidth() - 4.4 < 2 * lcw) ? 0 : 2.2;
		// E.g. width 50 and character width 2.5 give floor(45.6 / 2.5) = 18 characters.
		int n = (int)Math.Floor(((lb.GetWidth() - 2 * ofsW) / lcw));
		if (n > 0)
		{
			if (lb.GetMeasureFont().Size > 0)
			{
				string lText = new string(lc, n);
				// Drawn from the right edge minus padding, with the final flag set to true.
				_p.DrawString(lText, lb.GetMeasureFont(), lb.GetTabBrush(), lb.GetTabBrush(), lb.GetAbsoluteX() + lb.GetWidth() - ofsW, lb.GetAbsoluteY() + lb.GetHeight() - lb.GetDescent(), true);
			}
		}
	}

	/// <summary>
	/// Draws a resource string in the box's character colour on the baseline, skipping zero-size
	/// fonts.
	/// </summary>
	private void DoPrintPageNumberBox(OffsetCharacterBox lb)
	{
		if (lb.GetMeasureFont().Size == 0)
			return;
		_p.DrawString(ResourceStrings2.DecodeString(1197405521), lb.GetMeasureFont(), lb.GetCharacterFormat().Foreground, lb.GetCharacterFormat().Foreground, lb.GetAbsoluteX(), lb.GetAbsoluteY() + lb.GetHeight() - lb.GetDescent(), false);
	}
}

internal sealed partial class PdfPageRenderer
{
	/// <summary>
	/// Draws the page-level content: the header and the footer.
	/// </summary>
	private void PrintPage(PageCanvas pageCanvas)
	{
		PrintDocumentToPage(pageCanvas.HeaderFooterBoxes);
	}

	/// <summary>
	/// A floating frame draws nothing itself, only its items.
	/// </summary>
	private void DoPrintFloatingFrame(FloatingFrame frame)
	{
		PrintDocumentToPage(frame.GetItems());
	}

	/// <summary>
	/// Stand-in for a chart renderer: a chart is drawn as its filled frame.
	/// </summary>
	private void DoPrintCanvasItem(PlacedCanvasItem item)
	{
		DoPrintShape(item);
	}

	/// <summary>
	/// The shape's outline filled with the shadow colour, moved by the shadow distance in its
	/// direction.
	/// </summary>
	private void PrintOuterShadowEffect(Shape s, OuterShadowEffect effect, bool flipX, bool flipY, double x, double y, double w, double h)
	{
		// E.g. angle 45 degrees and distance 4 points move the shadow by about 2.83 points right
		// and 2.83 points down.
		double angle = effect.Angle * Math.PI / 180;
		double dx = effect.Distance.Points * Math.Cos(angle), dy = effect.Distance.Points * Math.Sin(angle);
		_p.DrawGeometryShape(s, new SolidColorBrush(effect.Color), null, 0, ShapeBorderDashType.Solid, flipX, flipY, x + dx, y + dy, w, h);
	}

	/// <summary>
	/// The shape's outline filled with the glow colour, grown by the glow size on every side.
	/// </summary>
	private void PrintGlowEffect(Shape s, GlowEffect effect, bool flipX, bool flipY, double x, double y, double w, double h)
	{
		// E.g. size 3 on a 100-by-50 shape draws a 106-by-56 shape starting 3 points up and left.
		double size = effect.Size.Points;
		_p.DrawGeometryShape(s, new SolidColorBrush(effect.Color), null, 0, ShapeBorderDashType.Solid, flipX, flipY, x - size, y - size, w + 2 * size, h + 2 * size);
	}
}
