/*
 * Renders laid-out pages into one raster image per page by implementing IBuilder. BeginPage opens
 * a RecordSet sized by the canvas times the scale options, puts a CanvasRenderer on it, applies
 * the scale and paints the background. The drawing, clip and transform calls that follow all go
 * through that renderer. EndPage serializes the record set into a PageImage on the result. Clip
 * and transform setters push renderer state that the Clear methods pop. Shape paths are turned
 * into GeometryPath objects by evaluating their formula arguments against the shape box.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Shapes.Expressions;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Documents.Saving.FixedDocument;
using Cyledex.Toolkit.Fonts;
using Path = Cyledex.Toolkit.Documents.Shapes.Path;
using Font = Cyledex.Toolkit.Fonts.Font;
using FontStyle = Cyledex.Toolkit.Fonts.FontStyle;
using Color = Cyledex.Toolkit.Documents.Color;

internal sealed class FixedDocumentImageBuilder : IBuilder
{
	private Document _document;
	private SaveAsImageResult _saveAsImageResult;
	private ImageSaveOptions _options;

	/// <summary>
	/// Canvas of the page now open; EndPage takes the page index, section page index and starting
	/// section from it.
	/// </summary>
	private PageCanvas _pageCanvas;

	/// <summary>
	/// Renderer for the current page, replaced by each BeginPage; every drawing call uses it, so
	/// none may come before the first BeginPage.
	/// </summary>
	private CanvasRenderer _graphics2D;
	/// <summary>
	/// Recording surface behind the renderer; EndPage saves it as the page's image bytes.
	/// </summary>
	private RecordSet _recordSet;

	public FixedDocumentImageBuilder(Document document, SaveAsImageResult saveAsImageResult, ImageSaveOptions options)
	{
		_document = document;
		_saveAsImageResult = saveAsImageResult;
		_options = options;
	}

	#region IBuilder Members

	public void BeginDocument()
	{
	}
	public void EndDocument()
	{
	}
	public void BeginPage(PageCanvas canvas)
	{
		_pageCanvas = canvas;

		// The surface is sized in output units, e.g. a 600-wide canvas at ScaleX 1.5 gives a
		// 900-wide surface.
		double pageWidth = canvas.Width * _options.ScaleX;
		double pageHeight = canvas.MaxHeight * _options.ScaleY;

		_recordSet = RecordSet.Create(Length2.FromValue(pageWidth), Length2.FromValue(pageHeight));

		_graphics2D = CanvasRenderer.Create(_recordSet);
		// Later coordinates arrive in canvas units; this transform maps them onto the scaled
		// surface.
		_graphics2D.AddScaleTransform(_options.ScaleX, _options.ScaleY);

		Brush backBrush;

		// The document background wins and DefaultPageBackground is used only when the document
		// has none; if both are missing, backBrush stays null and CreateBrush turns it into a
		// transparent brush.
		if (!_document.TryGetValue3<Brush>(Document.BackgroundProperty, out backBrush) &&
		    _options.DefaultPageBackground != null)
		{
			backBrush = _options.DefaultPageBackground;
		}

		DrawRectangle(backBrush, 0, 0, pageWidth, pageHeight);
	}
	public void EndPage()
	{
		// One image per BeginPage/EndPage pair is appended to the result, tagged with the open
		// canvas's page and section indices.
		MemoryStream memStream = new MemoryStream();
		_recordSet.Save(memStream);
		byte[] imageData = memStream.ToArray();
		var pageImage = new PageImage(_pageCanvas.PageIndex, _pageCanvas.SectionPageIndex,
			_pageCanvas.StartingSection, imageData);
		_saveAsImageResult.AddPageImage(pageImage);
	}

	public void AddBookmark(string bookmarkName, OutlineLevel asHeaderLevel)
	{
	}

	public void DrawLine(Brush brush, double lineStrikeWidth, double startX, double startY, double endX, double endY)
	{
		//Create a pen based on lineStrikeWidht and brush
		Pen2 pen = CreatePen(brush, lineStrikeWidth, ShapeBorderDashType.Solid);

		_graphics2D.DrawLine(pen, (float) startX, (float) startY, (float) endX, (float) endY);
	}

	public void DrawRectangle(Brush backgroundBrush, double x, double y, double width, double height)
	{
		_graphics2D.FillRectangle(CreateBrush(backgroundBrush, new RectF()), (float) x,
			(float) y, (float) width, (float) height);
	}

	public void DrawRectangle(Brush backgroundBrush, Brush borderBrush, double borderWidth, double x, double y,
		double width, double height)
	{
		// The fill is painted before the outline so the border lies on top; a zero borderWidth
		// gives a transparent pen from CreatePen.
		_graphics2D.FillRectangle(CreateBrush(backgroundBrush, new RectF()), (float) x,
			(float) y, (float) width, (float) height);

		//Create a pen based on lineStrikeWidht and brush
		Pen2 pen = CreatePen(borderBrush, borderWidth, ShapeBorderDashType.Solid);

		_graphics2D.DrawRectangle(pen, (float) x, (float) y, (float) width, (float) height);
	}

	public void DrawGeometryShape(
		Shape shape,
		Brush backBrush,
		Brush borderBrush,
		double borderWidth,
		ShapeBorderDashType borderDash,
		bool flipHorizontally,
		bool flipVertically,
		double shapeX,
		double shapeY,
		double shapeWidth,
		double shapeHeight)
	{
		// A shape without paths draws nothing.
		if (shape.Paths == null)
			return;

		foreach (var path in shape.Paths)
		{
			// Each path is converted and painted on its own, so fill and stroke are decided per
			// path.
			GeometryPath pathGeometry = ApplyShapePathSegments(path, shape, flipHorizontally,
				flipVertically, shapeX, shapeY, shapeWidth, shapeHeight);

			Pen2 pen = null;

			// A stroke is drawn only when the path asks for one and a border brush exists.
			if (path.HasStroke && borderBrush != null)
			{
				pen = CreatePen(borderBrush, borderWidth, borderDash);
			}

			// RenderingHelper picks this path's fill from backBrush; null leaves the path
			// unfilled.
			Brush fillBrush = RenderingHelper.GetGraphicsPathFillFromShapeFill(path, backBrush);
			if (fillBrush != null)
			{
				// The shape bounds are passed so a gradient fill is laid across the shape box.
				_graphics2D.FillPath(CreateBrush(fillBrush,
						new RectF((float) shapeX, (float) shapeY, (float) shapeWidth,
							(float) shapeHeight)),
					pathGeometry);
			}

			if (pen != null)
			{
				_graphics2D.DrawPath(pen, pathGeometry);
			}
		}
	}

	public void DrawBorder(Brush borderBrush, double x, double y, double width, double height, double borderWidth,
		ShapeBorderJointType joinType)
	{
		// The clip is built from four strips: left and right span the full height, top and bottom
		// run between them. For x=0, y=0, width=100, height=50, borderWidth=4 they are (0,0,4,50),
		// (4,0,92,4), (96,0,4,50) and (4,46,92,4).
		GeometryPath penPath = new GeometryPath();
		penPath.AddRectangle(new RectF(
			(float) x,
			(float) y,
			(float) borderWidth,
			(float) height));

		penPath.AddRectangle(new RectF(
			(float) (x + borderWidth),
			(float) y,
			(float) (width - borderWidth * 2.0),
			(float) borderWidth));

		penPath.AddRectangle(new RectF(
			(float) (x + width - borderWidth),
			(float) y,
			(float) borderWidth,
			(float) height));

		penPath.AddRectangle(new RectF(
			(float) (x + borderWidth),
			(float) (y + height - borderWidth),
			(float) (width - borderWidth * 2.0),
			(float) borderWidth));

		// State is saved so RestoreState at the end removes the frame clip again.
		_graphics2D.SaveState();
		_graphics2D.SetClip(penPath);

		switch (joinType)
		{
			case ShapeBorderJointType.Round:
				// Filling the whole rectangle leaves exactly the clipped frame, with square outer
				// corners.
				_graphics2D.FillRectangle(
					CreateBrush(borderBrush, new RectF()),
					(float) x,
					(float) y,
					(float) width,
					(float) height);
				break;
			case ShapeBorderJointType.Bevel:
				// Bevel fills an octagon whose corners are cut by half the border width, so the
				// clip keeps a frame with cut outer corners; with borderWidth 4 each corner loses
				// a 2-by-2 triangle.
				double cutSize = borderWidth / 2.0;
				GeometryPath bevelPath = new GeometryPath();

				bevelPath.AddLines(new PointF2[]
				{
					new PointF2((float) x, (float) (y + height - cutSize)),
					new PointF2((float) x, (float) (y + cutSize)),
					new PointF2((float) (x + cutSize), (float) y),
					new PointF2((float) (x + width - cutSize), (float) y),
					new PointF2((float) (x + width), (float) (y + cutSize)),
					new PointF2((float) (x + width), (float) (y + height - cutSize)),
					new PointF2((float) (x + width - cutSize), (float) (y + height)),
					new PointF2((float) (x + cutSize), (float) (y + height))
				});

				_graphics2D.FillPath(
					CreateBrush(borderBrush, new RectF()),
					bevelPath);
				break;
			default:
				// Any other join value fills like Round.
				_graphics2D.FillRectangle(
					CreateBrush(borderBrush, new RectF()),
					(float) x,
					(float) y,
					(float) width,
					(float) height);
				break;
		}

		_graphics2D.RestoreState();
	}

	public void SetClipRegion(double x, double y, double width, double height, bool addInitialParagraphSpace = false)
	{
		// Pushes renderer state; ClearClipRegion pops it again.
		_graphics2D.SaveState();
		_graphics2D.SetClip(new RectF((float) x, (float) y, (float) width, (float) height));
	}

	public void SetClipRegion(List<Path> paths, Path startingAdditionalPath, Shape shape, double x, double y, double width,
		double height, bool addInitialParagraphSpace = false)
	{
		// A copy, so adding the extra path below leaves the caller's list unchanged.
		var path = new List<Path>(paths);

		if (addInitialParagraphSpace)
		{
			// When addInitialParagraphSpace is set, a square from -100000 to 100000 in path
			// coordinates is added to the clip geometry; ApplyDrawingPath maps it through the
			// shape's scale and offset like the other paths.
			Path dummy = new Path();
			dummy.StartingPointX = Argument.Literal(-100000d);
			dummy.StartingPointY = Argument.Literal(-100000d);

			dummy.Segments.Add(new LineToSegment(Argument.Literal(100000d), Argument.Literal(-100000d)));
			dummy.Segments.Add(new LineToSegment(Argument.Literal(100000d), Argument.Literal(100000d)));
			dummy.Segments.Add(new LineToSegment(Argument.Literal(-100000d), Argument.Literal(100000d)));

			path.Add(dummy);
		}

		_graphics2D.SaveState();
		// Clip geometry is built without any flipping.
		_graphics2D.SetClip(ApplyDrawingPath(path, shape, false, false, x, y, width, height));
	}

	/// <summary>
	/// This and every other Clear method pop the most recent SaveState, whatever pushed it, so Set,
	/// Suspend and Clear calls must nest in last-in-first-out order.
	/// </summary>
	public void ClearClipRegion()
	{
		_graphics2D.RestoreState();
	}

	public void SuspendClipRegion()
	{
		// Pushes state and sets the clip to a 0..100000 rectangle until the matching restore.
		_graphics2D.SaveState();
		_graphics2D.SetClip(RectF.FromBounds(0d, 0d, 100000d, 100000d));
	}

	public void SetRotateTransform(double angle, double x, double y)
	{
		// angle comes in radians and is converted to degrees (Math.PI/2 becomes 90); the
		// translate, rotate and translate-back steps pivot the turn at (x, y).
		_graphics2D.SaveState();
		_graphics2D.AddTranslateTransform((float) x, (float) y);
		_graphics2D.AddRotationTransform((float) (angle * 180 / Math.PI));
		_graphics2D.AddTranslateTransform((float) -x, (float) -y);
	}

	public void ClearRotateTransform()
	{
		_graphics2D.RestoreState();
	}

	public void SetScaleAtTransform(double scaleX, double scaleY, double originalX, double originalY)
	{
		// Same push-and-pivot pattern as SetRotateTransform, scaling about (originalX, originalY);
		// ClearScaleTransform pops it.
		_graphics2D.SaveState();
		_graphics2D.AddTranslateTransform((float) originalX, (float) originalY);
		_graphics2D.AddScaleTransform((float) scaleX, (float) scaleY);
		_graphics2D.AddTranslateTransform((float) -originalX, (float) -originalY);
	}

	public void ClearScaleTransform()
	{
		_graphics2D.RestoreState();
	}

	public void DrawString(string fieldValue, Font font, Brush foregroundBrush, Brush backgroundBrush, double x, double y,
		bool drawAdditionalParagraphSpace = false)
	{
		// A Scaling other than 1 stretches the text horizontally about (x, y) for the whole call
		// and is undone at the end.
		if (font.Scaling != 1)
		{
			SetScaleAtTransform(font.Scaling, 1, x, y);
		}

		FontHandle uiFont = CreateUiFont(font, true);
		// Text without a colour is drawn in black.
		if (foregroundBrush == null)
		{
			foregroundBrush = Brushes.Black;
		}

		BrushHandle graphicsFontForeground = CreateBrush(foregroundBrush, new RectF());
		BrushHandle graphicsFontBackground = CreateBrush(backgroundBrush, new RectF());

		TextOptions renderOptions = _graphics2D.GetFactory().CreateTextOptions(drawAdditionalParagraphSpace);

		// Fast path: with no spacing and no kerning the string is drawn in one call.
		if (font.Spacing == 0 && font.Kerning == false)
		{
			DrawStringWithoutSpacing(fieldValue, font, uiFont, graphicsFontForeground, x, y, renderOptions);

			if ((font.Style & (FontStyle.Underline | FontStyle.Strikeout)) != 0)
			{
				// Dividing by Scaling offsets the active horizontal scale: a measured width of 40
				// at Scaling 2 is drawn 20 wide and stretched back to 40.
				var stringWidth = font.MeasureStringWidth(fieldValue) / font.Scaling;
				DrawStringUnderlineAndStrikeout(font, graphicsFontForeground, 
					graphicsFontBackground, x, y, stringWidth);
			}
		}
		else
		{
			// Otherwise each code point is drawn on its own; working in UTF-32 keeps a surrogate
			// pair together as one character.
			int[] codePoints = UnicodeChar.ConvertStringToUtf32CodePoints(fieldValue);

			double currentX = x;
			bool kerning = font.Kerning;
			int prevCodePoint = 0;
			for (int i = 0; i < codePoints.Length; ++i)
			{	
				// Kerning applies only between neighbouring code points; the first one, with
				// prevCodePoint still 0, gets none.
				if (kerning && prevCodePoint != 0)
					currentX += font.GetKerningDistance(prevCodePoint, codePoints[i]) / font.Scaling;

				string uChar = Char.ConvertFromUtf32(codePoints[i]);

				DrawStringWithoutSpacing(uChar, font, uiFont, graphicsFontForeground, currentX, y, renderOptions);

				double charWidth = font.MeasureStringWidth(uChar) / font.Scaling;
				// Lines are drawn per character; the helper checks the Underline and Strikeout
				// styles itself.
				DrawStringUnderlineAndStrikeout(font, graphicsFontForeground, 
					graphicsFontBackground, currentX, y, charWidth);

				prevCodePoint = codePoints[i];

				currentX += charWidth;
			}
		}

		if (font.Scaling != 1)
		{
			ClearScaleTransform();
		}
	}

	private void DrawStringWithoutSpacing(string fieldValue, Font font, FontHandle uiFont,
		BrushHandle graphicsFontForeground, double x, double y, TextOptions renderOptions)
	{
		// y is moved by the font's vertical offset before the text call.
		_graphics2D.FillText(fieldValue, uiFont, graphicsFontForeground,
			(float) x, (float) (y - font.GetVerticalOffset()), renderOptions);
	}

	private void DrawStringUnderlineAndStrikeout(Font font, BrushHandle graphicsFontForeground, BrushHandle graphicsFontBackground,
		double x, double y, double width)
	{
		double height = font.GetHeight();
		if ((font.Style & FontStyle.Underline) == FontStyle.Underline)
		{
			// Typeface metrics are in design units, and height divided by CellSpace converts them:
			// height 12, CellSpace 1200 and position 120 give 1.2, so the bar starts at y - 1.2.
			double underlinePos = height * font.Typeface.Metrics.UnderlinePosition / font.CellSpace;
			double underlineThick = height * font.Typeface.Metrics.UnderlineThickness / font.CellSpace;
			_graphics2D.FillRectangle(graphicsFontForeground,(float)x, (float)(y - underlinePos),
				(float)width, (float)underlineThick);
		}

		if ((font.Style & FontStyle.Strikeout) == FontStyle.Strikeout)
		{
			double strikoutPos = height * font.Typeface.Metrics.StrikethroughPosition / font.CellSpace;
			double strikoutThick = height * font.Typeface.Metrics.StrikethroughThickness / font.CellSpace;
			_graphics2D.FillRectangle(graphicsFontForeground,(float)x, (float)(y - strikoutPos),
				(float)width, (float)strikoutThick);
		}
	}

	public void DrawEmptySpaceString(double spaceLineWidth, Font spaceFont, Brush backgroundBrush, double x, double y,
		bool drawAdditionalParagraphSpace = false)
	{
	}
	#endregion

	public void DrawImage(ImageInfo imageInfo, string hyperlink, double actualX, double actualY, double actualWidth,
		double actualHeight)
	{
		// The image bytes are decoded from a fresh stream on every call.
		ImageHandle graphicsImage = ImageHandle.FromStream(new MemoryStream(imageInfo.Data));
		_graphics2D.DrawImage(graphicsImage, (float) actualX, (float) actualY, (float) actualWidth,
			(float) actualHeight);
	}

	public void AddHyperlink(HyperlinkInfo hyperlink, double x, double y, double width, double height)
	{
	}

	private FontHandle CreateUiFont(Font font, bool overrideUnderscoreValue)
	{
		return _graphics2D.GetFactory().CreateFont(font.FontFamily.Name, (float) font.Size, font.IsBold, font.IsItalic,
			font.IsUnderline, font.IsStrikeout);
	}

	/// <summary>
	/// Solid brushes map to their colour. Linear gradients keep only the first and last stop
	/// colours and the angle, spread over backRect, and an empty stop list makes First throw. Any
	/// other brush, null included, becomes transparent.
	/// </summary>
	private BrushHandle CreateBrush(Brush brush, RectF backRect)
	{
		if (brush is SolidColorBrush solidBrush)
		{
			return _graphics2D.GetFactory().CreateSolidBrush(solidBrush.Color.ToImageSharp());
		}

		if (brush is LinearGradientBrush linearGradientBrush)
		{
			var c1 = linearGradientBrush.GradientStops.First().Color;
			var c2 = linearGradientBrush.GradientStops.Last().Color;
			var angle = linearGradientBrush.Angle;
			return _graphics2D.GetFactory().CreateLinearGradientBrush(
				new RectF(backRect.GetX(), backRect.GetY(), backRect.GetWidth(), backRect.GetHeight()),
				c1.ToImageSharp(), c2.ToImageSharp(), angle);
		}

		return new ColorBrushHandle(NamedColors.Transparent);
	}

	/// <summary>
	/// A zero width always gives a transparent solid pen. Otherwise the dash type is mapped, with
	/// both dot kinds becoming Dot. A transparent solid colour gives a transparent solid pen, and
	/// any brush that is not solid, null included, gives a black pen.
	/// </summary>
	private Pen2 CreatePen(Brush brush, double width, ShapeBorderDashType dash)
	{
		if (width == 0)
		{
			return _graphics2D.GetFactory().CreatePen((BrushHandle) NamedColors.Transparent, (Length2) (float) width,
				DashStyleCode.Solid);
		}

		DashStyleCode dashStyle;
		switch (dash)
		{
			case ShapeBorderDashType.Dash:
				dashStyle = DashStyleCode.Dash;
				break;
			case ShapeBorderDashType.DashDot:
				dashStyle = DashStyleCode.DashDot;
				break;
			case ShapeBorderDashType.LongDashDotDot:
				dashStyle = DashStyleCode.DashDotDot;
				break;
			case ShapeBorderDashType.RoundDot:
			case ShapeBorderDashType.SquareDot:
				dashStyle = DashStyleCode.Dot;
				break;
			default:
				dashStyle = DashStyleCode.Solid;
				break;
		}

		if (brush is SolidColorBrush)
		{
			Color color = ((SolidColorBrush) brush).Color;
			if (color.IsTransparent())
			{
				return _graphics2D.GetFactory().CreatePen((BrushHandle) NamedColors.Transparent, (Length2) (float) width,
					DashStyleCode.Solid);
			}

			return _graphics2D.GetFactory().CreatePen((BrushHandle) color.ToImageSharp(), (Length2) (float) width, dashStyle);
		}
		else
		{
			return _graphics2D.GetFactory().CreatePen((BrushHandle) NamedColors.Black, (Length2) (float) width, dashStyle);
		}
	}

	/// <summary>
	/// Appends the geometry of each path in list order into one GeometryPath.
	/// </summary>
	private GeometryPath ApplyDrawingPath(
														List<Path> paths, Shape shape, 
														bool flipHorizontally,
														bool flipVertically, 
														double shapeX, double shapeY, double shapeWidth, double shapeHeight)
	{
		GeometryPath imageSharpPath = new GeometryPath();

		for (int s = 0; s < paths.Count; s++)
		{
			GeometryPath segmentPath = ApplyShapePathSegments(paths[s], shape,
				flipHorizontally, flipVertically, shapeX, shapeY, shapeWidth, shapeHeight);
			
			imageSharpPath.AddPath(segmentPath, false);
		}

		return imageSharpPath;
	}

	/// <summary>
	/// Converts one Path into geometry. Each formula argument is evaluated by
	/// FormulaExecutionEngine against the shape box, then placed on the page as shapeX + value *
	/// scaleX (likewise for y), with the scales from RenderingHelper relating path units to the
	/// shape size. currentX and currentY carry the pen position from segment to segment.
	/// </summary>
	private GeometryPath ApplyShapePathSegments(
														Path path, Shape shape,
														bool flipHorizontally,
														bool flipVertically,
														double shapeX, double shapeY, double shapeWidth, double shapeHeight)
	{
		GeometryPath geometryPath = new GeometryPath();
		geometryPath.StartFigure();

		double pathWidth, pathHeight, scaleX, scaleY;
		RenderingHelper.GetShapePathCoordinateSystemProperties(shapeWidth, shapeHeight, path,
			out pathWidth, out pathHeight, out scaleX, out scaleY);

		var engine = new FormulaExecutionEngine(shape, shapeX, shapeY, shapeWidth, shapeHeight, pathWidth, pathHeight);

		double currentX = shapeX + engine.CalculateValue(path.StartingPointX) * scaleX;
		double currentY = shapeY + engine.CalculateValue(path.StartingPointY) * scaleY;
		// When flips are requested, the start point is mirrored inside the shape box.
		RenderingHelper.FlipPointHorizontallyOrVertically(shapeX, shapeY, shapeWidth, shapeHeight,
			ref currentX, ref currentY, flipHorizontally, flipVertically);

		for (int s = 0; s < path.Segments.Count; s++)
		{
			PathSegment segment = path.Segments[s];

			if (segment is CloseSegment)
			{
				geometryPath.CloseFigure();
			}
			else if (segment is MoveToSegment moveTo)
			{
				double moveX = shapeX + engine.CalculateValue(moveTo.X) * scaleX;
				double moveY = shapeY + engine.CalculateValue(moveTo.Y) * scaleY;
				RenderingHelper.FlipPointHorizontallyOrVertically(shapeX, shapeY, shapeWidth, shapeHeight,
					ref moveX, ref moveY, flipHorizontally, flipVertically);

				// A move-to opens a new figure at the new point without drawing anything.
				geometryPath.StartFigure();
				currentX = moveX;
				currentY = moveY;
			}
			else if (segment is LineToSegment lineTo)
			{
				double lineX = shapeX + engine.CalculateValue(lineTo.X) * scaleX;
				double lineY = shapeY + engine.CalculateValue(lineTo.Y) * scaleY;
				RenderingHelper.FlipPointHorizontallyOrVertically(shapeX, shapeY, shapeWidth, shapeHeight,
					ref lineX, ref lineY, flipHorizontally, flipVertically);

				geometryPath.AddLine(new PointF2((float) currentX, (float) currentY),
					new PointF2((float) lineX, (float) lineY));
				currentX = lineX;
				currentY = lineY;
			}
			else if (segment is ArcToSegment arcTo)
			{
				double radiusX = engine.CalculateValue(arcTo.WidthRadius);
				double radiusY = engine.CalculateValue(arcTo.HeightRadius);
				double startAngle = engine.CalculateValue(arcTo.StartAngle);
				double swingAngle = engine.CalculateValue(arcTo.SwingAngle);

				// Angles beyond ±10 are read as 60000ths of a degree, so 5400000 becomes 90;
				// smaller values stay as degrees.
				if (startAngle > 10 || startAngle < -10)
					startAngle /= 60000;

				if (swingAngle > 10 || swingAngle < -10)
					swingAngle /= 60000;

				// A sweep of exactly 360 is shortened to 359.95.
				if (swingAngle == 360)
					swingAngle -= 0.05;

				// The remainder keeps the sign, e.g. start 300 and swing 90 give an end of 30.
				double endAngle = (startAngle + swingAngle) % 360;
				double startRadians = startAngle * Math.PI / 180;
				double endRadians = endAngle * Math.PI / 180;
				double swingRadians = swingAngle * Math.PI / 180;

				double arcX, arcY, endX, endY;
				// The helper adapts radii and angles to the x and y scales and returns the arc box
				// origin and end point as offsets, which are then moved to the current point.
				RenderingHelper.ScaleEllipseAndCalculateMetrics(ref radiusX, ref radiusY, ref startRadians,
					ref endRadians, ref swingRadians, scaleX, scaleY, out arcX, out arcY, out endX, out endY,
					out _, out _);

				arcX += currentX;
				arcY += currentY;
				endX += currentX;
				endY += currentY;

				startAngle = startRadians * 180 / Math.PI;
				swingAngle = swingRadians * 180 / Math.PI;

				// AddArc takes the box size, so each radius is doubled.
				geometryPath.AddArc((float) arcX, (float) arcY, (float) radiusX * 2f, (float) radiusY * 2f,
					(float) startAngle, (float) swingAngle);
				currentX = endX;
				currentY = endY;
			}
			else if (segment is QuadraticBezierToSegment quadraticTo)
			{
				double controlX = shapeX + engine.CalculateValue(quadraticTo.X1) * scaleX;
				double controlY = shapeY + engine.CalculateValue(quadraticTo.Y1) * scaleY;
				double endX = shapeX + engine.CalculateValue(quadraticTo.X2) * scaleX;
				double endY = shapeY + engine.CalculateValue(quadraticTo.Y2) * scaleY;

				// A quadratic curve becomes a cubic with control points two thirds of the way
				// toward the quadratic control point: current (0,0), control (30,0) and end
				// (30,30) give (20,0) and (30,10).
				double control1X = currentX + 2.0 / 3.0 * (controlX - currentX);
				double control1Y = currentY + 2.0 / 3.0 * (controlY - currentY);
				double control2X = endX + 2.0 / 3.0 * (controlX - endX);
				double control2Y = endY + 2.0 / 3.0 * (controlY - endY);

				geometryPath.AddBezier(new PointF2((float) currentX, (float) currentY),
					new PointF2((float) control1X, (float) control1Y),
					new PointF2((float) control2X, (float) control2Y),
					new PointF2((float) endX, (float) endY));
				currentX = endX;
				currentY = endY;
			}
			else if (segment is CubicBezierToSegment cubicTo)
			{
				double control1X = shapeX + engine.CalculateValue(cubicTo.X1) * scaleX;
				double control1Y = shapeY + engine.CalculateValue(cubicTo.Y1) * scaleY;
				double control2X = shapeX + engine.CalculateValue(cubicTo.X2) * scaleX;
				double control2Y = shapeY + engine.CalculateValue(cubicTo.Y2) * scaleY;
				double endX = shapeX + engine.CalculateValue(cubicTo.X3) * scaleX;
				double endY = shapeY + engine.CalculateValue(cubicTo.Y3) * scaleY;

				geometryPath.AddBezier(new PointF2((float) currentX, (float) currentY),
					new PointF2((float) control1X, (float) control1Y),
					new PointF2((float) control2X, (float) control2Y),
					new PointF2((float) endX, (float) endY));
				currentX = endX;
				currentY = endY;
			}
			else
			{
				// Any other segment type stops the conversion with an exception that names the
				// type.
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197442531), segment.GetType()));
			}
		}

		return geometryPath;
	}
}
