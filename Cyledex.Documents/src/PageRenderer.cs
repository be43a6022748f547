/*
 * Turns a finished page layout into drawing calls on an IBuilder. Render first rebuilds the layout
 * in result-assembling mode and works out which pages are selected. For each selected page it
 * begins the page, draws the page canvas, passes the page's root boxes to RenderBoxes and ends the
 * page. RenderBoxes sends each box to a drawing method by its type and recurses through
 * paragraphs, lines, table rows, cells and shape text. Paragraph and line stacks, the tracker's
 * stack of field results and hyperlinkStartX together place hyperlink areas while text is drawn.
 * Picture bytes are decoded, converted to PNG where needed, cropped, faded and cached under the
 * hash code of their image data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Pagination;
using Cyledex.Documents.ObjectModel.Saving.FixedDocument;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using PdfSharp.Drawing;
using PdfDocument = PdfSharp.Pdf.PdfDocument;

internal sealed partial class PageRenderer
{
	Document document;
	ExportContext exportContext;
	IBuilder builder;
	ExportOptions options;
	Cyledex.Documents.ObjectModel.Pagination.LayoutingResult layoutingResult;
	HyperlinkTracker hyperlinkTracker;
	Cyledex.Documents.ObjectModel.Pagination.FlatFormatProvider formatProvider;
	Dictionary<Paragraph, string> paragraphStyleNames;
	PrintPageSelection pageSelection;
	/// <summary>
	/// Enclosing paragraph segments while their lines render. AddHyperlinkArea peeks this stack to
	/// turn a line's baseline into a page Y, so a link area can only be closed while a paragraph is
	/// on the stack.
	/// </summary>
	Stack<ParagraphSegment> paragraphStack;
	/// <summary>
	/// Enclosing lines while their items render. Field start and end boxes peek this stack, so they
	/// are expected to appear inside a line.
	/// </summary>
	Stack<LineBox> lineStack;
	/// <summary>
	/// Page X where the active hyperlink's current run began. StartHyperlink sets it and
	/// AddHyperlinkArea measures the run's width from it.
	/// </summary>
	double hyperlinkStartX;
	/// <summary>
	/// Created on first use in GetImageInfo. It is keyed by the string form of
	/// ImageData.GetHashCode(), so image data objects with equal hash codes share one entry.
	/// </summary>
	Dictionary<string, ImageInfo> imageCache;

	/// <summary>
	/// Only stores its arguments and creates empty stacks. hyperlinkTracker stays null until Render
	/// runs, so the drawing methods that read it depend on Render being called first.
	/// </summary>
	public PageRenderer(Document doc, ExportContext exportContext, IBuilder builder, ExportOptions options, Cyledex.Documents.ObjectModel.Pagination.LayoutingResult layout, Cyledex.Documents.ObjectModel.Pagination.FlatFormatProvider provider, Dictionary<Paragraph, string> paragraphStyleNames, PrintPageSelection pageSelection)
	{
		this.document = doc;
		this.exportContext = exportContext;
		this.builder = builder;
		this.options = options;
		this.layoutingResult = layout;
		this.formatProvider = provider;
		this.paragraphStyleNames = paragraphStyleNames;
		this.pageSelection = pageSelection;
		this.paragraphStack = new Stack<ParagraphSegment>();
		this.lineStack = new Stack<LineBox>();
	}

	public void Render()
	{
		// The context is reset before the layout pass and again after it, so output starts from
		// the same context state that layout started from.
		this.exportContext.ResetState();
		// The stored layouting result is fed back through a new layouter. The layout it returns,
		// not the stored one, decides the pages and boxes that get drawn.
		PageLayouter pageLayouter = new PageLayouter(this.document, this.exportContext, LayoutMode.ResultAssembling, this.layoutingResult, this.formatProvider, this.paragraphStyleNames);
		Cyledex.Documents.ObjectModel.Pagination.LayoutingResult actual = pageLayouter.GetLayout();
		this.exportContext.ResetState();
		this.builder.BeginDocument();
		bool[] shouldSavePageFlags;
		if (this.pageSelection != null)
		{
			// One flag per page canvas, by position. A null array means every page is drawn.
			shouldSavePageFlags = this.pageSelection.GetEnabledPageFlags(this.document, actual.PageCanvases.Count);
			if (shouldSavePageFlags != null)
			{
				// A selection that enables no page throws before any page is begun.
				if (!shouldSavePageFlags.Any(flag => { return flag; }))
					throw new Exception(ResourceStrings.GetString(1626263348));
			}
		}
		else shouldSavePageFlags = null;
		// A new tracker for each Render, so the hyperlink stack starts empty for every document.
		this.hyperlinkTracker = new HyperlinkTracker();
		int i = 0;
		foreach (SectionPage page in actual.PageCanvases)
		{
			if (shouldSavePageFlags == null || shouldSavePageFlags[i])
			{
				List<ChildItem> pageTopLevelLayouts;
				// A page with no mapped root boxes is still begun, has its canvas drawn and is
				// ended; only box rendering is skipped.
				if (!actual.PageCanvasToRootLayoutBoxListMappings.TryGetValue(page, out pageTopLevelLayouts))
					pageTopLevelLayouts = null;
				this.builder.BeginPage(page);
				this.RenderPageCanvas(page);
				if (pageTopLevelLayouts != null)
					this.RenderBoxes(pageTopLevelLayouts);
				this.builder.EndPage();
			}
			// Counts skipped pages too, so the index stays aligned with the flag array.
			i++;
		}
		this.builder.EndDocument();
	}

	internal PdfDocument CreatePdfDocument()
	{
		PdfDocument pdfDocument = new PdfDocument();
		// Only the Creator entry of the document info is set here.
		pdfDocument.Info.Creator = ResourceStrings.GetString(1626241912);
		return pdfDocument;
	}

	internal PdfSharp.Pdf.PdfPage AddPage(PdfDocument pdfDocument, LayoutNode canvas)
	{
		PdfSharp.Pdf.PdfPage result = pdfDocument.Pages.Add();
		// Canvas sizes are in points, so XUnit.FromPoint passes them through unchanged as PDF page
		// size.
		result.Width = XUnit.FromPoint(canvas.GetWidth());
		result.Height = XUnit.FromPoint(canvas.GetHeight());
		return result;
	}

	private void DrawCanvasOutlines(SectionPage page)
	{
		// Takes the children of each child of the page and casts them to ColumnBox. Cast throws
		// InvalidCastException if any of those grandchildren is not a ColumnBox.
		var canvases = page.GetChildren().SelectMany(x => { return x.GetChildren(); }).Cast<ColumnBox>().ToList();
		for (int i = 0; i < canvases.Count; i++)
		{
			// Alpha 30 out of 255 gives a faint tint, so the content under each column stays
			// visible.
			this.builder.DrawRectangle(Color.FromArgb(30, 100, 50, 255), canvases[i].ToPageX(0), canvases[i].ToPageY(0), canvases[i].GetWidth(), canvases[i].GetHeight());
		}
	}

	/// <summary>
	/// Draws a millimetre grid over the page. Every 10 mm gets a major line labelled with the
	/// centimetre count, every 5 mm a medium line, and the rest a faint minor line only when
	/// showMinorLines is set. Lines are thin filled rectangles centred on their position.
	/// </summary>
	private void DrawRulers(PageSetup setup, bool showMinorLines)
	{
		int mm;
		Cyledex.Drawing.Font font;
		SolidColorBrush labelBrush;
		string label;
		double labelOffset;
		double lineWidth;
		double pageWidth = setup.PageSize.Width.Points;
		double pageHeight = setup.PageSize.Height.Points;
		font = new Cyledex.Drawing.Font(ResourceStrings.GetString(1626236581), 5);
		labelBrush = new SolidColorBrush(Color.FromArgb(150, Colors.DarkBlue));
		SolidColorBrush linesBrush_10Mm = new SolidColorBrush(Color.FromArgb(35, Colors.DarkBlue));
		SolidColorBrush linesBrush_5Mm = new SolidColorBrush(Color.FromArgb(23, Colors.DarkBlue));
		SolidColorBrush linesBrush_1Mm = new SolidColorBrush(Color.FromArgb(12, Colors.DarkBlue));
		double majorLineWidth = 0.3;
		double mediumLineWidth = 0.15;
		double minorLineWidth = 0.1;
		// The comparison uses <=, so the last whole millimetre is included. For a width of 210 mm
		// the loop runs from 0 to 210 and draws labels 1 through 21.
		for (mm = 0; mm <= setup.PageSize.Width.Millimeters; mm++)
		{
			Brush lineBrush;
			label = null;
			labelOffset = 0;
			if ((mm % 10) == 0)
			{
				lineBrush = linesBrush_10Mm;
				lineWidth = majorLineWidth;
				label = ((mm / 10)).ToString();
				// Labelled vertical lines start 7 pt down, which leaves the top strip for the
				// label text.
				labelOffset = 7;
			}
			else if ((mm % 5) == 0)
			{
				lineBrush = linesBrush_5Mm;
				lineWidth = mediumLineWidth;
			}
			else
			{
				if (!showMinorLines)
				{
					continue;
				}
				lineBrush = linesBrush_1Mm;
				lineWidth = minorLineWidth;
			}
			// One millimetre is 72/25.4 ≈ 2.835 pt. At mm = 10, x ≈ 28.35, and a 0.3 pt major line
			// spans from 28.2 to 28.5.
			double x = mm * 72 / 25.4;
			this.builder.DrawRectangle(lineBrush, x - (lineWidth / 2), labelOffset, lineWidth, pageHeight);
			// The label at 0 is skipped because it would sit on the page edge.
			if (label != null && mm > 0)
			{
				double width = font.MeasureStringWidth(label);
				// The label is centred on its line by shifting left by half its measured width.
				this.builder.DrawString(label, font, labelBrush, labelBrush, x - (width / 2), font.Height, false);
			}
		}
		mm = 0;
		for (mm = 0; mm <= setup.PageSize.Height.Millimeters; mm++)
		{
			Brush lineBrush;
			label = null;
			labelOffset = 0;
			if ((mm % 10) == 0)
			{
				lineBrush = linesBrush_10Mm;
				lineWidth = majorLineWidth;
				label = ((mm / 10)).ToString();
				// Labelled horizontal lines start 9 pt in, leaving the left strip for labels drawn
				// at x = 2.
				labelOffset = 9;
			}
			else if ((mm % 5) == 0)
			{
				lineBrush = linesBrush_5Mm;
				lineWidth = mediumLineWidth;
			}
			else
			{
				if (!showMinorLines)
				{
					continue;
				}
				lineBrush = linesBrush_1Mm;
				lineWidth = minorLineWidth;
			}
			double y = mm * 72 / 25.4;
			this.builder.DrawRectangle(lineBrush, labelOffset, y - (lineWidth / 2), pageWidth, lineWidth);
			if (label != null && mm > 0)
			{
				this.builder.DrawString(label, font, labelBrush, labelBrush, 2, y + 1.5, false);
			}
		}
	}

	/// <summary>
	/// Dispatches each box by its runtime type, so the order of the checks matters. Non-tab
	/// TextElements are matched before ListNumberElement, and the later TextElement branch
	/// therefore only receives tabs. A null list returns at once. The listed passive kinds are
	/// skipped, and any other type throws with its type name.
	/// </summary>
	private void RenderBoxes(IList<ChildItem> pageTopLevelLayouts)
	{
		if (pageTopLevelLayouts == null)
			return;
		for (int i = 0; i < pageTopLevelLayouts.Count; i++)
		{
			ChildItem box = pageTopLevelLayouts[i];
			if (box is ParagraphSegment)
			{
				this.RenderParagraph((ParagraphSegment)box);
			}
			else if (box is LineBox)
			{
				this.RenderLine((LineBox)box);
			}
			else if (box is TextElement && !((TextElement)box).IsTab())
			{
				this.DrawTextRun((TextElement)box);
			}
			else if (box is ListNumberElement)
			{
				this.DrawListNumber((ListNumberElement)box);
			}
			else if (box is TextElement)
			{
				this.DrawTab((TextElement)box);
			}
			else if (box is FloatingShapeAnchor)
			{
				// A floating anchor draws nothing here. It only adds a clickable area, and only
				// while some field result is active.
				if (this.hyperlinkTracker.GetHyperlinkStack().Count > 0)
				{
					this.AddLinkedShapeHyperlink((FloatingShapeAnchor)box);
				}
			}
			else if (box is PictureLayout)
			{
				this.DrawPicture((PictureLayout)box);
			}
			else if (box is ShapeLayout)
			{
				this.DrawShape((ShapeLayout)box);
			}
			else if (box is FieldStartElement)
			{
				// Fields whose cached result is null are ignored at both ends, which keeps pushes
				// and pops balanced. For a nested field, the outer link's area is closed at this
				// box before the inner result is pushed, and a new run starts at the box's X.
				FieldStart fieldArg = (FieldStart)((FieldStartElement)box).GetElement();
				if (fieldArg.Field.GetCachedResult() != null)
				{
					if (this.hyperlinkTracker.GetHyperlinkStack().Count > 0)
					{
						AddHyperlinkArea(this.lineStack.Peek(), box);
					}
					this.hyperlinkTracker.GetHyperlinkStack().Push(fieldArg.Field.GetCachedResult());
					StartHyperlink(this.lineStack.Peek(), box);
				}
			}
			else if (box is FieldEndElement)
			{
				// Closes the inner link's area at this box and pops it. If an outer result
				// remains, its run restarts here, so nested links never share an area.
				FieldEnd fieldArg = (FieldEnd)((FieldEndElement)box).GetElement();
				if (fieldArg.GetField().GetCachedResult() != null)
				{
					if (this.hyperlinkTracker.GetHyperlinkStack().Count > 0)
					{
						AddHyperlinkArea(this.lineStack.Peek(), box);
					}
					this.hyperlinkTracker.GetHyperlinkStack().Pop();
					if (this.hyperlinkTracker.GetHyperlinkStack().Count > 0)
					{
						StartHyperlink(this.lineStack.Peek(), box);
					}
				}
			}
			else if (box is ElementAdapter)
			{
				this.AddBookmark((ElementAdapter)box);
			}
			else if (box is CheckBoxElement)
			{
				this.DrawCheckBox((CheckBoxElement)box);
			}
			else if (box is TableSegment)
			{
				this.RenderRow((TableSegment)box);
			}
			else if (box is CellFragment)
			{
				this.RenderCell((CellFragment)box);
			}
			else if (box is ElementBase || box is FixedWidthElement || box is LineBreakElement || box is ParagraphMarkElement || box is FormattedRun)
			{
				continue;
			}
			else
			{
				throw new Exception(string.Format(ResourceStrings.GetString(1626263476), box.GetType().Name));
			}
		}
	}

	/// <summary>
	/// With no box, the run starts at the line's first item, which requires the line to have at
	/// least one item.
	/// </summary>
	private void StartHyperlink(LineBox line, ChildItem box)
	{
		if (box != null)
			hyperlinkStartX = box.GetAbsoluteX();
		else
			hyperlinkStartX = line.GetItems()[0].GetAbsoluteX();
	}

	/// <summary>
	/// Width runs from hyperlinkStartX to the given box, or to the right edge of the line's last
	/// item when box is null. For example, a start of 100 and a last item at 180 with extent 20
	/// give a width of 100. The area's height is the line's vertical extent.
	/// </summary>
	private void AddHyperlinkArea(LineBox line, ChildItem box)
	{
		double width;
		if (box != null)
			width = box.GetAbsoluteX() - hyperlinkStartX;
		else
			width = line.GetItems()[line.GetItems().Count - 1].GetAbsoluteX() + line.GetItems()[line.GetItems().Count - 1].GetHorizontalExtent() - hyperlinkStartX;
		// The line baseline minus its descent is relative to the paragraph area, so it is
		// converted to a page Y through the enclosing paragraph on paragraphStack.
		double y = this.paragraphStack.Peek().GetArea().ToPageY(line.GetBaseline() - line.GetDescent());
		AddHyperlink(hyperlinkStartX, y, width, line.GetVerticalExtent());
	}

	/// <summary>
	/// Adds an outline entry at BodyText level for each bookmark start, when the option is enabled.
	/// Elements that are not BookmarkStart are skipped, as are names beginning with the prefix read
	/// from the resource string.
	/// </summary>
	private void AddBookmark(ElementAdapter bookmarkBox)
	{
		if (!this.options.BookmarksFromDocumentBookmarksEnabled)
		{
			return;
		}
		BookmarkStart bookmarkStart = bookmarkBox.GetElement() as BookmarkStart;
		if (bookmarkStart == null || bookmarkStart.Name.StartsWith(ResourceStrings.GetString(1626225359)))
			return;
		this.builder.AddBookmark(bookmarkStart.Name, OutlineLevel.BodyText);
	}

	/// <summary>
	/// Paragraphs with an outline level above zero become bookmarks named by their trimmed text.
	/// Shading is drawn before the lines so the text paints over it. Bar tab separators and borders
	/// are drawn after the text, and the context is notified last.
	/// </summary>
	private void RenderParagraph(ParagraphSegment paragraphBox)
	{
		Paragraph paragraphDef = (Paragraph)paragraphBox.GetElement();
		if (this.options.BookmarksFromParagraphOutlinesEnabled)
		{
			OutlineLevel outlineLevel = this.formatProvider.GetParagraphFormat(paragraphDef).OutlineLevel;
			if (outlineLevel > 0)
			{
				this.builder.AddBookmark(paragraphDef.Range.GetText().Trim(), outlineLevel);
			}
		}
		if (paragraphBox.GetFormat().Background != null)
		{
			this.DrawParagraphShading(paragraphBox);
		}
		// The paragraph is pushed only while its own lines render, so hyperlink areas inside it
		// resolve Y against this paragraph.
		this.paragraphStack.Push(paragraphBox);
		this.RenderBoxes(paragraphBox.GetLines().Cast<ChildItem>().ToArray());
		this.paragraphStack.Pop();
		if (paragraphBox.GetBarTabStops() != null)
		{
			this.DrawSeparators(paragraphBox);
		}
		if (paragraphBox.GetFrame() != null)
			this.DrawBorders(paragraphBox.GetFrame());
		this.exportContext.OnParagraphRendered(paragraphDef);
	}

	/// <summary>
	/// A framed paragraph is shaded across its frame bounds, and an unframed one across its own
	/// segment bounds.
	/// </summary>
	private void DrawParagraphShading(ParagraphSegment paragraphBox)
	{
		double x;
		double y;
		double width;
		double height;
		if (paragraphBox.GetFrame() != null)
		{
			x = paragraphBox.GetFrame().GetAbsoluteX();
			y = paragraphBox.GetFrame().GetAbsoluteY();
			width = paragraphBox.GetFrame().GetHorizontalExtent();
			height = paragraphBox.GetFrame().GetVerticalExtent();
		}
		else
		{
			x = paragraphBox.GetAbsoluteX();
			y = paragraphBox.GetAbsoluteY();
			width = paragraphBox.GetHorizontalExtent();
			height = paragraphBox.GetVerticalExtent();
		}
		this.builder.DrawRectangle(paragraphBox.GetFormat().Background, x, y, width, height);
	}

	private void DrawSeparators(ParagraphSegment paragraphBox)
	{
		for (int i = 0; i < paragraphBox.GetBarTabStops().Length; i++)
		{
			double position = paragraphBox.GetBarTabStops()[i];
			// Each bar tab becomes a 0.15 pt black bar centred on its position (hence the −0.075
			// shift) and running the paragraph's full height. Positions are in paragraph-area
			// coordinates and are converted with ToPageX.
			this.builder.DrawRectangle(Colors.Black, paragraphBox.GetArea().ToPageX(position) - 0.075, paragraphBox.GetAbsoluteY(), 0.15, paragraphBox.GetVerticalExtent());
		}
	}

	/// <summary>
	/// A link that continues from an earlier line starts a fresh run at this line's first item and
	/// is closed at the line's end, so a multi-line link gets one rectangle per line. Highlight
	/// decorations are drawn before the items so text lands on top.
	/// </summary>
	private void RenderLine(LineBox line)
	{
		if (this.hyperlinkTracker.GetHyperlinkStack().Count > 0)
		{
			StartHyperlink(line, null);
		}
		foreach (HighlightElement shadedRect in line.GetDecorations())
		{
			this.builder.DrawRectangle(shadedRect.GetBrush(), shadedRect.GetAbsoluteX(), shadedRect.GetAbsoluteY(), shadedRect.GetHorizontalExtent(), shadedRect.GetVerticalExtent());
		}
		this.lineStack.Push(line);
		this.RenderBoxes(line.GetItems());
		this.lineStack.Pop();
		if (this.hyperlinkTracker.GetHyperlinkStack().Count > 0)
		{
			AddHyperlinkArea(line, null);
		}
	}

	private void DrawTextRun(TextElement run)
	{
		// Runs with zero font size produce no output.
		if (run.GetFont().Size == 0)
		{
			return;
		}
		// Y is the baseline: top + vertical extent − descent. For example, a top of 100, an extent
		// of 14 and a descent of 3 give 111.
		this.builder.DrawString(run.GetText(), new Cyledex.Drawing.Font(run.GetFont(), run.GetFormat()), run.GetForeground(), run.GetForeground(), run.GetAbsoluteX(), run.GetAbsoluteY() + run.GetVerticalExtent() - run.GetDescent(), false);
	}

	private void DrawListNumber(ListNumberElement number)
	{
		// Empty numbers and zero-size fonts are skipped, and the text is shifted right by the
		// number offset.
		if (!string.IsNullOrEmpty(number.GetText()) && number.GetFont().Size > 0)
		{
			this.builder.DrawString(number.GetText(), new Cyledex.Drawing.Font(number.GetFont(), number.GetFormat()), number.GetForeground(), number.GetForeground(), number.GetAbsoluteX() + number.GetNumberOffset(), number.GetAbsoluteY() + number.GetVerticalExtent() - number.GetDescent(), false);
		}
	}

	/// <summary>
	/// Draws a leader for normal and absolute-position tabs that have one; an unrecognised leader
	/// value throws. Every tab, with or without a leader, then gets an empty-space string covering
	/// its width, placed so that it ends at the element's X.
	/// </summary>
	private void DrawTab(TextElement tab)
	{
		char ch;
		TabKind tabKind = tab.GetTabKind();
		switch (tabKind)
		{
			case TabKind.NormalTab:
				if (tab.GetLeader() != TabStopLeader.None)
				{
					switch (tab.GetLeader())
					{
						case TabStopLeader.Dot:
							ch = '.';
							break;
						case TabStopLeader.Hyphen:
							ch = '-';
							break;
						case TabStopLeader.Underscore:
							ch = '_';
							break;
						default:
							throw new Exception(string.Format(ResourceStrings.GetString(1626261590), tab.GetLeader()));
					}
					this.DrawTabLeader(tab, ch);
				}
				break;

			case TabKind.AbsolutePositionTab:
				AbsolutePositionTab absoluteTab = (AbsolutePositionTab)tab.GetElement();
				if (absoluteTab.Leader != AbsolutePositionTabLeader.None)
				{
					switch (absoluteTab.Leader)
					{
						case AbsolutePositionTabLeader.Dot:
							ch = '.';
							break;
						case AbsolutePositionTabLeader.Hyphen:
							ch = '-';
							break;
						case AbsolutePositionTabLeader.MiddleDot:
							ch = '·';
							break;
						case AbsolutePositionTabLeader.Underscore:
							ch = '_';
							break;
						default:
							throw new Exception(string.Format(ResourceStrings.GetString(1626261590), tab.GetLeader()));
					}
					this.DrawTabLeader(tab, ch);
				}
				break;
		}
		this.builder.DrawEmptySpaceString(tab.GetTabWidth(), new Cyledex.Drawing.Font(tab.GetFont(), tab.GetFormat()), tab.GetForeground(), tab.GetAbsoluteX() - tab.GetTabWidth(), tab.GetAbsoluteY() + tab.GetVerticalExtent() - tab.GetDescent(), false);
	}

	/// <summary>
	/// Fills the tab with repeated leader characters. A 2.2 pt inset is kept on each side unless
	/// the tab width minus 4.4 is shorter than two characters. For example, a 50 pt tab with 2.5 pt
	/// dots gives (50 − 4.4) / 2.5 = 18.24, so 18 dots are drawn.
	/// </summary>
	private void DrawTabLeader(TextElement tab, char ch)
	{
		double width = FontMetrics.MeasureText(ch.ToString(), tab.GetFont());
		double padding = tab.GetTabWidth() - 4.4 < 2 * width ? 0 : 2.2;
		int iCount = (int)Math.Floor((tab.GetTabWidth() - 2 * padding) / width);
		if (iCount > 0 && tab.GetFont().Size > 0)
		{
			this.builder.DrawString(new string(ch, iCount), new Cyledex.Drawing.Font(tab.GetFont(), tab.GetFormat()), tab.GetForeground(), tab.GetForeground(), tab.GetAbsoluteX() - padding, tab.GetAbsoluteY() + tab.GetVerticalExtent() - tab.GetDescent(), true);
		}
	}

	/// <summary>
	/// Rotation is in degrees and is applied around the picture's centre. Every exit path clears
	/// the rotation again, pairing it with SetRotateTransform. The image is inset by the visible
	/// outline width on every side so the border drawn afterwards does not cover it.
	/// </summary>
	private void DrawPicture(PictureLayout pictureBox)
	{
		double outlineWidth;
		Picture picture = (Picture)pictureBox.GetElement();
		LayoutRect rect = pictureBox.GetLayoutRect();
		double x = rect.GetLeft();
		double y = rect.GetTop();
		double width = rect.GetWidth();
		double height = rect.GetHeight();
		double rotation;
		if (picture.TryGetValue(ShapeBase.RotationProperty, out rotation) && rotation != 0)
		{
			this.builder.SetRotateTransform(rotation * Math.PI / 180, x + (width / 2), y + (height / 2));
		}
		this.DrawShapeFill(pictureBox);
		outlineWidth = picture.HasValue(ShapeBase.OutlineProperty) && picture.Outline != null && picture.Outline.HasVisibleOutline() ? picture.Outline.Width.Points : 0;
		ImageData imageData = picture.ImageData;
		// When there is no image data, a placeholder is drawn instead and the border is skipped.
		if (imageData == null)
		{
			this.DrawMissingImage(x + outlineWidth, y + outlineWidth, width - 2 * outlineWidth, height - 2 * outlineWidth);
			if (rotation != 0)
				this.builder.ClearRotateTransform();
			return;
		}
		// This is the same hash-code string that GetImageInfo uses as its cache key.
		string imageKey = imageData.GetHashCode().ToString();
		ImageInfo imageInfo = this.GetImageInfo(picture, imageData);
		// A null result means the bytes could not be decoded, and the placeholder is drawn
		// instead.
		if (imageInfo == null)
		{
			this.DrawMissingImage(x + outlineWidth, y + outlineWidth, width - 2 * outlineWidth, height - 2 * outlineWidth);
			if (rotation != 0)
				this.builder.ClearRotateTransform();
			return;
		}
		this.builder.DrawImage(imageInfo, imageKey, x + outlineWidth, y + outlineWidth, width - 2 * outlineWidth, height - 2 * outlineWidth);
		this.DrawPictureBorder(pictureBox);
		if (rotation != 0)
		{
			this.builder.ClearRotateTransform();
		}
	}

	/// <summary>
	/// Builds the drawable bytes from the image data in stages: decode to detect the format, turn
	/// WMF/EMF and BMP into PNG, apply the crop, then apply transparency. A cache hit returns the
	/// stored result unchanged, including whatever crop and transparency were applied when it was
	/// first built.
	/// </summary>
	private ImageInfo GetImageInfo(Picture picture, ImageData imageData)
	{
		String hashCode = imageData.GetHashCode().ToString();
		ImageInfo realImageInfo;
		if (imageCache != null && imageCache.TryGetValue(hashCode, out realImageInfo)) return realImageInfo;

		byte[] data = imageData.GetBytes();

		bool isJpeg;
		using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
		{
			System.Drawing.Image image;
			try
			{
				// When decoding fails the method returns null without caching, so the same data is
				// tried again the next time it is drawn.
				image = System.Drawing.Image.FromStream(stream, false, false);
			}
			catch
			{
				return null;
			}

			// The format is remembered so a cropped JPEG is re-encoded as JPEG, while every other
			// format is re-encoded as PNG.
			isJpeg = image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg);

			if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Wmf)
				|| image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Emf))
			{
				data = ConvertMetafileToPng(data);
			}
			else if (image.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Bmp))
			{
				// BMP bytes are re-encoded as PNG through the WPF encoder.
				var encoder = new PngBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(new MemoryStream(data)));
				using (var ms = new MemoryStream())
				{
					encoder.Save(ms);
					data = ms.ToArray();
				}
			}
		}

		// Crop values are percentages of the pixel size on each side. Negative values are clamped
		// to 0 and written back into the image data itself.
		if (imageData.CropLeft != 0d || imageData.CropTop != 0d || imageData.CropRight != 0d || imageData.CropBottom != 0d)
		{
			// data must be cropped
			var ms = new MemoryStream(data);
			var source = new BitmapImage();
			source.BeginInit();
			source.StreamSource = ms;

			try
			{
				source.EndInit();
			}
			catch (System.NotSupportedException e)
			{
				// Data that WPF cannot decode is rethrown as NotSupportedException, with the
				// original exception as the inner one.
				throw new System.NotSupportedException(string.Format(ResourceStrings.GetString(1626261517)), e);
			}

			BitmapSource source2 = source;

			if (imageData.CropLeft < 0d)
				imageData.CropLeft = 0d;

			if (imageData.CropTop < 0d)
				imageData.CropTop = 0d;

			if (imageData.CropRight < 0d)
				imageData.CropRight = 0d;

			if (imageData.CropBottom < 0d)
				imageData.CropBottom = 0d;

			// For example, a 400 px wide image with 10 % cropped on the left and 25 % on the right
			// gives cropX = 40 and cropWidth = 400 − 40 − 100 = 260.
			var cropX = (int)(source2.PixelWidth * imageData.CropLeft / 100);
			var cropY = (int)(source2.PixelHeight * imageData.CropTop / 100);
			var cropWidth = source2.PixelWidth - cropX - (int)(source2.PixelWidth * imageData.CropRight / 100);
			var cropHeight = source2.PixelHeight - cropY - (int)(source2.PixelHeight * imageData.CropBottom / 100);
			source2 = new CroppedBitmap(source2, new System.Windows.Int32Rect(cropX, cropY, cropWidth, cropHeight));

			if (isJpeg)
			{
				var encoder = new JpegBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(source2));
				encoder.QualityLevel = 100; // maximum quality
				using (MemoryStream cmprs = new MemoryStream())
				{
					encoder.Save(cmprs);
					data = cmprs.ToArray();
				}
			}
			else
			{
				var encoder = new PngBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(source2));
				using (MemoryStream cmprs = new MemoryStream())
				{
					encoder.Save(cmprs);
					data = cmprs.ToArray();
				}
			}
		}

		double imageAlpha;
		// Only a positive transparency value changes the bytes.
		if (picture.TryGetValue(Picture.TransparencyProperty, out imageAlpha) &&
			imageAlpha > 0)
		{
			data = ImageInspector.ReduceOpacity(data, imageAlpha);
		}

		if (imageCache == null)
		{
			imageCache = new Dictionary<string, ImageInfo>();
		}

		var result = new ImageInfo(data);

		// Add cannot collide here, because the lookup at the top already ruled out an existing
		// entry for this key.
		imageCache.Add(hashCode, result);
		return result;
	}

	/// <summary>
	/// Placeholder: a grey box with a 0.3 pt black outline, a black square of 80 % of the shorter
	/// side centred inside it, and a red X of 60 % of that square. For a 100 × 50 box the square is
	/// 40 pt and the X is 24 pt.
	/// </summary>
	private void DrawMissingImage(double x, double y, double width, double height)
	{
		this.builder.DrawRectangle(new SolidColorBrush(Color.FromRgb(200, 200, 200)), Brushes.Black, 0.3, x, y, width, height);

		double leg = (width < height ? width : height) * 0.8;
		double left = x + (width - leg) / 2.0;
		double top = y + (height - leg) / 2.0;
		this.builder.DrawRectangle(Brushes.Black, left, top, leg, leg);
		double xArrowWidth = leg * 0.6;
		double margin4Arrow = xArrowWidth * 0.4;
		left = x + (width - xArrowWidth) / 2.0;
		top = y + (height - xArrowWidth) / 2.0;
		// The second argument, 40 % of the X's size, is passed as the line width.
		this.builder.DrawLine(Brushes.Red, margin4Arrow, left, top, left + xArrowWidth, top + xArrowWidth);
		this.builder.DrawLine(Brushes.Red, margin4Arrow, left, top + xArrowWidth, left + xArrowWidth, top);
	}

	/// <summary>
	/// Effects are drawn before the geometry so the shape covers its shadow and glow. The geometry
	/// is only drawn when there is an outline brush or a fill. Text content is clipped to the
	/// shape's text area and rendered through RenderBoxes, and the rotation set at the start is
	/// cleared at the end.
	/// </summary>
	private void DrawShape(ShapeLayout shapeBox)
	{
		Shape shape = (Shape)shapeBox.GetElement();
		LayoutRect rect = shapeBox.GetLayoutRect();
		double x = rect.GetLeft();
		double y = rect.GetTop();
		double width = rect.GetWidth();
		double height = rect.GetHeight();
		double rotation;
		if (shape.TryGetValue(ShapeBase.RotationProperty, out rotation) && rotation != 0)
		{
			this.builder.SetRotateTransform(rotation * Math.PI / 180, x + (width / 2), y + (height / 2));
		}
		Shape target = (Shape)shapeBox.GetElement();
		bool flipHorizontal = target.FlipOrientation == FlipOrientation.Horizontal || target.FlipOrientation == FlipOrientation.Both;
		bool flipVertical = target.FlipOrientation == FlipOrientation.Vertical || target.FlipOrientation == FlipOrientation.Both;
		Brush outlineBrush;
		double outlineWidth;
		if (target.HasValue(ShapeBase.OutlineProperty))
		{
			outlineBrush = target.Outline.Brush;
			outlineWidth = target.Outline.Width.Points;
		}
		else
		{
			outlineBrush = null;
			outlineWidth = 0;
		}
		ShapeOutline outline;
		ShapeBorderDashType dashType;
		// A shape without an outline, or an outline without a dash type, falls back to the key's
		// default dash type.
		if (shape.TryGetValue(ShapeBase.OutlineProperty, out outline))
		{
			if (!outline.TryGetValue(ShapeOutline.DashTypeKey, out dashType))
			{
				dashType = ShapeOutline.DashTypeKey.GetDefaultValue();
			}
		}
		else
		{
			dashType = ShapeOutline.DashTypeKey.GetDefaultValue();
		}
		ShapeEffects effects;
		if (shape.TryGetValue(ShapeBase.EffectsProperty, out effects) && effects != null)
		{
			this.DrawShapeEffects(shape, effects, flipHorizontal, flipVertical, x, y, width, height);
		}
		if (outlineBrush != null || target.Fill != null)
		{
			this.builder.DrawGeometryShape(target, target.Fill, outlineBrush, outlineWidth, dashType, flipHorizontal, flipVertical, x, y, width, height);
		}
		if (shapeBox.GetContentBounds() != null)
		{
			Padding padding;
			if (!shape.Content.TryGetValue(TextBoxContent.PaddingKey, out padding))
			{
				padding = Padding.None;
			}
			Margin margin;
			if (!shape.Content.TryGetValue(TextBoxContent.TextMarginKey, out margin))
			{
				margin = Margin.None;
			}
			Bounds textCanvas = shapeBox.GetContentBounds();
			// The content bounds sit on the page at the shape's text area.
			textCanvas.SetLeft(x + margin.Left.Points + padding.Left.Points);
			textCanvas.SetTop(y + margin.Top.Points + padding.Top.Points);
			// The clip starts back at the content's left and top minus the margin and padding. Its
			// width adds the left insets to the content width, and its height is the shape's
			// height less the top and bottom stroke margins, never below 0.
			double clipWidth = textCanvas.GetWidth() + margin.Left.Points + padding.Left.Points;
			double clipHeight = height - shape.GetStrokeMargin().Top.Points - shape.GetStrokeMargin().Bottom.Points;
			if (clipHeight < 0)
			{
				clipHeight = 0;
			}
			this.builder.SetClipRegion(textCanvas.ToPageX(0) - margin.Left.Points - padding.Left.Points, textCanvas.ToPageY(0) - margin.Top.Points - padding.Top.Points, clipWidth, clipHeight, false);
			// Content boxes rendered here use the content bounds repositioned just above, so their
			// absolute positions follow the shape.
			this.RenderBoxes(shapeBox.GetContent());
			this.builder.ClearClipRegion();
		}
		if (rotation != 0d)
		{
			this.builder.ClearRotateTransform();
		}
	}

	/// <summary>
	/// Only solid fills are painted here; any other brush draws nothing. The rectangle is offset by
	/// the outline width at its top-left and sized to the shape's own width and height.
	/// </summary>
	private void DrawShapeFill(ChildItem box)
	{
		ShapeBase shape = (ShapeBase)box.GetElement();
		double outlineWidth = shape.Outline == null ? 0 : shape.Outline.Width.Points;
		if (shape.Fill != null && shape.Fill is SolidColorBrush)
		{
			Color fillColor = ((SolidColorBrush)shape.Fill).Color;
			this.builder.DrawRectangle(fillColor, box.GetAbsoluteX() + outlineWidth, box.GetAbsoluteY() + outlineWidth, shape.Width.Points, shape.Height.Points);
		}
	}

	private void DrawPictureBorder(PictureLayout pictureBox)
	{
		Picture picture = (Picture)pictureBox.GetElement();
		// The border is drawn only for a positive outline width with a solid brush, and it is
		// drawn over the image.
		if (picture.GetOutlineWidth() > 0 && picture.Outline.Brush != null && picture.Outline.Brush is SolidColorBrush)
		{
			Color colorArg = ((SolidColorBrush)picture.Outline.Brush).Color;
			LayoutRect rect = pictureBox.GetLayoutRect();
			this.builder.DrawBorder(colorArg, rect.GetLeft(), rect.GetTop(), rect.GetWidth(), rect.GetHeight(), picture.GetOutlineWidth(), picture.Outline.JointType);
		}
	}

	/// <summary>
	/// The clickable area grows by half the outline width on each side. For example, a 100 pt wide
	/// shape with a 2 pt outline gets an area from x − 1 that is 102 pt wide. The area is added
	/// while the shape's rotation is applied.
	/// </summary>
	private void AddLinkedShapeHyperlink(FloatingShapeAnchor linkedShapeBox)
	{
		ShapeBase shape = (ShapeBase)linkedShapeBox.GetLayout().GetElement();
		double outlineWidth;
		LayoutRect rect = linkedShapeBox.GetLayout().GetLayoutRect();
		double x = rect.GetLeft();
		double y = rect.GetTop();
		double width = rect.GetWidth();
		double height = rect.GetHeight();
		double rotation;
		if (shape.TryGetValue(ShapeBase.RotationProperty, out rotation) && rotation != 0)
		{
			this.builder.SetRotateTransform(rotation * Math.PI / 180, x + (width / 2), y + (height / 2));
		}
		outlineWidth = shape.HasValue(ShapeBase.OutlineProperty) && shape.Outline != null && shape.Outline.HasVisibleOutline() ? shape.Outline.Width.Points : 0;

		this.AddHyperlink(x - outlineWidth / 2, y - outlineWidth / 2, width + outlineWidth, height + outlineWidth);
		if (rotation != 0)
		{
			this.builder.ClearRotateTransform();
		}
	}

	private void AddHyperlink(double x, double y, double width, double height)
	{
		// Peek takes the innermost active field result, so callers must only call this while the
		// stack is non-empty.
		HyperlinkInfo link = this.hyperlinkTracker.GetHyperlinkStack().Peek();
		this.builder.AddHyperlink(link,
			x,
			y,
			width,
			height);
	}

	/// <summary>
	/// Draws each line highlight as a filled rectangle, the same way RenderLine does.
	/// </summary>
	private void DrawShadedRects(LineBox line)
	{
		foreach (HighlightElement shadedRect in line.GetDecorations())
		{
			this.builder.DrawRectangle(shadedRect.GetBrush(), shadedRect.GetAbsoluteX(), shadedRect.GetAbsoluteY(), shadedRect.GetHorizontalExtent(), shadedRect.GetVerticalExtent());
		}
	}

	/// <summary>
	/// Left and right borders sit just outside the canvas and run its full height. Top and bottom
	/// borders extend by the left and right widths to cover the corners. For example, a canvas at x
	/// 50 and 200 wide with borders of 1 left and 2 right gets a top border from 49 that is 203
	/// wide.
	/// </summary>
	private void DrawBorders(SegmentFrame canvas)
	{
		Border? nullableBorder;
		double leftWidth = 0;
		// left border
		nullableBorder = canvas.GetLeftBorder();
		if (nullableBorder.HasValue)
		{
			Border left = nullableBorder.Value;
			leftWidth = left.Width.Points;
			double x = canvas.GetAbsoluteX() - left.Width.Points;
			double y = canvas.GetAbsoluteY();
			double width = left.Width.Points;
			double height = canvas.GetHeight();

			this.DrawBorderLine(left, x, y, width, height, true);
		}

		double rightWidth = 0;
		// right border
		nullableBorder = canvas.GetRightBorder();
		if (nullableBorder.HasValue)
		{
			Border right = nullableBorder.Value;
			rightWidth = right.Width.Points;
			double x = canvas.GetAbsoluteX() + canvas.GetWidth();
			double y = canvas.GetAbsoluteY();
			double width = right.Width.Points;
			double height = canvas.GetHeight();

			this.DrawBorderLine(right, x, y, width, height, true);
		}

		// top border
		nullableBorder = canvas.GetTopBorder();
		if (nullableBorder.HasValue)
		{
			Border top = nullableBorder.Value;
			double x = canvas.GetAbsoluteX() - leftWidth;
			double y = canvas.GetAbsoluteY() - top.Width.Points;
			double width = canvas.GetWidth() + leftWidth + rightWidth;
			double height = top.Width.Points;

			this.DrawBorderLine(top, x, y, width, height, false);
		}

		// bottom border
		nullableBorder = canvas.GetBottomBorder();
		if (nullableBorder.HasValue)
		{
			Border bottom = nullableBorder.Value;
			double x = canvas.GetAbsoluteX() - leftWidth;
			double y = canvas.GetAbsoluteY() + canvas.GetHeight();
			double width = canvas.GetWidth() + leftWidth + rightWidth;
			double height = bottom.Width.Points;

			this.DrawBorderLine(bottom, x, y, width, height, false);
		}
	}

	/// <summary>
	/// A dashed border becomes 3 pt dashes repeated every 5 pt, with the last dash cut to the
	/// length that remains; a 12 pt run gets dashes at 0, 5 and 10, of lengths 3, 3 and 2. Any
	/// other style becomes one solid rectangle.
	/// </summary>
	private void DrawBorderLine(Border border, double x, double y, double width, double height, bool vertical)
	{
		if (border.Style == BorderStyle.Dashed)
		{
			double from = vertical ? height : width;
			double curr = vertical ? y : x;
			while (from > 0)
			{
				double dashLength = from > 3 ? 3 : from;
				if (vertical)
				{
					this.builder.DrawRectangle(border.Color, x, curr, width, dashLength);
				}
				else
				{
					this.builder.DrawRectangle(border.Color, curr, y, dashLength, height);
				}
				curr += 5;
				from -= 5;
			}
		}
		else
		{
			this.builder.DrawRectangle(border.Color, x, y, width, height);
		}
	}

	private void DrawCheckBox(CheckBoxElement checkBoxBox)
	{
		CheckBox checkBox = checkBoxBox.GetElement() as CheckBox;
		// A missing foreground falls back to black for both the box outline and the cross.
		Brush foreground = checkBoxBox.GetFormat().Foreground ?? Brushes.Black;
		double sideLength = checkBoxBox.GetHorizontalExtent();
		// The box is a square with the element's width as its side, centred vertically in the
		// element's height.
		double verticalOffset = (checkBoxBox.GetVerticalExtent() - sideLength) / 2.0;
		// The 0.375 inset is half of the 0.75 outline, which keeps the stroke inside the element's
		// bounds.
		var x = checkBoxBox.GetAbsoluteX() + 0.375;
		var y = checkBoxBox.GetAbsoluteY() + 0.375 + verticalOffset;
		var width = checkBoxBox.GetHorizontalExtent() - 0.75;
		var height = checkBoxBox.GetVerticalExtent() - 0.75 - 2 * verticalOffset;

		this.builder.DrawRectangle(Brushes.White, foreground, 0.75, x, y, width, height);

		// A checked box gets two diagonals 0.525 pt thick.
		if (checkBox.IsChecked)
		{
			this.builder.DrawLine(foreground, 0.5249999999999999, x, y, (x + width), (y + height));
			this.builder.DrawLine(foreground, 0.5249999999999999, (x + width), y, x, (y + height));
		}
	}

	/// <summary>
	/// Cells render first so that row borders paint over cell backgrounds. A row with a frame draws
	/// frame borders. Otherwise each border line is drawn on its own, treated as vertical when it
	/// is taller than it is wide.
	/// </summary>
	private void RenderRow(TableSegment row)
	{
		this.builder.SuspendClipRegion();
		this.RenderBoxes(row.GetCells().Cast<ChildItem>().ToArray());
		if (row.GetFrame() != null)
		{
			this.DrawBorders(row.GetFrame());
		}
		else
		{
			for (int i = 0; i < row.GetBorderLines().Count; i++)
			{
				BorderLine borderLine = row.GetBorderLines()[i];
				this.DrawBorderLine(borderLine.GetBorder(), borderLine.GetAbsoluteX(), borderLine.GetAbsoluteY(), borderLine.GetHorizontalExtent(), borderLine.GetVerticalExtent(), borderLine.GetVerticalExtent() > borderLine.GetHorizontalExtent());
			}
		}
		this.builder.ClearClipRegion();
	}

	/// <summary>
	/// Only a solid, non-transparent background is painted. Content is clipped to the cell. Borders
	/// are drawn after the clip is cleared because DrawBorders places them outside the cell's
	/// bounds.
	/// </summary>
	private void RenderCell(CellFragment cell)
	{
		SolidColorBrush backColor;
		backColor = cell.GetCellFormat().Background as SolidColorBrush;
		if (backColor != null && backColor.Color != Colors.Transparent && backColor != null)
		{
			this.builder.DrawRectangle(backColor.Color, cell.GetAbsoluteX(), cell.GetAbsoluteY(), cell.GetHorizontalExtent(), cell.GetVerticalExtent());
		}
		cell.GetContent();
		this.builder.SetClipRegion(cell.GetAbsoluteX(), cell.GetAbsoluteY(), cell.GetHorizontalExtent(), cell.GetVerticalExtent(), false);
		if (cell.GetContent() != null)
		{
			TableCellTextDirection textDir = cell.GetCellFormat().TextDirection;

			if (textDir != TableCellTextDirection.LeftToRight)
			{
				double centerX = cell.GetAbsoluteX() + cell.GetHorizontalExtent() / 2.0;
				double centerY = cell.GetAbsoluteY() + cell.GetVerticalExtent() / 2.0;
				// BottomToTop rotates by 3π/2 (4.712…); every other non-left-to-right direction
				// rotates by π/2. The rotation is around the cell's centre.
				double angleRad = (textDir == TableCellTextDirection.BottomToTop ? 4.71238898038469 : Math.PI / 2.0);

				this.builder.SetRotateTransform(angleRad, centerX, centerY);
			}

			this.RenderBoxes(cell.GetItems());

			if (textDir != TableCellTextDirection.LeftToRight)
			{
				this.builder.ClearRotateTransform();
			}
		}
		this.builder.ClearClipRegion();
		if (cell.GetFrame() != null)
			this.DrawBorders(cell.GetFrame());
	}

	/// <summary>
	/// Wraps the stream overload around byte arrays and returns whatever PNG bytes were written.
	/// </summary>
	public static byte[] ConvertMetafileToPng(byte[] emfData)
	{
		using (var sourceStream = new MemoryStream(emfData))
		using (var resultStream = new MemoryStream())
		{
			ConvertMetafileToPng(sourceStream, resultStream);
			return resultStream.ToArray();
		}
	}

	/// <summary>
	/// Draws the metafile onto a bitmap of its own pixel size and resolution and saves that as PNG.
	/// Any exception is caught, so callers get no error and the output stream may be left empty.
	/// </summary>
	public static void ConvertMetafileToPng(Stream sourceStream, Stream resultStream)
	{
		try
		{
			using (System.Drawing.Imaging.Metafile sourceImage = new System.Drawing.Imaging.Metafile(sourceStream))
			using (System.Drawing.Bitmap targetImage = new System.Drawing.Bitmap(sourceImage.Width, sourceImage.Height))
			{
				targetImage.SetResolution(sourceImage.HorizontalResolution, sourceImage.VerticalResolution);
				using (System.Drawing.Graphics gr = System.Drawing.Graphics.FromImage(targetImage))
				{
					gr.DrawImage(sourceImage, 0, 0);
				}

				targetImage.Save(resultStream, System.Drawing.Imaging.ImageFormat.Png);
			}
		}
		catch
		{
			// do nothing
		}
	}

	/// <summary>
	/// The shadow is drawn before the glow, so the glow paints over it. A missing or null effect is
	/// skipped.
	/// </summary>
	public void DrawShapeEffects(Shape shape, ShapeEffects effects, bool flipHorizontal, bool flipVertical, double x, double y, double width, double height)
	{
		OuterShadowEffect shadow;
		if (effects.TryGetValue(ShapeEffects.OuterShadowKey, out shadow) && shadow != null)
		{
			this.DrawOuterShadow(shape, shadow, flipHorizontal, flipVertical, x, y, width, height);
		}
		GlowEffect glow;
		if (effects.TryGetValue(ShapeEffects.GlowKey, out glow) && glow != null)
		{
			this.DrawGlow(shape, glow, flipHorizontal, flipVertical, x, y, width, height);
		}
	}

	/// <summary>
	/// Encodes the bitmap as PNG and draws it. Each call gets a new GUID as its image key, so
	/// repeated bitmaps are not shared.
	/// </summary>
	private void DrawBitmap(RenderTargetBitmap bitmap, double x, double y, double width, double height)
	{
		PngBitmapEncoder enc = new PngBitmapEncoder();
		enc.Frames.Add(BitmapFrame.Create(bitmap));
		byte[] data;
		using (var stream = new MemoryStream())
		{
			enc.Save(stream);
			data = stream.ToArray();
		}
		ImageInfo imageInfo = new ImageInfo(data);
		this.builder.DrawImage(imageInfo, Guid.NewGuid().ToString(), x, y, width, height);
	}
}
