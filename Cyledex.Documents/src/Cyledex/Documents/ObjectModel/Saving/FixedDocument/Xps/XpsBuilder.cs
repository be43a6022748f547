/*
 * Renders paginated document content into an XPS package by building a WPF fixed document: each
 * page becomes a fixed page, and each drawing call adds a shape, text block or image to it,
 * converting point coordinates to device-independent pixels (96 per inch). Callers must call
 * BeginDocument before any page, and BeginPage before drawing on that page. EndDocument then
 * writes the whole tree to the stream. Clipping, rotation and scaling all push nested canvases
 * onto one shared stack. Each draw call places its element in the canvas on top of that stack,
 * relative to that canvas's origin, or directly on the page when the stack is empty or its top is
 * a suspended marker.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Cyledex.Documents.ObjectModel.Pagination;
using Cyledex.Drawing;

namespace Cyledex.Documents.ObjectModel.Saving.FixedDocument.Xps
{
	/// <summary>
	/// Keeps the current fixed document and page plus a stack of container canvases as mutable
	/// state, so one instance builds one document and its calls must arrive in document order.
	/// </summary>
	internal class XpsBuilder : IBuilder
	{
		/// <summary>
		/// One entry of the container stack: a canvas together with its absolute page position in
		/// DIPs, or, when the canvas is null, a marker that sends later drawing straight to the
		/// page.
		/// </summary>
		private struct ClipRegion
		{
			private Canvas _canvas;
			private double _originX;
			private double _originY;

			private ClipRegion(Canvas canvas, double originX, double originY)
			{
				_canvas = canvas;
				_originX = originX;
				_originY = originY;
			}

			public static ClipRegion Create(Canvas canvas, double originX, double originY)
			{
				return new ClipRegion(canvas, originX, originY);
			}

			public static ClipRegion Empty()
			{
				return new ClipRegion();
			}

			public bool IsEmpty()
			{
				return _canvas == null;
			}

			public Canvas GetCanvas()
			{
				return _canvas;
			}

			public double GetOriginX()
			{
				return _originX;
			}

			public double GetOriginY()
			{
				return _originY;
			}
		}

		/// <summary>
		/// One point is 1/72 inch and one DIP is 1/96 inch, so 72 points become 96 DIPs; for
		/// example 10 points give 13.33 DIPs.
		/// </summary>
		private const double POINTS_TO_DIPS = 96.0 / 72.0;

		private Document _document;
		private Stream _stream;
		private PrintJobContext _xpsPrintManager;
		private System.Windows.Documents.FixedDocument _fixedDocument;
		private FixedPage _fixedPage;
		/// <summary>
		/// Shared by clip, rotate and scale containers, so every Set call must be matched by
		/// exactly one Clear call in strict nesting order; popping an empty stack throws
		/// InvalidOperationException.
		/// </summary>
		private Stack<ClipRegion> _clipRegionStack = new Stack<ClipRegion>();

		public XpsBuilder(Document document, Stream stream, PrintJobContext xpsPrintManager)
		{
			_document = document;
			_stream = stream;
			_xpsPrintManager = xpsPrintManager;
		}

		#region IBuilder implementation

		public void BeginDocument()
		{
			_fixedDocument = new System.Windows.Documents.FixedDocument();
		}

		public void EndDocument()
		{
			// FileMode.CreateNew opens a new package on the supplied stream; the fixed document
			// must already hold every page, because nothing added after this call is written.
			Package package = Package.Open(_stream, FileMode.CreateNew);
			XpsDocument xpsDocument = new XpsDocument(package);

			XpsDocumentWriter xpsWriter = XpsDocument.CreateXpsDocumentWriter(xpsDocument);
			xpsWriter.Write(_fixedDocument);

			xpsDocument.Close();
			package.Close();
		}

		/// <summary>
		/// The page is attached to the fixed document immediately, so everything drawn until the
		/// next BeginPage is added to _fixedPage as its child.
		/// </summary>
		public void BeginPage(SectionPage pageCanvas)
		{
			// Add the page as the first page of the flowdocument
			_fixedPage = new FixedPage();
			_fixedPage.Width = ConvertPointsToDips(pageCanvas.GetWidth());
			_fixedPage.Height = ConvertPointsToDips(pageCanvas.GetHeight());

			// Null when no print context was given, in which case the page carries no print
			// ticket.
			_fixedPage.PrintTicket = CreateFixedPagePrintTicket(pageCanvas);

			PageContent pageContent = new PageContent();
			((IAddChild)pageContent).AddChild(_fixedPage);
			_fixedDocument.Pages.Add(pageContent);

			Brush pageBackground;
			if (_document.TryGetValue(Document.backgroundKey, out pageBackground))
			{
				_fixedPage.Background = ConvertBrushToWpfBrush(pageBackground);
			}
		}

		public void EndPage()
		{
		}

		/// <summary>
		/// The first page of a section, at section page index 0, uses the first-page paper source
		/// and all later pages use the other-pages source. An empty source, or a section without
		/// paper source settings, falls back to Automatic. The section orientation is always passed
		/// to the print ticket.
		/// </summary>
		private System.Printing.PrintTicket CreateFixedPagePrintTicket(SectionPage pageCanvas)
		{
			if (_xpsPrintManager == null)
			{
				return null;
			}
			Section section = pageCanvas.GetSection();
			PaperSourceSettings paperSourceSettings;
			if (section.TryGetValue(Section.PaperSourceSettingsProperty, out paperSourceSettings) && paperSourceSettings != null)
			{
				var paperSource = pageCanvas.GetSectionPageIndex() == 0 ? paperSourceSettings.FirstPagePaperSource : paperSourceSettings.OtherPagesPaperSource;
				// The source code number is cast directly to DmPaperSourceKind, so the two
				// numbering schemes must agree.
				var otherPageSource = (!paperSource.IsEmpty) ? (DmPaperSourceKind)paperSource.Code : DmPaperSourceKind.Automatic;
				return _xpsPrintManager.CreatePrintTicket(section.PageSetup.Orientation, otherPageSource);
			}

			return _xpsPrintManager.CreatePrintTicket(section.PageSetup.Orientation, DmPaperSourceKind.Automatic);
		}

		public void AddBookmark(string name, OutlineLevel outlineLevel)
		{
		}

		public void DrawLine(Brush stroke, double strokeWidth, double x1, double y1, double x2, double y2)
		{
			// Line endpoints are absolute on the page; AddVisual is called with origin 0,0, so
			// inside a container canvas the container origin is still subtracted from 0 and not
			// from the endpoints.
			Line lineWS = new Line();

			lineWS.X1 = ConvertPointsToDips(x1);
			lineWS.Y1 = ConvertPointsToDips(y1);
			lineWS.X2 = ConvertPointsToDips(x2);
			lineWS.Y2 = ConvertPointsToDips(y2);

			lineWS.StrokeThickness = ConvertPointsToDips(strokeWidth);
			lineWS.Stroke = ConvertBrushToWpfBrush(stroke);

			AddVisual(lineWS, 0, 0);
		}

		/// <summary>
		/// Uses the fill brush as the stroke with zero width, so only the filled area is drawn.
		/// </summary>
		public void DrawRectangle(Brush fill, double x, double y, double width, double height)
		{
			DrawRectangle(fill, fill, 0, x, y, width, height);
		}

		public void DrawRectangle(Brush fill, Brush stroke, double strokeWidth, double x, double y, double width, double height)
		{
			System.Windows.Shapes.Path pathWS = new System.Windows.Shapes.Path();
			pathWS.Stroke = ConvertBrushToWpfBrush(stroke);
			pathWS.StrokeThickness = ConvertPointsToDips(strokeWidth);
			pathWS.Fill = ConvertBrushToWpfBrush(fill);
			// The outline is built at local 0,0 and positioned through AddVisual. The path markup
			// uses commas as separators, which is why the size strings are formatted with the
			// invariant culture.
			string strX = "0";
			string strY = "0";
			string strWidth = ConvertPointsToDipsString(width);
			string strHeight = ConvertPointsToDipsString(height);
			string rectStr = string.Format("F1 M {0},{1} L {2},{1} L {2},{3} L {0},{3} z", strX, strY, strWidth, strHeight);
			pathWS.Data = System.Windows.Media.Geometry.Parse(rectStr);

			AddVisual(pathWS, ConvertPointsToDips(x), ConvertPointsToDips(y));
		}

		public void DrawGeometryShape(Shapes.Shape shape, Brush fill, Brush stroke, double strokeWidth, Shapes.ShapeBorderDashType dashType,
			bool isHorizontallyFlipped, bool isVerticallyFlipped, double x, double y, double width, double height)
		{
			if (shape.Paths == null || shape.Paths.Count == 0)
			{
				return;
			}
			System.Windows.Shapes.Path pathWS = new System.Windows.Shapes.Path();
			// The Path is attached before its geometry and brushes are set; since it is added by
			// reference, the later assignments still reach the rendered element.
			AddVisual(pathWS, ConvertPointsToDips(x), ConvertPointsToDips(y));

			//Add data to the Path
			PathGeometry pathWPF = GetWpfPathFromDomShape(shape, shape.Paths,
				isHorizontallyFlipped, isVerticallyFlipped, x, y, width, height);
			pathWS.Data = pathWPF;
			pathWPF.FillRule = FillRule.Nonzero;

			//Set stroke properties for shape path
			DrawGeometryShape_SetPathStrokeProperties(pathWS, stroke, strokeWidth, dashType);
			//Set fill color of the path
			pathWS.Fill = ConvertBrushToWpfBrush(fill);
		}

		/// <summary>
		/// WPF dash arrays are measured in multiples of the stroke thickness, so {2,2} means dashes
		/// and gaps each twice as long as the line is thick. Zero-length entries with a nonzero
		/// offset produce dots; RoundDot also sets round dash caps, and SquareDot keeps the default
		/// flat caps. LongDash, LongDashDot and values not listed set no dash array.
		/// </summary>
		private void DrawGeometryShape_SetPathStrokeProperties(System.Windows.Shapes.Path pathWS, Brush stroke, double strokeWidth,
			Shapes.ShapeBorderDashType dashType)
		{
			pathWS.StrokeThickness = ConvertPointsToDips(strokeWidth);
			pathWS.Stroke = ConvertBrushToWpfBrush(stroke);

			switch (dashType)
			{
				case Shapes.ShapeBorderDashType.Dash:
					pathWS.StrokeDashArray = new DoubleCollection (new []{ 2.0, 2.0 });
					break;
				case Shapes.ShapeBorderDashType.DashDot:
					pathWS.StrokeDashArray = new DoubleCollection (new []{ 2.0, 2.0, 0.0, 2.0 });
					break;
				case Shapes.ShapeBorderDashType.LongDash:
				case Shapes.ShapeBorderDashType.LongDashDot:
					break;
				case Shapes.ShapeBorderDashType.LongDashDotDot:
					pathWS.StrokeDashArray = new DoubleCollection (new []{ 2.0, 2.0, 0.0, 2.0, 0.0, 2.0 });
					break;
				case Shapes.ShapeBorderDashType.RoundDot:
					pathWS.StrokeDashArray = new DoubleCollection(new[] { 0.0, 2.1 });
					pathWS.StrokeDashCap = PenLineCap.Round;
					pathWS.StrokeDashOffset = 1.5;
					break;
				case Shapes.ShapeBorderDashType.SquareDot:
					pathWS.StrokeDashArray = new DoubleCollection(new[] {0.0, 2.0});
					pathWS.StrokeDashOffset = 1.5;
					break;
			}
		}

		/// <summary>
		/// Fills the whole outline with the brush and clips it to a ring: the outer rectangle minus
		/// a rectangle inset by the full border width on every side. For example, w=100, h=50 and
		/// bw=4 DIPs leave an inner hole at (4,4) of size 92 by 42. The inner rectangle needs w and
		/// h of at least 2*bw, since WPF Rect rejects negative sizes.
		/// </summary>
		public void DrawBorder(Brush fill, double x, double y, double width, double height,
			double borderWidth, Shapes.ShapeBorderJointType borderJointType)
		{
			double left = ConvertPointsToDips(x);
			double top = ConvertPointsToDips(y);

			double w = ConvertPointsToDips(width);
			double h = ConvertPointsToDips(height);
			double bw = ConvertPointsToDips(borderWidth);
			// Half the border width, used as the corner radius for round joints and as the cut
			// length for bevel joints.
			double b = bw / 2;

			PathGeometry clipG = new PathGeometry();
			System.Windows.Rect rect = new System.Windows.Rect(0, 0, w, h);
			System.Windows.Media.Geometry g = new RectangleGeometry(rect);
			System.Windows.Media.Geometry inner = new RectangleGeometry(new System.Windows.Rect(bw, bw, w - bw * 2, h - bw * 2));
			clipG.AddGeometry(new CombinedGeometry(GeometryCombineMode.Exclude, g, inner));

			System.Windows.Shapes.Path pathWS = new System.Windows.Shapes.Path();
			pathWS.Stroke = pathWS.Fill = ConvertBrushToWpfBrush(fill);
			pathWS.Clip = clipG;

			switch (borderJointType)
			{
				case Shapes.ShapeBorderJointType.Round:
					// Rounded corners with radius bw/2 on the outer rectangle; the clip still
					// removes the interior, so only the rounded ring remains.
					g = new RectangleGeometry(rect, bw / 2, bw / 2);
					break;
				case Shapes.ShapeBorderJointType.Bevel:
					// An octagon whose corners are cut b DIPs along each edge, starting at the
					// bottom of the left side and running clockwise.
					PathGeometry pg = new PathGeometry();
					g = pg;
					PathFigure f = new PathFigure();
					pg.Figures.Add(f);
					f.StartPoint = new System.Windows.Point(0, h - b);
					f.Segments.Add(new LineSegment(new System.Windows.Point(0, b), true));
					f.Segments.Add(new LineSegment(new System.Windows.Point(b, 0), true));
					f.Segments.Add(new LineSegment(new System.Windows.Point(w - b, 0), true));
					f.Segments.Add(new LineSegment(new System.Windows.Point(w, b), true));
					f.Segments.Add(new LineSegment(new System.Windows.Point(w, h - b), true));
					f.Segments.Add(new LineSegment(new System.Windows.Point(w - b, h), true));
					f.Segments.Add(new LineSegment(new System.Windows.Point(b, h), true));
					f.IsClosed = true;
					f.IsFilled = true;
					break;
				default:
					break;
			}

			pathWS.Data = g;
			AddVisual(pathWS, left, top);
		}

		/// <summary>
		/// Creates a clipping canvas whose clip rectangle covers its own 0,0 to width,height.
		/// Nested regions are positioned relative to the parent's absolute origin: a parent at 72pt
		/// (96 DIPs) and a child at 90pt (120 DIPs) give the child Left = 24. The absolute origin
		/// is pushed so that later children can compute their own offsets the same way.
		/// </summary>
		public void SetClipRegion(double x, double y, double width, double height, bool isInverted = false)
		{
			var clipRegion = _clipRegionStack.Count > 0 ? _clipRegionStack.Peek() : (ClipRegion?)null;

			Canvas clipRegionCanvasWS = new Canvas();
			clipRegionCanvasWS.Width = ConvertPointsToDips(width);
			clipRegionCanvasWS.Height = ConvertPointsToDips(height);
			clipRegionCanvasWS.Clip = new RectangleGeometry(new System.Windows.Rect(0, 0, clipRegionCanvasWS.Width, clipRegionCanvasWS.Height));

			double absoluteXDips = ConvertPointsToDips(x);
			double absoluteYDips = ConvertPointsToDips(y);
			// A suspended (empty) top entry makes the new canvas a child of the page, outside all
			// outer clips.
			if (clipRegion != null && !clipRegion.Value.IsEmpty())
			{
				double xDips = absoluteXDips - clipRegion.Value.GetOriginX();
				double yDips = absoluteYDips - clipRegion.Value.GetOriginY();
				Canvas.SetLeft(clipRegionCanvasWS, xDips);
				Canvas.SetTop(clipRegionCanvasWS, yDips);
				clipRegion.Value.GetCanvas().Children.Add(clipRegionCanvasWS);
			}
			else
			{
				FixedPage.SetLeft(clipRegionCanvasWS, ConvertPointsToDips(x));
				FixedPage.SetTop(clipRegionCanvasWS, ConvertPointsToDips(y));
				_fixedPage.Children.Add(clipRegionCanvasWS);
			}

			_clipRegionStack.Push(ClipRegion.Create(clipRegionCanvasWS, absoluteXDips, absoluteYDips));
		}

		/// <summary>
		/// Clips to a shape outline instead of a rectangle; the geometry is built with no flipping
		/// from the given clip paths. The canvas has no bounding clip rectangle of its own, so only
		/// the path geometry limits what shows.
		/// </summary>
		public void SetClipRegion(List<Shapes.Path> clipPaths, Shapes.Path invertPath, Shapes.Shape shape, double x, double y, double width, double height, bool isInverted = false)
		{
			var clipRegion = _clipRegionStack.Count > 0 ? _clipRegionStack.Peek() : (ClipRegion?)null;

			Canvas clipRegionCanvasWS = new Canvas();
			clipRegionCanvasWS.Width = ConvertPointsToDips(width);
			clipRegionCanvasWS.Height = ConvertPointsToDips(height);

			var clipG = GetWpfPathFromDomShape(shape, clipPaths, false, false, x, y, width, height);

			if (!isInverted)
			{
				clipRegionCanvasWS.Clip = clipG;
			}
			else
			{
				// Xor of the path with a large square around the canvas origin keeps everything
				// outside the path and hides what lies inside it.
				clipRegionCanvasWS.Clip = new CombinedGeometry(GeometryCombineMode.Xor, new RectangleGeometry(new System.Windows.Rect(-10000, -10000, 20000, 20000)), clipG);
			}
			
			var absoluteXDips = ConvertPointsToDips(x);
			var absoluteYDips = ConvertPointsToDips(y);
			if (clipRegion != null && !clipRegion.Value.IsEmpty())
			{
				double xDips = absoluteXDips - clipRegion.Value.GetOriginX();
				double yDips = absoluteYDips - clipRegion.Value.GetOriginY();
				Canvas.SetLeft(clipRegionCanvasWS, xDips);
				Canvas.SetTop(clipRegionCanvasWS, yDips);
				clipRegion.Value.GetCanvas().Children.Add(clipRegionCanvasWS);
			}
			else
			{
				FixedPage.SetLeft(clipRegionCanvasWS, ConvertPointsToDips(x));
				FixedPage.SetTop(clipRegionCanvasWS, ConvertPointsToDips(y));
				_fixedPage.Children.Add(clipRegionCanvasWS);
			}

			_clipRegionStack.Push(ClipRegion.Create(clipRegionCanvasWS, absoluteXDips, absoluteYDips));
		}

		public void ClearClipRegion()
		{
			_clipRegionStack.Pop();
		}

		/// <summary>
		/// Pushes a null-canvas marker so that drawing lands on the page itself, ignoring all
		/// enclosing clips and transforms, until ClearClipRegion pops it.
		/// </summary>
		public void SuspendClipRegion()
		{
			_clipRegionStack.Push(ClipRegion.Empty());
		}

		/// <summary>
		/// Places a tiny canvas at (x,y) and rotates it about its own top-left corner, so later
		/// content rotates around that point. The angle goes from radians to degrees, so PI/2
		/// becomes 90. The Clear call must be ClearRotateTransform or any other pop, since all
		/// three Clear methods share the stack.
		/// </summary>
		public void SetRotateTransform(double angleRad, double x, double y)
		{
			var clipRegion = _clipRegionStack.Count > 0 ? _clipRegionStack.Peek() : (ClipRegion?)null;

			Canvas canvas = new Canvas();
			canvas.Width = ConvertPointsToDips(1);
			canvas.Height = ConvertPointsToDips(1);
			canvas.RenderTransform = new RotateTransform(angleRad * 180.0 / Math.PI);

			double absoluteXDips = ConvertPointsToDips(x);
			double absoluteYDips = ConvertPointsToDips(y);
			// Only the canvas position becomes relative to the parent; the pushed origin stays
			// absolute so that children subtract the full page position.
			if (clipRegion != null && !clipRegion.Value.IsEmpty())
			{
				double xDips = absoluteXDips - clipRegion.Value.GetOriginX();
				double yDips = absoluteYDips - clipRegion.Value.GetOriginY();
				Canvas.SetLeft(canvas, xDips);
				Canvas.SetTop(canvas, yDips);
				clipRegion.Value.GetCanvas().Children.Add(canvas);
			}
			else
			{
				FixedPage.SetLeft(canvas, ConvertPointsToDips(x));
				FixedPage.SetTop(canvas, ConvertPointsToDips(y));
				_fixedPage.Children.Add(canvas);
			}

			_clipRegionStack.Push(ClipRegion.Create(canvas, absoluteXDips, absoluteYDips));
		}

		public void ClearRotateTransform()
		{
			_clipRegionStack.Pop();
		}

		/// <summary>
		/// Scales around the canvas's top-left corner placed at (x,y). Children are offset from
		/// that origin in unscaled DIPs, so the transform multiplies those offsets too.
		/// </summary>
		public void SetScaleAtTransform(double scaleX, double scaleY, double x, double y)
		{
			var clipRegion = _clipRegionStack.Count > 0 ? _clipRegionStack.Peek() : (ClipRegion?)null;

			var canvas = new Canvas();
			canvas.Width = ConvertPointsToDips(1);
			canvas.Height = ConvertPointsToDips(1);
			canvas.RenderTransform = new ScaleTransform(scaleX, scaleY);

			double absoluteXDips = ConvertPointsToDips(x);
			double absoluteYDips = ConvertPointsToDips(y);
			if (clipRegion != null && !clipRegion.Value.IsEmpty())
			{
				double xDips = absoluteXDips - clipRegion.Value.GetOriginX();
				double yDips = absoluteYDips - clipRegion.Value.GetOriginY();
				Canvas.SetLeft(canvas, xDips);
				Canvas.SetTop(canvas, yDips);
				clipRegion.Value.GetCanvas().Children.Add(canvas);
			}
			else
			{
				FixedPage.SetLeft(canvas, ConvertPointsToDips(x));
				FixedPage.SetTop(canvas, ConvertPointsToDips(y));
				_fixedPage.Children.Add(canvas);
			}

			_clipRegionStack.Push(ClipRegion.Create(canvas, absoluteXDips, absoluteYDips));
		}

		public void ClearScaleTransform()
		{
			_clipRegionStack.Pop();
		}

		/// <summary>
		/// A font scaling other than 1 wraps all glyphs in a horizontal scale container at (x,y),
		/// which is popped again at the end, so the scale and clip stacks must be balanced on
		/// entry. Text is raised by GetTopIndentation before conversion, and a null foreground
		/// draws black.
		/// </summary>
		public void DrawString(string text, Font font, Brush foreground, Brush underlineBrush, double x, double y, bool alignRight = false)
		{
			if (!font.Scaling.Equals(1))
			{
				SetScaleAtTransform(font.Scaling, 1, x, y);
			}

			System.Windows.Media.FontFamily fontFamily = new System.Windows.Media.FontFamily(font.FontFamily.Name);
			System.Windows.FontStyle fontStyle = ((font.Style & Drawing.FontStyle.Italic) == Drawing.FontStyle.Italic) ? System.Windows.FontStyles.Italic : System.Windows.FontStyles.Normal;
			FontWeight fontWeight = ((font.Style & Drawing.FontStyle.Bold) == Drawing.FontStyle.Bold) ? FontWeights.Bold : FontWeights.Normal;
			double fontSize = ConvertPointsToDips(font.Size);
			System.Windows.Media.Brush brush = ConvertBrushToWpfBrush(foreground ?? Brushes.Black);
			TextDecorationCollection decorations = null;

			if ((font.Style & Drawing.FontStyle.Strikeout) == Drawing.FontStyle.Strikeout)
			{
				// Strikeout is handled first, so decorations is always null here and a modifiable
				// clone of the shared strikethrough collection is created.
				if (decorations == null)
				{
					decorations = System.Windows.TextDecorations.Strikethrough.Clone();
				}
				else
				{
					decorations.Add(System.Windows.TextDecorations.Strikethrough[0]);
				}
			}

			if ((font.Style & Drawing.FontStyle.Underline) == Drawing.FontStyle.Underline)
			{
				if (decorations == null)
				{
					// With no strikeout the shared Underline collection is used directly; with
					// strikeout it is appended to the clone made above.
					decorations = System.Windows.TextDecorations.Underline;
				}
				else
				{
					decorations.Add(System.Windows.TextDecorations.Underline[0]);
				}
			}

			// With no extra spacing the string is drawn as one TextBlock; otherwise each character
			// gets its own TextBlock so its position can be set individually.
			if (font.Spacing == 0)
			{
				TextBlock textBlockWS = new TextBlock
				{
					Text = text,
					FontFamily = fontFamily,
					FontStyle = fontStyle,
					FontWeight = fontWeight,
					FontSize = fontSize,
					Foreground = brush,
					TextDecorations = decorations
				};

				textBlockWS.SetValue(Typography.KerningProperty, font.Kerning);

				AddVisual(textBlockWS, ConvertPointsToDips(x), ConvertPointsToDips(y - font.GetTopIndentation()), alignRight);
			}
			else
			{
				// Splits by UTF-16 code unit, one TextBlock per char.
				string[] chars = text.Select(c => c.ToString()).ToArray();

				double xPoints = ConvertPointsToDips(x);
				for (int i = 0; i < chars.Length; i++)
				{
					TextBlock textBlockWS = new TextBlock
					{
						Text = chars[i],
						FontFamily = fontFamily,
						FontStyle = fontStyle,
						FontWeight = fontWeight,
						FontSize = fontSize,
						Foreground = brush,
						TextDecorations = decorations
					};

					textBlockWS.SetValue(Typography.KerningProperty, font.Kerning);

					AddVisual(textBlockWS, xPoints, ConvertPointsToDips(y - font.GetTopIndentation()), alignRight);

					// Subtracting Spacing and then adding it back leaves a step equal to the
					// measured character width in DIPs. For example, 6pt measured with spacing 1
					// gives (5 + 1) * 4/3 = 8 DIPs.
					double width = ConvertPointsToDips(font.MeasureStringWidth(chars[i]) - font.Spacing);
					// Divided by Scaling because the glyphs sit inside a canvas scaled
					// horizontally by that factor, so after the transform each step equals the
					// true width; with Scaling 1 there is no container and the division changes
					// nothing.
					xPoints += (width + ConvertPointsToDips(font.Spacing)) / font.Scaling;
				}
			}
			
			if (!font.Scaling.Equals(1))
			{
				ClearScaleTransform();
			}
		}

		public void DrawEmptySpaceString(double width, Font font, Brush foreground, double x, double y, bool alignRight = false)
		{
			//no need to use
		}

		public void DrawImage(ImageInfo imageInfo, string imageKey, double x, double y, double width, double height)
		{
			// The stream stays referenced by the bitmap and is not disposed here.
			MemoryStream imageStream = new MemoryStream(imageInfo.Data); // On Windows 7, native WPF seems to rely on MemoryStream to keep image in memory

			BitmapImage bitmapImage = new BitmapImage();
			bitmapImage.BeginInit();
			bitmapImage.StreamSource = imageStream;
			try
			{
				// EndInit decodes the data and throws NotSupportedException for formats WPF cannot
				// read; it is rethrown with a shorter message, and the decoder error is kept as
				// the inner exception.
				bitmapImage.EndInit();
			}
			catch (NotSupportedException exc)
			{
				throw new NotSupportedException(String.Format("Image format not supported."), exc);
			}

			var imageWS = new System.Windows.Controls.Image
			{
				Source = bitmapImage,
				Width = ConvertPointsToDips(width),
				Height = ConvertPointsToDips(height),
				Stretch = System.Windows.Media.Stretch.Fill
			};
			AddVisual(imageWS, ConvertPointsToDips(x), ConvertPointsToDips(y));
		}

		public void AddHyperlink(Fields.HyperlinkInfo hyperlinkInfo, double x, double y, double width, double height)
		{
			//no such thing in XPS.
		}
		#endregion

		#region Helper methods

		/// <summary>
		/// For WPF way of coordinates goes from top left to bottom right
		/// </summary>
		private void AddVisual(UIElement element, double absoluteXDpi, double absoluteYDpi, bool xIsRight = false)
		{
			// Coordinates arrive as absolute page DIPs despite the parameter names. Inside a
			// container they are made relative to its origin. With xIsRight the element's right
			// edge is anchored at x: a page 816 DIPs wide with x=700 gives Right = 116. In a
			// rotate or scale canvas, whose width is only 1pt, the Right value is computed from
			// that small width.
			var clipRegion = _clipRegionStack.Count > 0 ? _clipRegionStack.Peek() : (ClipRegion?)null;
			if (clipRegion != null && !clipRegion.Value.IsEmpty())
			{
				double xDpi = absoluteXDpi - clipRegion.Value.GetOriginX();
				double yDpi = absoluteYDpi - clipRegion.Value.GetOriginY();
				if (xIsRight)
				{
					//adjust to the right
					Canvas.SetRight(element, clipRegion.Value.GetCanvas().Width - xDpi);
				}
				else
				{
					Canvas.SetLeft(element, xDpi);
				}
				Canvas.SetTop(element, yDpi);
				clipRegion.Value.GetCanvas().Children.Add(element);
			}
			else
			{
				if (xIsRight)
				{
					//adjust to the right
					FixedPage.SetRight(element, _fixedPage.Width - absoluteXDpi);
				}
				else
				{
					FixedPage.SetLeft(element, absoluteXDpi);
				}
				FixedPage.SetTop(element, absoluteYDpi);
				_fixedPage.Children.Add(element);
			}
		}

		/// <summary>
		/// Builds one PathGeometry from every path, with each point scaled by the path's scale
		/// factors, converted to DIPs and optionally mirrored inside the path box. A figure is
		/// started lazily at the current point before the first drawing segment. Close and MoveTo
		/// segments end the figure so the next drawing segment starts a new one. Returns null for
		/// no paths, and throws for segment types it does not handle.
		/// </summary>
		public static PathGeometry GetWpfPathFromDomShape(Shapes.Shape shape, IList<Shapes.Path> paths, bool isHorizontallyFlipped, bool isVerticallyFlipped, double x, double y, double width, double height)
		{
			if (paths == null || paths.Count == 0)
			{
				return null;
			}

			var pathGeometry = new PathGeometry();
			pathGeometry.FillRule = FillRule.Nonzero;

			//NOTE for path we use Dips instead of \points,
			//because System.Windows.Media.PathFigure
			//does not provide scaling for line/move/arc/quadratic segments

			for (int i = 0; i < paths.Count; i++)
			{
				Shapes.Path path = paths[i];
				double shapePathWidth;
				double shapePathHeight;
				double scaleX;
				double scaleY;
				// Scale factors map the path's own coordinate space onto the requested width and
				// height; the path box size is also used for flipping.
				PathHelper.GetPathSizeAndScaling(width, height, path, out shapePathWidth, out shapePathHeight, out scaleX, out scaleY);
				var trans = new PathTransform(shape, x, y, width, height, path.Width, path.Height);
				double pathWidth = shapePathWidth * POINTS_TO_DIPS;
				double pathHeight = shapePathHeight * POINTS_TO_DIPS;

				double currX = trans.Transform(path.StartingPointX) * scaleX * POINTS_TO_DIPS;
				double currY = trans.Transform(path.StartingPointY) * scaleY * POINTS_TO_DIPS;
				GetWpfPathFromDomShape_FlipPointHorizontallyOrVertically(pathWidth, pathHeight, ref currX, ref currY,
					isHorizontallyFlipped, isVerticallyFlipped);

				PathFigure pathFigure = null;
				for (int j = 0; j < path.Segments.Count; j++)
				{
					Shapes.PathSegment segment = path.Segments[j];
					if (pathFigure == null)
					{
						pathFigure = new PathFigure();
						pathGeometry.Figures.Add(pathFigure);
						pathFigure.StartPoint = new System.Windows.Point(currX, currY);
						pathFigure.IsFilled = path.FillMode != Shapes.PathFillMode.None;
					}

					// Currents stay where they were, so a drawing segment after a close starts its
					// new figure at the last reached point.
					if (segment is Shapes.CloseSegment)
					{
						pathFigure.IsClosed = true;
						pathFigure = null;
					}
					else if (segment is Shapes.MoveToSegment)
					{
						Shapes.MoveToSegment moveTo = (Shapes.MoveToSegment)segment;
						double toX;
						double toY;
						toX = trans.Transform(moveTo.X) * scaleX * POINTS_TO_DIPS;
						toY = trans.Transform(moveTo.Y) * scaleY * POINTS_TO_DIPS;

						GetWpfPathFromDomShape_FlipPointHorizontallyOrVertically(pathWidth, pathHeight,
							ref toX, ref toY, isHorizontallyFlipped, isVerticallyFlipped);

						pathFigure = null;

						currX = toX;
						currY = toY;
					}
					else if (segment is Shapes.LineToSegment)
					{
						Shapes.LineToSegment lineTo = (Shapes.LineToSegment)segment;
						double toX;
						double toY;
						toX = trans.Transform(lineTo.X) * scaleX * POINTS_TO_DIPS;
						toY = trans.Transform(lineTo.Y) * scaleY * POINTS_TO_DIPS;

						GetWpfPathFromDomShape_FlipPointHorizontallyOrVertically(pathWidth, pathHeight,
							ref toX, ref toY, isHorizontallyFlipped, isVerticallyFlipped);

						LineSegment lineSegment = new LineSegment(new System.Windows.Point(toX, toY), true);
						pathFigure.Segments.Add(lineSegment);

						currX = toX;
						currY = toY;
					}
					else if (segment is Shapes.ArcToSegment)
					{
						Shapes.ArcToSegment arcTo = (Shapes.ArcToSegment)segment;
						double startAngle = trans.Transform(arcTo.StartAngle);
						double swingAngle = trans.Transform(arcTo.SwingAngle);
						double width1 = trans.Transform(arcTo.WidthRadius);
						double height1 = trans.Transform(arcTo.HeightRadius);

						// Magnitudes above 10 are treated as the large integer angle unit and
						// converted; smaller values are taken as radians already. For example,
						// 5400000 becomes 90 degrees and then 1.5708 radians.
						if (startAngle > 10 || startAngle < -10)
						{
							startAngle /= 60000; //ASB to degrees
							startAngle *= Math.PI / 180.0; //degrees to radians
						}
						if (swingAngle > 10 || swingAngle < -10)
						{
							swingAngle /= 60000; //ASB to degrees
							swingAngle *= Math.PI / 180.0; //degrees to radians
						}
						// An exact full turn is nudged below 2*PI, because the arc's end point
						// would equal its start and draw nothing.
						if (swingAngle == Math.PI * 2)
						{
							//Swing angle of 360 degrees results in no shape, so subtract a small amount 
							//to have something drawn on the page
							swingAngle -= 0.005;
						}
						// Wrapped into one turn, so a start of 3PI/2 with a swing of PI gives
						// PI/2.
						double endAngle = (startAngle + swingAngle) % (Math.PI * 2);

						double top, left, bottom, right, extraX, extraY;
						PathHelper.GetEllipseBoundaries(ref width1, ref height1, ref startAngle, ref endAngle, ref swingAngle, scaleX, scaleY, out left, out top, out right, out bottom, out extraX, out extraY);

						double width1Dips = width1 * POINTS_TO_DIPS;
						double height1Dips = height1 * POINTS_TO_DIPS;
						double rightX = right * POINTS_TO_DIPS;
						double bottomY = bottom * POINTS_TO_DIPS;
						// The boundary values are offsets, so the arc end point is the current
						// point shifted by right and bottom in DIPs.
						rightX += currX;
						bottomY += currY;
						ArcSegment arcSegment = new ArcSegment();
						pathFigure.Segments.Add(arcSegment);
						// An arc of half a turn or more in either direction needs the large-arc
						// flag; positive swings run clockwise.
						arcSegment.IsLargeArc = swingAngle >= Math.PI || swingAngle <= -Math.PI;
						arcSegment.Point = new System.Windows.Point(rightX, bottomY);
						arcSegment.Size = new System.Windows.Size(width1Dips, height1Dips);
						arcSegment.SweepDirection = swingAngle > 0 ? SweepDirection.Clockwise : SweepDirection.Counterclockwise;

						currX = rightX;
						currY = bottomY;
					}
					else if (segment is Shapes.QuadraticBezierToSegment)
					{
						Shapes.QuadraticBezierToSegment quadraticTo = (Shapes.QuadraticBezierToSegment)segment;
						double toX1;
						double toY1;
						double toX2;
						double toY2;

						toX1 = trans.Transform(quadraticTo.X1) * scaleX * POINTS_TO_DIPS;
						toY1 = trans.Transform(quadraticTo.Y1) * scaleY * POINTS_TO_DIPS;
						toX2 = trans.Transform(quadraticTo.X2) * scaleX * POINTS_TO_DIPS;
						toY2 = trans.Transform(quadraticTo.Y2) * scaleY * POINTS_TO_DIPS;
						GetWpfPathFromDomShape_FlipPointHorizontallyOrVertically(pathWidth, pathHeight,
							ref toX1, ref toY1, isHorizontallyFlipped, isVerticallyFlipped);
						GetWpfPathFromDomShape_FlipPointHorizontallyOrVertically(pathWidth, pathHeight,
							ref toX2, ref toY2, isHorizontallyFlipped, isVerticallyFlipped);

						QuadraticBezierSegment quadraticBezier = new QuadraticBezierSegment(
							new System.Windows.Point(toX1, toY1),
							new System.Windows.Point(toX2, toY2),
							true);
						pathFigure.Segments.Add(quadraticBezier);

						currX = toX2;
						currY = toY2;
					}
					else if (segment is Shapes.CubicBezierToSegment)
					{
						Shapes.CubicBezierToSegment cubicTo = (Shapes.CubicBezierToSegment)segment;
						double toX1;
						double toY1;
						double toX2;
						double toY2;
						double toX3;
						double toY3;

						toX1 = trans.Transform(cubicTo.X1) * scaleX * POINTS_TO_DIPS;
						toY1 = trans.Transform(cubicTo.Y1) * scaleY * POINTS_TO_DIPS;
						toX2 = trans.Transform(cubicTo.X2) * scaleX * POINTS_TO_DIPS;
						toY2 = trans.Transform(cubicTo.Y2) * scaleY * POINTS_TO_DIPS;
						toX3 = trans.Transform(cubicTo.X3) * scaleX * POINTS_TO_DIPS;
						toY3 = trans.Transform(cubicTo.Y3) * scaleY * POINTS_TO_DIPS;
						GetWpfPathFromDomShape_FlipPointHorizontallyOrVertically(pathWidth, pathHeight,
							ref toX1, ref toY1, isHorizontallyFlipped, isVerticallyFlipped);
						GetWpfPathFromDomShape_FlipPointHorizontallyOrVertically(pathWidth, pathHeight,
							ref toX2, ref toY2, isHorizontallyFlipped, isVerticallyFlipped);
						GetWpfPathFromDomShape_FlipPointHorizontallyOrVertically(pathWidth, pathHeight,
							ref toX3, ref toY3, isHorizontallyFlipped, isVerticallyFlipped);

						BezierSegment cubicBezier = new BezierSegment(
							new System.Windows.Point(toX1, toY1),
							new System.Windows.Point(toX2, toY2),
							new System.Windows.Point(toX3, toY3),
							true);
						pathFigure.Segments.Add(cubicBezier);

						currX = toX3;
						currY = toY3;
					}
					else
					{
						throw new Exception(string.Format("PathSegment type \"{0}\" is not implemented.", segment.GetType()));
					}
				}
			}
			return pathGeometry;
		}

		/// <summary>
		/// Mirrors a point inside the path box: with width 100 an x of 20 becomes 80, and likewise
		/// y against height.
		/// </summary>
		private static void GetWpfPathFromDomShape_FlipPointHorizontallyOrVertically(double width, double height, ref double x, ref double y,
			bool isHorizontallyFlipped, bool isVerticallyFlipped)
		{
			if (isHorizontallyFlipped)
			{
				x = width - x;
			}
			if (isVerticallyFlipped)
			{
				y = height - y;
			}
		}

		internal static double ConvertPointsToDips(double points)
		{
			return points * POINTS_TO_DIPS;
		}

		internal static string ConvertPointsToDipsString(double points)
		{
			// Keeps at most one decimal and always uses a dot as the separator, so 10pt gives
			// "13.3" even under a comma-decimal culture.
			return string.Format(CultureInfo.InvariantCulture, "{0:0.#}", points * 96/72);
		}

		internal static System.Windows.Media.Color ConvertColorToWpfColor(Color color)
		{
			// Color.Empty becomes fully transparent, so gradient stops built from it vanish rather
			// than failing.
			if (color != Color.Empty)
			{
				return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
			}
			return System.Windows.Media.Colors.Transparent;
		}

		internal static System.Windows.Media.Brush ConvertColorToWpfBrush(Color color)
		{
			// Unlike ConvertColorToWpfColor, Color.Empty yields no brush at all, so the caller's
			// fill or stroke is left unset.
			if (color != Color.Empty)
			{
				return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
			}
			return (System.Windows.Media.Brush)null;
		}

		/// <summary>
		/// Solid and linear gradient brushes are converted and frozen; any other brush type, or
		/// null, returns null, and the element is then drawn without that fill or stroke.
		/// </summary>
		internal static System.Windows.Media.Brush ConvertBrushToWpfBrush(Brush brush)
		{
			if (brush is SolidColorBrush)
			{
				Color value = ((SolidColorBrush)brush).Color;
				var brushWS = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B));
				// Freezing the brush brings an incredible performance improvement
				// http://msdn.microsoft.com/en-us/library/ms750509.aspx
				brushWS.Freeze();
				return brushWS;
			}
			if (brush is LinearGradientBrush)
			{
				LinearGradientBrush lgBrush = (LinearGradientBrush)brush;
				System.Windows.Media.GradientStopCollection gradientStopCollection = new System.Windows.Media.GradientStopCollection();
				// Stops are sorted by offset before they are copied, so their input order does not
				// matter.
				List<GradientStop> gsStops = lgBrush.GradientStops.OrderBy(s => s.Offset).ToList();
				for (int i = 0; i < gsStops.Count; i++)
				{
					var gsStop = gsStops[i];
					gradientStopCollection.Add(new System.Windows.Media.GradientStop(ConvertColorToWpfColor(gsStop.Color), gsStop.Offset));
				}
				double angleRad = lgBrush.Angle * Math.PI / 180.0;
				// The gradient axis runs through the centre of the relative 0..1 box at the given
				// angle, reaching 0.7 to each side so that the corners are covered. At angle 0 it
				// goes from (-0.2, 0.5) to (1.2, 0.5); at 90 degrees it runs downward.
				System.Windows.Point from = new System.Windows.Point(0.5 - 0.7 * Math.Cos(angleRad), 0.5 - 0.7 * Math.Sin(angleRad));
				System.Windows.Point to = new System.Windows.Point(0.5 + 0.7 * Math.Cos(angleRad), 0.5 + 0.7 * Math.Sin(angleRad));
				var gradientBrush = new System.Windows.Media.LinearGradientBrush(gradientStopCollection, from, to);
				// Freezing the brush brings an incredible performance improvement
				// http://msdn.microsoft.com/en-us/library/ms750509.aspx
				gradientBrush.Freeze();
				return gradientBrush;
			}

			return null;
		}

		#endregion
	}
}
