/*
 * Renders each page to a bitmap and collects the encoded bytes in the result object. BeginPage
 * creates a bitmap sized to the page times the option scales. It wraps that bitmap in a canvas
 * scaled by the same factors, so later drawing uses page points, and paints the background. The
 * drawing calls go to that canvas, and EndPage encodes the bitmap and stores it with the page's
 * indices. The clip, rotate and scale setters push canvas state with Save, the matching Clear
 * methods pop it with Restore, and callers must pair them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Saving.FixedDocument;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Shapes.Expressions;
using FontStyle = Cyledex.Drawing.FontStyle;

/// <summary>
/// An implementation of the <see cref="IBuilder"/> interface that builds page images from document's pages.
/// </summary>
internal sealed class PageImageBuilder : IBuilder
{
	private Cyledex.Documents.ObjectModel.Document doc;
	private SaveAsImageResult ima;
	private ImageSaveOptions options;
	/// <summary>
	/// Page being rendered. BeginPage sets it, and EndPage reads its indices and section.
	/// </summary>
	private SectionPage can;
	/// <summary>
	/// Canvas and bitmap for the current page, replaced on each BeginPage. Drawing calls depend on
	/// BeginPage having run first.
	/// </summary>
	private RenderCanvas bui;
	private PageBitmap met;

	/// <summary>
	/// Initializes an instance of the <see cref="PageImageBuilder"/> class.
	/// </summary>
	public PageImageBuilder(
		Document doc, SaveAsImageResult image, ImageSaveOptions opts)
	{
		this.doc = doc;
		this.ima = image;
		this.options = opts;
	}

	#region IBuilder Members

	/// <inheritdoc/>
	public void BeginDocument()
	{
	}

	/// <inheritdoc/>
	public void EndDocument()
	{
	}

	/// <inheritdoc/>
	public void BeginPage(SectionPage canvas)
	{
		can = canvas;

		// A 612 by 792 point page with scales 2 and 2 gives a 1224 by 1584 point bitmap.
		double w = canvas.GetWidth() * options.ScaleX;
		double h = canvas.GetHeight() * options.ScaleY;

		met = PageBitmap.Create(
			LengthValue.FromPoints(w), LengthValue.FromPoints(h));

		bui = RenderCanvas.Create(met);
		// Scaling the canvas lets callers keep drawing in unscaled page coordinates.
		bui.Scale(options.ScaleX, options.ScaleY);

		Brush back;
		// A background stored on the document takes precedence, and the option default applies
		// only when the document has none. If neither exists, whatever back holds reaches
		// GetColor, which maps anything other than a solid or linear-gradient brush to the
		// fallback brush.
		if (!doc.TryGetValue<Brush>(Document.backgroundKey, out back) && options.DefaultPageBackground != null)
		{
			back = options.DefaultPageBackground;
		}

		DrawRectangle(back, 0, 0, w, h);
	}

	/// <inheritdoc/>
	public void EndPage()
	{
		System.IO.MemoryStream img = new System.IO.MemoryStream();
		// PageBitmap.Save chooses the encoding, and the stream's bytes become the stored page
		// image.
		met.Save(img);
		
		// store the image
		byte[] buf = img.ToArray();

		PageImage image = new PageImage(can.GetPageIndex(), can.GetSectionPageIndex(), can.GetSection(), buf);

		ima.AddPage(image);
	}

	/// <inheritdoc/>
	public void AddBookmark(string name, OutlineLevel level)
	{
	}

	/// <inheritdoc/>
	public void DrawLine(
		Brush color,
		double thickness,
		double x1,
		double y1,
		double x2,
		double y2)
	{
		// Lines are drawn solid whatever dash style the caller uses elsewhere.
		StrokePen pen = GetSolidPen(color, thickness, ShapeBorderDashType.Solid);
		bui.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
	}

	/// <inheritdoc/>
	public void DrawRectangle(
		Brush color,
		double x,
		double y,
		double w,
		double h)
	{
		bui.FillRectangle(
			this.GetColor(color), (float)x, (float)y, (float)w, (float)h);
	}

	/// <inheritdoc/>
	public void DrawRectangle(
		Brush fillColor,
		Brush strokeColor,
		double strokeThickness,
		double x,
		double y,
		double w,
		double h)
	{
		// The stroke is drawn after the fill, so it sits on top.
		bui.FillRectangle(GetColor(fillColor), (float)x, (float)y, (float)w, (float)h);
		bui.DrawRectangle(GetSolidPen(strokeColor, strokeThickness, ShapeBorderDashType.Solid), (float)x, (float)y, (float)w, (float)h);
	}

	/// <inheritdoc/>
	public void DrawGeometryShape(
		Shape shape,
		Brush fillColor,
		Brush strokeColor,
		double strokeThickness,
		Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType strokeDashType,
		bool borderAtInside,
		bool borderAtCenter,
		double x,
		double y,
		double w,
		double h)
	{
		// A shape without paths draws nothing.
		if (shape.Paths == null)
			return;

		foreach (var path in shape.Paths)
		{
			// Each path is built and painted on its own, so a later path's fill or stroke can
			// cover an earlier one.
			PathBuilder gp = GetGraphicsPath(path, shape, borderAtInside, borderAtCenter, x, y, w, h);

			// The fill brush is chosen per path, and a null result skips the fill. Gradients span
			// the whole shape box, not the single path.
			Brush fill = PathHelper.GetFillBrush(path, fillColor);

			StrokePen pen = null;
			// A path marked without stroke, or a null stroke color, skips the outline.
			if (path.HasStroke && strokeColor != null)
				pen = GetSolidPen(strokeColor, strokeThickness, strokeDashType);

			if (fill != null)
				bui.FillPath(GetColor(fill, new RectF((float)x, (float)y, (float)w, (float)h)), gp);
			if (pen != null)
				bui.DrawPath(pen, gp);
		}
	}

	/// <inheritdoc/>
	public void DrawBorder(
		Brush strokeColor,
		double x,
		double y,
		double w,
		double h,
		double thickness,
		ShapeBorderJointType jointType)
	{
		// The frame is four rectangles: full-height left and right strips, plus top and bottom
		// strips between them. With x=0, y=0, w=100, h=50 and thickness=2 they are (0,0,2,50),
		// (2,0,96,2), (98,0,2,50) and (2,48,96,2).
		PathBuilder gp = new PathBuilder();
		gp.AddRectangle(new RectF((float)x, (float)y, (float)thickness, (float)h));
		gp.AddRectangle(new RectF((float)(x + thickness), (float)y, (float)(w - thickness * 2), (float)thickness));
		gp.AddRectangle(new RectF((float)(x + w - thickness), (float)y, (float)(thickness), (float)h));
		gp.AddRectangle(new RectF((float)(x + thickness), (float)(y + h - thickness), (float)(w - thickness * 2), (float)thickness));

		// Clipping to the frame limits the fills below to the border strips, and Restore at the
		// end drops that clip.
		bui.Save();
		bui.SetClip(gp);

		switch (jointType)
		{
			case ShapeBorderJointType.Round:
				bui.FillRectangle(GetColor(strokeColor), (float)x, (float)y, (float)w, (float)h);
				break;
			// The octagon cuts each corner by half the thickness, so the frame's outer corners
			// come out diagonal once clipped. Round and the other joins fill the whole box and
			// keep square corners.
			case ShapeBorderJointType.Bevel:
				double diag = thickness / 2;
				PathBuilder path = new PathBuilder();
				path.AddPolygon(new PointF2[]{
					new PointF2((float)x, (float)(y + h - diag)),
					new PointF2((float)x, (float)(y + diag)),
					new PointF2((float)(x + diag), (float)y),
					new PointF2((float)(x + w - diag), (float)y),
					new PointF2((float)(x + w), (float)(y + diag)),
					new PointF2((float)(x + w), (float)(y + h - diag)),
					new PointF2((float)(x + w - diag), (float)(y + h)),
					new PointF2((float)(x + diag), (float)(y + h))
				});
				bui.FillPath(GetColor(strokeColor), path);
				break;
			default:
				bui.FillRectangle(GetColor(strokeColor), (float)x, (float)y, (float)w, (float)h);
				break;
		}

		bui.Restore();
	}

	/// <inheritdoc/>
	public void SetClipRegion(
		double x,
		double y,
		double w,
		double h,
		bool inverse = false)
	{
		// Pushes state that ClearClipRegion pops, so each call needs a matching clear.
		bui.Save();
		bui.SetClip(new RectF((float)x, (float)y, (float)w, (float)h));
	}

	/// <inheritdoc/>
	public void SetClipRegion(
		List<Path> paths,
		Path containerPath,
		Shape shape,
		double x,
		double y,
		double w,
		double h,
		bool inverse = false)
	{
		// Copying keeps the caller's list unchanged when the extra path is appended.
		List<Path> clippingPaths = new List<Path>(paths);

		// The added square spans -100000 to 100000 in path coordinates and goes through the same
		// transform as the other paths. Everything is merged into one clip path.
		if (inverse)
		{
			Path pt = new Path();
			pt.SetStartingPointX(Argument.Literal(-100000));
			pt.SetStartingPointY(Argument.Literal(-100000));
			pt.Segments.Add(new LineToSegment(Argument.Literal(100000), Argument.Literal(-100000)));
			pt.Segments.Add(new LineToSegment(Argument.Literal(100000), Argument.Literal(100000)));
			pt.Segments.Add(new LineToSegment(Argument.Literal(-100000), Argument.Literal(100000)));
			clippingPaths.Add(pt);
		}

		bui.Save();
		// The shape box places and scales the paths as when they are drawn, with both border flags
		// off.
		bui.SetClip(GetGraphicsPath(clippingPaths, shape, false, false, x, y, w, h));
	}

	/// <inheritdoc/>
	public void ClearClipRegion()
	{
		bui.Restore();
	}

	/// <inheritdoc/>
	public void SuspendClipRegion()
	{
		// Must be followed by ClearClipRegion, whose Restore brings back the clip saved here.
		bui.Save();
		bui.SetClip(RectF.FromLTWH(0, 0, 100000, 100000));
	}

	/// <inheritdoc/>
	public void SetRotateTransform(
		double angle,
		double cx,
		double cy)
	{
		// Translating to the center, rotating and translating back rotates around (cx, cy). The
		// angle arrives in radians, so Math.PI / 2 becomes 90 degrees.
		bui.Save();
		bui.Translate((float)cx, (float)cy);
		bui.Rotate((float)((angle * 180) / Math.PI));
		bui.Translate(-(float)cx, -(float)cy);
	}

	/// <inheritdoc/>
	public void ClearRotateTransform()
	{
		bui.Restore();
	}

	/// <inheritdoc/>
	public void SetScaleAtTransform(
		double scaleX,
		double scaleY,
		double cx,
		double cy)
	{
		// Scaling between the two translations keeps (cx, cy) fixed. DrawString uses this to
		// stretch text horizontally from its start point.
		bui.Save();
		bui.Translate((float)cx, (float)cy);
		bui.Scale((float)scaleX, (float)scaleY);
		bui.Translate(-(float)cx, -(float)cy);
	}

	/// <inheritdoc/>
	public void ClearScaleTransform()
	{
		bui.Restore();
	}

	/// <inheritdoc/>
	public void DrawString(
		string text,
		Cyledex.Drawing.Font font,
		Cyledex.Documents.ObjectModel.Brush color,
		Cyledex.Documents.ObjectModel.Brush highlightColor,
		double x,
		double y,
		bool showTabLeaders = false)
	{
		// A scaling other than 1 stretches the text around (x, y) and is undone at the end of this
		// method. Widths measured below are divided by Scaling because the canvas already applies
		// it.
		if (font.Scaling != 1)
			SetScaleAtTransform(font.Scaling, 1, x, y);

		FontHandle f = GetFont(font, true);

		// A null color draws black, while a null highlight goes through GetColor to the fallback
		// brush.
		if (color == null)
			color = Cyledex.Documents.ObjectModel.Brushes.Black;

		BrushHandle fillBrush = GetColor(color);
		BrushHandle markerBrush = GetColor(highlightColor);

		TextOptions strFormat = bui.Factory().CreateTextOptions(showTabLeaders);

		double ax;
		// Without spacing or kerning, the whole string is drawn in one call and its lines span the
		// measured width. Otherwise each code point is drawn and positioned separately.
		if (font.Spacing == 0 && !font.Kerning)
		{
			DrawStringInternal(text, font, f, fillBrush, x, y, strFormat);

			// IE compatibility mode emulation
			if ((font.Style & (FontStyle.Underline | FontStyle.Strikeout)) != 0)
			{
				double w = font.MeasureStringWidth(text) / font.Scaling;
				DrawUnderlineAndStrikeout(font, fillBrush, markerBrush, x, y, w);
			}
		}
		else
		{
			// Working on UTF-32 code points keeps surrogate pairs together as one drawn character.
			var chars = Cyledex.Drawing.Fonts.UnicodeChar.ConvertStringToUtf32CodePoints(text);

			double xx = x;
			bool kern = font.Kerning;
			int lastChar = 0;
			for (int i = 0; i < chars.Length; i++)
			{
				// Kerning depends on the previous code point, so none applies before the first.
				// With scaling 1, drawing "AV" puts A at x and V at x + width(A) + kerning(A, V).
				if (kern && lastChar != 0)
					xx += font.GetKerningDistance(lastChar, chars[i]) / font.Scaling;

				string ch = char.ConvertFromUtf32(chars[i]);

				DrawStringInternal(ch, font, f, fillBrush, xx, y, strFormat);

				ax = font.MeasureStringWidth(ch) / font.Scaling;
				DrawUnderlineAndStrikeout(font, fillBrush, markerBrush, xx, y, ax);
				lastChar = chars[i];

				xx += ax;
			}
		}

		if (font.Scaling != 1)
			this.ClearScaleTransform();
	}

	/// <summary>
	/// Only the text is moved up by the font's top indentation. Underline and strikeout use the
	/// unshifted y.
	/// </summary>
	private void DrawStringInternal(string text, Cyledex.Drawing.Font font, FontHandle f, BrushHandle fillBrush, double x, double y, TextOptions strFormat)
	{
		bui.DrawString(
			text, f, fillBrush, (float)x, (float)(y - font.GetTopIndentation()), strFormat);
	}

	/// <summary>
	/// Metrics are in font cell units, so each is multiplied by height / CellSpace. With height 12,
	/// CellSpace 2048 and a position of -150, pos is about -0.88, so the rectangle starts near y +
	/// 0.88.
	/// </summary>
	private void DrawUnderlineAndStrikeout(Cyledex.Drawing.Font font, BrushHandle strikeoutBrush, BrushHandle underlineBrush, double x, double y, double width)
	{
		double h = font.GetHeight();
		if ((font.Style & FontStyle.Underline) == FontStyle.Underline)
		{
			double pos = h * font.Typeface.Metrics.UnderlinePosition / font.CellSpace;
			double thick = h * font.Typeface.Metrics.UnderlineThickness / font.CellSpace;

			bui.FillRectangle(underlineBrush, (float)x, (float)(y - pos), (float)width, (float)thick);
		}

		if ((font.Style & FontStyle.Strikeout) == FontStyle.Strikeout)
		{
			double pos = h * font.Typeface.Metrics.StrikethroughPosition / font.CellSpace;
			double thick = h * font.Typeface.Metrics.StrikethroughThickness / font.CellSpace;

			bui.FillRectangle(strikeoutBrush, (float)x, (float)(y - pos), (float)width, (float)thick);
		}
	}

	/// <inheritdoc/>
	public void DrawEmptySpaceString(
		double length,
		Cyledex.Drawing.Font font,
		Cyledex.Documents.ObjectModel.Brush highlightColor,
		double x,
		double y,
		bool showTabLeaders = false)
	{
	}

	/// <inheritdoc/>
	public void DrawImage(ImageInfo info, string path, double x, double y, double w, double h)
	{
		System.IO.MemoryStream ms = new System.IO.MemoryStream(info.Data);
		// The image bytes are decoded again on every call.
		DecodedImage img = DecodedImage.FromStream(ms);
		bui.DrawImage(img, (float)x, (float)y, (float)w, (float)h);
	}

	/// <inheritdoc/>
	public void AddHyperlink(Cyledex.Documents.ObjectModel.Fields.HyperlinkInfo hl, double x, double y, double w, double h)
	{
	}

	#endregion IBuilder Members

	private FontHandle GetFont(Cyledex.Drawing.Font font, bool index)
	{
		// A new handle is created on each call from the family name, size and style flags.
		return bui.Factory().CreateFont(font.FontFamily.Name, (float)font.Size, font.IsBold, font.IsItalic, font.IsUnderline, font.IsStrikeout);
	}

	private BrushHandle GetColor(Brush color, RectF pathBounds = default(RectF))
	{
		// Solid brushes map directly. A linear gradient keeps only its first and last stops and
		// its angle, spread over pathBounds, which is a default RectF when the caller passes none.
		// An empty stop list makes First throw InvalidOperationException. Any other brush, or
		// null, becomes the fallback brush.
		if (color is SolidColorBrush)
		{
			var cl = ((SolidColorBrush)color).Color.ToArgbColor();
			return bui.Factory().CreateSolidBrush(cl);
		}
		if (color is Cyledex.Documents.ObjectModel.LinearGradientBrush)
		{
			var cl1 = ((LinearGradientBrush)color).GradientStops.First().Color.ToArgbColor();
			var cl2 = ((LinearGradientBrush)color).GradientStops.Last().Color.ToArgbColor();
			var angle = ((LinearGradientBrush)color).Angle;
			return bui.Factory().CreateGradientBrush(new RectF(pathBounds.GetX(), pathBounds.GetY(), pathBounds.GetWidth(), pathBounds.GetHeight()), cl1, cl2, angle);
		}

		return new FallbackBrush(NamedColors.PaletteColor134);
	}

	private StrokePen GetSolidPen(
		Brush color,
		double thick,
		Cyledex.Documents.ObjectModel.Shapes.ShapeBorderDashType dashType)
	{
		// A zero thickness returns a solid pen in a palette color, ignoring both the brush and the
		// dash type.
		if (thick == 0)
			return bui.Factory().CreatePen(NamedColors.PaletteColor134, (float)thick, DashStyle2.Solid);

		DashStyle2 da;
		// Both dot styles map to Dot, and LongDashDotDot maps to DashDotDot. Any other value,
		// Solid included, gives a solid line.
		switch (dashType)
		{
			case ShapeBorderDashType.Dash:
				da = DashStyle2.Dash;
				break;
			case ShapeBorderDashType.DashDot:
				da = DashStyle2.DashDot;
				break;
			case ShapeBorderDashType.LongDashDotDot:
				da = DashStyle2.DashDotDot;
				break;
			case ShapeBorderDashType.RoundDot:
			case ShapeBorderDashType.SquareDot:
				da = DashStyle2.Dot;
				break;
			default:
				da = DashStyle2.Solid;
				break;
		}

		StrokePen pen;
		if (color is SolidColorBrush)
		{
			var c = ((SolidColorBrush)color).Color;
			if (c.IsTransparent())
			{
				bui.Factory().CreatePen(NamedColors.PaletteColor134, (float)thick, DashStyle2.Solid);
			}

			pen = bui.Factory().CreatePen(c.ToArgbColor(), (float)thick, da);
		}
		else
		{
			// A brush that isn't a solid color strokes with a fixed palette color.
			pen = bui.Factory().CreatePen(NamedColors.PaletteColor008, (float)thick, da);
		}

		return pen;
	}

	/// <summary>
	/// Builds each path separately and appends it unconnected, so each keeps its own figures.
	/// </summary>
	private PathBuilder GetGraphicsPath(
		List<Path> paths,
		Shape shape,
		bool atInside,
		bool atCenter,
		double x,
		double y,
		double w,
		double h)
	{
		PathBuilder gp = new PathBuilder();

		for (int i = 0; i < paths.Count; i++)
		{
			PathBuilder path = GetGraphicsPath(paths[i], shape, atInside, atCenter, x, y, w, h);
			gp.AddPath(path, false);
		}

		return gp;
	}

	private PathBuilder GetGraphicsPath(
		Path path,
		Shape shape,
		bool atInside,
		bool atCenter,
		double ox,
		double oy,
		double ow,
		double oh) //box - origin, width, height
	{
		// The box and path sizes give the scale factors from path units into the box. Each point
		// below becomes origin plus transformed value times scale, then is flipped according to
		// atInside and atCenter.
		PathHelper.GetPathSizeAndScaling(ow, oh, path, out double shw, out double shh, out double scaleX, out double scaleY);

		var pathUnitToPt = new PathTransform(shape, ox, oy, ow, oh, shw, shh);

		// current point either of PathMoveTo, PathLineTo, PathCurveTo. 
		// Should be updated after processing all the above actions
		double cx = ox + pathUnitToPt.Transform(path.StartingPointX) * scaleX;
		double cy = oy + pathUnitToPt.Transform(path.StartingPointY) * scaleY;
		PathHelper.FlipPoint(ox, oy, ow, oh, ref cx, ref cy, atInside, atCenter);

		PathBuilder gp = new PathBuilder();

		// A figure is opened before the first segment, so a path that starts without a move-to
		// still has one.
		gp.StartFigure();

		double startAngle, swingAngle;

		for (int i = 0; i < path.Segments.Count; i++)
		{
			PathSegment seg = path.Segments[i];

			// Closing leaves the current point where it was.
			if (seg is CloseSegment)
			{
				gp.CloseFigure();
				continue;
			}
			// A move-to only opens a new figure and moves the current point; nothing is drawn.
			var mt = seg as MoveToSegment;
			if (mt != null)
			{
				var x1 = ox + pathUnitToPt.Transform(mt.X) * scaleX;
				var y1 = oy + pathUnitToPt.Transform(mt.Y) * scaleY;
				PathHelper.FlipPoint(ox, oy, ow, oh, ref x1, ref y1, atInside, atCenter);
				gp.StartFigure();

				cx = x1;
				cy = y1;
				continue;
			}
			var lt = seg as LineToSegment;
			if (lt != null)
			{
				var x1 = ox + pathUnitToPt.Transform(lt.X) * scaleX;
				var y1 = oy + pathUnitToPt.Transform(lt.Y) * scaleY;
				PathHelper.FlipPoint(ox, oy, ow, oh, ref x1, ref y1, atInside, atCenter);
				gp.AddLine(new PointF2((float)cx, (float)cy), new PointF2((float)x1, (float)y1));

				cx = x1;
				cy = y1;
				continue;
			}
			var ar = seg as ArcToSegment;
			if (ar != null)
			{
				double rx = pathUnitToPt.Transform(ar.WidthRadius);
				double ry = pathUnitToPt.Transform(ar.HeightRadius);
				startAngle = pathUnitToPt.Transform(ar.StartAngle);
				swingAngle = pathUnitToPt.Transform(ar.SwingAngle);

				// Angles larger than 10 in magnitude are read as sixty-thousandths of a degree, so
				// 5400000 becomes 90. Values within plus or minus 10 stay as degrees.
				if (startAngle > 10 || startAngle < -10)
					startAngle /= 60000;
				if (swingAngle > 10 || swingAngle < -10)
					swingAngle /= 60000;

				// A full turn would give an end angle equal to the start after % 360, since 0 +
				// 360 gives 0. Using 359.95 keeps the end at 359.95.
				if (swingAngle == 360d)
					swingAngle -= 0.05d;

				var endAngle = (startAngle + swingAngle) % 360;

				var startAngleRad = (startAngle) * Math.PI / 180;
				var endAngleRad = (endAngle) * Math.PI / 180;
				var swingAngleRad = (swingAngle) * Math.PI / 180;

				double crx, cry, cex, cey, chw, chh;
				// Returns the ellipse box corner and the arc end relative to the current point,
				// possibly adjusting the radii and angles. The lines below shift those offsets by
				// the current point.
				PathHelper.GetEllipseBoundaries(ref rx, ref ry, ref startAngleRad, ref endAngleRad, ref swingAngleRad, scaleX, scaleY, out crx, out cry, out cex, out cey, out chw, out chh);

				crx += cx;
				cry += cy;
				cex += cx;
				cey += cy;

				startAngle = startAngleRad * 180 / Math.PI;
				swingAngle = swingAngleRad * 180 / Math.PI;

				gp.AddArc((float)crx, (float)cry, (float)rx * 2, (float)ry * 2, (float)startAngle, (float)swingAngle);

				// The arc's end becomes the start point for the next segment.
				cx = cex;
				cy = cey;
				continue;
			}
			var qu = seg as QuadraticBezierToSegment;
			if (qu != null)
			{
				var x1 = ox + pathUnitToPt.Transform(qu.X1) * scaleX;
				var y1 = oy + pathUnitToPt.Transform(qu.Y1) * scaleY;
				var x2 = ox + pathUnitToPt.Transform(qu.X2) * scaleX;
				var y2 = oy + pathUnitToPt.Transform(qu.Y2) * scaleY;
				PathHelper.FlipPoint(ox, oy, ow, oh, ref x1, ref y1, atInside, atCenter);
				PathHelper.FlipPoint(ox, oy, ow, oh, ref x2, ref y2, atInside, atCenter);

				// Raises the quadratic to a cubic by placing each cubic control point two thirds
				// of the way toward the quadratic control point. Start (0,0), control (3,3) and
				// end (6,0) give (2,2) and (4,2).
				const double oneThird = 1.0 / 3.0;
				double c1X = cx + oneThird * 2 * (x1 - cx);
				double c1Y = cy + oneThird * 2 * (y1 - cy);
				double c2X = x2 + oneThird * 2 * (x1 - x2);
				double c2Y = y2 + oneThird * 2 * (y1 - y2);

				double eX = x2;
				double eY = y2;

				gp.AddBezier(new PointF2((float)cx, (float)cy), new PointF2((float)c1X, (float)c1Y), new PointF2((float)c2X, (float)c2Y), new PointF2((float)eX, (float)eY));

				cx = eX;
				cy = eY;
				continue;
			}
			var cb = seg as CubicBezierToSegment;
			if (cb != null)
			{
				var x1 = ox + pathUnitToPt.Transform(cb.X1) * scaleX;
				var y1 = oy + pathUnitToPt.Transform(cb.Y1) * scaleY;
				var x2 = ox + pathUnitToPt.Transform(cb.X2) * scaleX;
				var y2 = oy + pathUnitToPt.Transform(cb.Y2) * scaleY;
				var x3 = ox + pathUnitToPt.Transform(cb.X3) * scaleX;
				var y3 = oy + pathUnitToPt.Transform(cb.Y3) * scaleY;
				PathHelper.FlipPoint(ox, oy, ow, oh, ref x1, ref y1, atInside, atCenter);
				PathHelper.FlipPoint(ox, oy, ow, oh, ref x2, ref y2, atInside, atCenter);
				PathHelper.FlipPoint(ox, oy, ow, oh, ref x3, ref y3, atInside, atCenter);

				gp.AddBezier(new PointF2((float)cx, (float)cy), new PointF2((float)x1, (float)y1), new PointF2((float)x2, (float)y2), new PointF2((float)x3, (float)y3));

				cx = x3;
				cy = y3;
				continue;
			}
			// Any other segment type stops the build with an exception whose message includes the
			// type.
			throw new Exception(String.Format(ResourceStrings.hwa(1626261730), seg.GetType()));
		}
		return gp;
	}
}

/// <summary>
/// Represents a move-to record of an enhanced metafile.
/// </summary>
internal sealed class MoveToExRecord : EmfRecord
{
	#region fields

	/// <summary>
	/// Set only by the constructor and returned as is by Payload.
	/// </summary>
	private EmfPathData _image;

	#endregion

	/// <summary>
	/// Constructs a <see cref="MoveToExRecord"/> instance.
	/// </summary>
	public MoveToExRecord(EmfPathData image)
	{
		SetPayload(image);
	}

	public override EmfRecordType RecordType()
	{
		return EmfRecordType.EMR_MOVETOEX;
	}

	/// <summary>
	/// The size is fixed at 16 bytes, whatever the payload holds.
	/// </summary>
	public override uint RecordSize()
	{
		return 0x10;
	}

	#region accessors

	public EmfPathData Payload()
	{
		return _image;
	}

	private void SetPayload(EmfPathData image)
	{
		_image = image;
	}

	#endregion

	public override string ToString()
	{
		return string.Format(ResourceStrings.hwa(1626339786), Payload());
	}
}
