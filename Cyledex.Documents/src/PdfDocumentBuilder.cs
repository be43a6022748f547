/*
 * Renders a laid-out document into a PDF with PDFsharp and writes it to a caller-supplied stream.
 * BeginDocument creates the PdfDocument and each BeginPage adds a page and a fresh XGraphics
 * canvas, so every drawing, bookmark and link call goes to the page opened most recently.
 * EndDocument applies any encryption settings and saves. Clip regions and rotate or scale
 * transforms rely on the canvas's saved graphics states, so each Set call must be matched by its
 * Clear call in nested order. Shape outlines are turned into XGraphicsPath figures by
 * BuildPathGeometry, which maps every segment point into the shape's box on the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Pagination;
using Cyledex.Documents.ObjectModel.Saving.FixedDocument;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Shapes.Expressions;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Brush = Cyledex.Documents.ObjectModel.Brush;
using Font = Cyledex.Drawing.Font;
using MemoryStream = System.IO.MemoryStream;
using Path = Cyledex.Documents.ObjectModel.Shapes.Path;
using Stream = System.IO.Stream;

internal sealed class PdfDocumentBuilder : IBuilder
{
  readonly Document document;
  readonly PdfSaveOptions options;
  readonly Stream outputStream;
  /// <summary>
  /// Replaced by each BeginPage, so drawing before the first page dereferences null and throws
  /// NullReferenceException.
  /// </summary>
  PdfDocument pdfDocument;
  PdfPage page;
  XGraphics pdfCanvas;
  /// <summary>
  /// Created on the first bookmark whose level is above zero; it holds the chain of ancestors that
  /// later, deeper bookmarks can nest under.
  /// </summary>
  Stack<OutlineEntry> outlineStack;
  /// <summary>
  /// Created on the first image and kept for the whole document, so a key drawn on several pages is
  /// decoded only once.
  /// </summary>
  Dictionary<string, XImage> imageCache;
  private readonly Stack<XGraphicsState> stateStack = new Stack<XGraphicsState>();
  /// <summary>
  /// SetClipRegion and SuspendClipRegion each push a state here, and ClearClipRegion pops one, so
  /// the calls must pair; popping an empty stack throws InvalidOperationException.
  /// </summary>
  private readonly Stack<XGraphicsState> clipStack = new Stack<XGraphicsState>();

  public PdfDocumentBuilder (
    Document document, PdfSaveOptions options, Stream outputStream)
  {
    this.document = document;
    this.options = options;
    this.outputStream = outputStream;
  }

  public void BeginDocument ()
  {
    // Fonts are resolved through the manager the layout chose (FontMetrics.UseFonts).
    pdfDocument = new PdfDocument ();
  }

  public void EndDocument ()
  {
    PdfEncryption encryption = options.Encryption;
    if (encryption != null) {
      // Security is set only when some permission is withheld; if every permission is allowed, no
      // passwords are set and the file is saved unencrypted.
      if (encryption.Permissions == null || !encryption.Permissions.AllowsAll()) {
        PdfSharp.Pdf.Security.PdfSecuritySettings securityHandler =
          pdfDocument.SecuritySettings;
        securityHandler.UserPassword = encryption.UserPassword;
        securityHandler.OwnerPassword = encryption.OwnerPassword;
        // A null permission set reaches this line only through the check above and is then treated
        // as forbidding everything.
        PdfPermissions permissions = encryption.Permissions ??
          PdfPermissions.ForbidAll;
        // PDFsharp 6 has no separate accessibility-extraction permission (it always grants it), so
        // permissions.AccessibilityExtractContent has nothing to set here.
        securityHandler.PermitAnnotations = permissions.ModifyAnnotations;
        securityHandler.PermitAssembleDocument = permissions.AssembleDocument;
        securityHandler.PermitExtractContent = permissions.ExtractContent;
        securityHandler.PermitFormsFill = permissions.FillInForms;
        securityHandler.PermitFullQualityPrint = permissions.Print ==
          PdfPrintPermission.HighResolution;
        securityHandler.PermitModifyDocument = permissions.ModifyDocument;
        securityHandler.PermitPrint = (uint) permissions.Print != 0;
      }
    }

    // The false argument leaves the output stream open for the caller.
    pdfDocument.Save (outputStream, false);
  }

  public void BeginPage (
    SectionPage canvas)
  {
    page = pdfDocument.Pages.Add();

    page.Orientation =
      canvas.GetSection().PageSetup.Orientation ==
        Orientation.Landscape ? PdfSharp.PageOrientation.Landscape : PdfSharp.PageOrientation.Portrait;
    // Canvas sizes are in points and are passed through unchanged.
    page.Width = XUnit.FromPoint(canvas.GetWidth());
    page.Height = XUnit.FromPoint(canvas.GetHeight());

    pdfCanvas = XGraphics.FromPdfPage (page);

    Brush brush;
    // A document-wide background brush, when one is stored, fills the whole page first so
    // everything drawn later lies on top of it.
    if (document.TryGetValue<Brush>(Document.backgroundKey, out brush)) {
      DrawRectangle (brush, 0, 0, canvas.GetWidth(), canvas.GetHeight());
    }
  }

  public void EndPage ()
  {
  }

  public void AddBookmark (
    string title, OutlineLevel level)
  {
    PdfOutline parentOutline = null;
    // For a nested bookmark, entries at the same or a deeper level are popped, and the entry left
    // on top becomes the parent. Example: with levels 1 and 2 stacked, a new level-2 entry pops
    // the old 2 and goes under the 1, while a new level-1 entry pops both and goes to the top
    // level.
    if (level > 0 && outlineStack != null && outlineStack.Count > 0) {
        while (outlineStack.Count > 0 && outlineStack.Peek().GetLevel() >= level) {
            outlineStack.Pop();
        }
        if (outlineStack.Count > 0) {
            OutlineEntry t = outlineStack.Peek();
            parentOutline = t.GetOutline();
        }
    }

    // The outline targets the current page, so bookmarks must be added after the BeginPage of the
    // page they point to.
    PdfOutline outline =
      new PdfOutline (title, page);
    if (parentOutline != null) {
        parentOutline.Outlines.Add (outline);
    } else {
        pdfDocument.Outlines.Add (outline);
    }

    // Level-zero bookmarks go to the top level and are not pushed, so they never become parents.
    if (level > 0) {
        if (outlineStack == null) {
            outlineStack = new Stack<OutlineEntry>();
        }
        outlineStack.Push (new OutlineEntry (outline, level));
    }
  }

  /// <summary>
  /// Pairs an outline node with its level so AddBookmark can find the nearest shallower ancestor.
  /// </summary>
  private struct OutlineEntry
  {
    readonly PdfOutline outline;
    readonly OutlineLevel level;

    public OutlineEntry (PdfOutline outline, OutlineLevel level)
    {
      this.outline = outline;
      this.level = level;
    }
    public PdfOutline GetOutline ()
    {
      return outline;
    }
    public OutlineLevel GetLevel ()
    {
      return level;
    }
  }

  public void DrawLine (
    Brush brush, double thickness,
    double x1, double y1, double x2, double y2)
  {
    XPen graphicsOptions = CreatePen(brush, thickness, ShapeBorderDashType.Solid);
    pdfCanvas.DrawLine (graphicsOptions, x1, y1, x2, y2);
  }

  public void DrawRectangle (
    Brush brush, double x, double y, double width, double height)
  {
    // The empty rectangle only affects gradient brushes, which CreateBrush stretches over the
    // given rectangle.
    pdfCanvas.DrawRectangle (CreateBrush(brush, default(XRect)), x, y, width, height);
  }

  public void DrawRectangle (
    Brush brushFore, Brush brushBack,
    double borderThickness,
    double x, double y, double width, double height)
  {
    // brushBack outlines the rectangle as a pen and brushFore fills it.
    pdfCanvas.DrawRectangle (
      CreatePen(brushBack, borderThickness, ShapeBorderDashType.Solid),
      CreateBrush(brushFore, default(XRect)),
      x, y, width, height);
  }

  public void DrawGeometryShape (
    Shape shape, Brush brushFill, Brush brushStroke,
    double strokeThickness, ShapeBorderDashType dashType,
    bool fitToWidth, bool fitToHeight,
    double left, double top,
    double width, double height)
  {
    // A shape without paths draws nothing.
    if (shape.Paths == null) {
      return;
    }
    foreach (Path path in shape.Paths) {
      // Each path is built and drawn on its own so it can take its own fill and stroke.
      XGraphicsPath graphicsPath = BuildPathGeometry(path,
        shape, fitToWidth, fitToHeight, left, top, width, height);

      Brush brush =
        PathHelper.GetFillBrush(path, brushFill);

      XPen pen = null;
      // A stroke is drawn only when the path asks for one and a stroke brush is given; CreatePen
      // can still return null for zero thickness or a transparent color.
      if (path.HasStroke && brushStroke != null) {
        pen = CreatePen(brushStroke, strokeThickness, dashType);
      }

      if (brush != null) {
        pdfCanvas.DrawPath (pen, CreateBrush(brush,
          new XRect(left, top,
            left + width, top + height)), graphicsPath);
      } else if (pen != null) {
        pdfCanvas.DrawPath (pen, graphicsPath);
      } else {
        // With neither fill nor stroke, the path is drawn with a transparent zero-width pen, which
        // leaves no visible mark.
        pdfCanvas.DrawPath (new XPen (XColors.Transparent, 0d), graphicsPath);
      }
    }
  }

  public void DrawBorder (
    Brush brush, double x, double y, double width, double height,
    double thickness, ShapeBorderJointType joints)
  {
    // The clip is a frame made of four strips: left and right at full height, top and bottom
    // between them. Example: x=0, y=0, width=100, height=50, thickness=4 gives (0,0,4,50),
    // (4,0,92,4), (96,0,4,50) and (4,46,92,4).
    XGraphicsPath path = new XGraphicsPath();
    path.AddRectangle (new XRect (x, y, thickness, height));
    path.AddRectangle (new XRect (x + thickness, y,
      width - thickness * 2, thickness));
    path.AddRectangle (new XRect (
      x + width - thickness, y, thickness, height));
    path.AddRectangle (new XRect (x + thickness,
      y + height - thickness, width - thickness * 2, thickness));

    // The saved state confines the frame clip to this call; Restore at the end removes it again.
    pdfCanvas.Save();
    pdfCanvas.IntersectClip (path);

    // The whole outer shape is filled, but only the part inside the frame shows, so the joint type
    // only changes the outer corners.
    switch (joints) {
    case ShapeBorderJointType.Round:
      // Corners are rounded with an ellipse as wide and as high as the border thickness.
      pdfCanvas.DrawRoundedRectangle (CreateBrush(brush, default(XRect)), x, y, width, height,
        thickness, thickness);
      break;

    case ShapeBorderJointType.Bevel: {
      // Each corner is cut by half the thickness, forming an octagon; a thickness of 4 cuts 2
      // units off each side of every corner.
      var d = thickness / 2;
      XGraphicsPath gpath = new XGraphicsPath();
      gpath.AddPolygon(new XPoint[] {
        new XPoint (x, y + height - d),
        new XPoint (x, y + d),
        new XPoint (x + d, y),
        new XPoint (x + width - d, y),
        new XPoint (x + width, y + d),
        new XPoint (x + width, y + height - d),
        new XPoint (x + width - d, y + height),
        new XPoint (x + d, y + height)
      });
      pdfCanvas.DrawPath (CreateBrush(brush, default(XRect)), gpath);
      break;
    }

    default:
      pdfCanvas.DrawRectangle (CreateBrush(brush, default(XRect)), x, y, width, height);
      break;
    }

    pdfCanvas.Restore();
  }

  public void SetClipRegion (
    double x, double y, double width, double height,
    bool mayOverflow = false)
  {
    // Intersecting only narrows the current clip, so nested regions combine, and the saved state
    // lets ClearClipRegion undo this one.
    clipStack.Push (pdfCanvas.Save());
    pdfCanvas.IntersectClip (new XRect(x, y, x + width, y + height));
  }

  public void SetClipRegion (
    List<Path> paths, Path path, Shape shape,
    double viewportX, double viewportY,
    double viewportWidth, double viewportHeight,
    bool isExclusion = false)
  {
    clipStack.Push (pdfCanvas.Save());

    Path containingPath;
    // Only paths[0] is used, so an empty list throws ArgumentOutOfRangeException. For an
    // exclusion, a square of ±100000 is appended after the path's segments as a separate figure;
    // its coordinates go through the same viewport mapping as the path.
    if (isExclusion) {
      var p = (Path) paths[0].Clone();
      p.Segments.Add (new MoveToSegment (
        Argument.Literal(-100000d), 
        Argument.Literal(-100000d)));
      p.Segments.Add (new LineToSegment (
        Argument.Literal(100000d), 
        Argument.Literal(-100000d)));
      p.Segments.Add (new LineToSegment (
        Argument.Literal(100000d), 
        Argument.Literal(100000d)));
      p.Segments.Add (new LineToSegment (
        Argument.Literal(-100000d), 
        Argument.Literal(100000d)));
      containingPath = p;
    } else {
      containingPath = paths[0];
    }

    // Both fit flags are false, so no point of the clip path is flipped.
    XGraphicsPath osPath = BuildPathGeometry(containingPath, shape,
      false, false,
      viewportX, viewportY, viewportWidth, viewportHeight);

    pdfCanvas.IntersectClip (osPath);
  }

  public void ClearClipRegion ()
  {
    pdfCanvas.Restore (clipStack.Pop());
  }

  public void SuspendClipRegion ()
  {
    // Pushed onto clipStack like a normal clip region, so the next ClearClipRegion undoes it.
    clipStack.Push (pdfCanvas.Save());
    pdfCanvas.IntersectClip (new XRect(0, 0, 100000, 100000));
  }

  // The center of rotation is 'x'/'y'.
  public void SetRotateTransform (
    double angle, double x, double y)
  {
    pdfCanvas.Save();
    // The angle arrives in radians and is converted to degrees; π/2 becomes 90. The Save is not
    // recorded, and ClearRotateTransform's Restore pops the most recent saved state, so these
    // calls must nest properly with the scale transform.
    pdfCanvas.RotateAtTransform (angle * 180 / Math.PI, new XPoint (x, y));
  }

  public void ClearRotateTransform ()
  {
    pdfCanvas.Restore();
  }

  public void SetScaleAtTransform (
    double scaleX, double scaleY, double positionX, double positionY)
  {
    pdfCanvas.Save();
    // Paired with ClearScaleTransform, which pops this saved state.
    pdfCanvas.ScaleAtTransform (scaleX, scaleY, new XPoint (positionX, positionY));
  }

  public void ClearScaleTransform ()
  {
    pdfCanvas.Restore();
  }

  public void DrawString (string text, Font font,
    Brush brushFore, Brush brushBack, double x, double y,
    bool isMetaFile = false)
  {
    if (brushFore == null) {
      brushFore = Brushes.Black;
    }

    XStringFormat format;
    if (!isMetaFile) {
      // y is the baseline and x the left edge; the metafile branch builds a new format with the
      // same baseline and near alignment.
      format = XStringFormats.BaseLineLeft;
    } else {
      format = new XStringFormat();
      format.LineAlignment = XLineAlignment.BaseLine;
      format.Alignment = XStringAlignment.Near;
    }

    // Without kerning the whole string is drawn in one call.
    if (!font.Kerning) {
      pdfCanvas.DrawString (text, font.GetXFont(),
        CreateBrush(brushFore, default(XRect)), new XPoint (x, y), format);
      return;
    }

    // With kerning, each code point is drawn separately, and the pen moves on by the measured
    // width plus the pair's kerning distance times font.Scaling. Example: for "AV", V is drawn at
    // x + width(A) + kern(A,V) × Scaling.
    int[] utf32CodePoints = Cyledex.Drawing.Fonts.UnicodeChar.ConvertStringToUtf32CodePoints(text);
    double left = x;
    bool isKerning = font.Kerning;
    int prev = 0;

    for (int i = 0; i < utf32CodePoints.Length; ++i) {
      // prev starts at 0, so the first glyph gets no kerning adjustment.
      if (isKerning && prev != 0) {
        left += font.GetKerningDistance(prev, utf32CodePoints[i]) *
          font.Scaling;
      }

      // ConvertFromUtf32 gives a surrogate pair for code points above U+FFFF, so each such
      // character is still drawn as one string.
      string s = char.ConvertFromUtf32(utf32CodePoints[i]);
      pdfCanvas.DrawString(s, font.GetXFont(),
        CreateBrush(brushFore, default(XRect)), new XPoint (left, y), format);

      double w = font.MeasureStringWidth(s);
      prev = utf32CodePoints[i];
      left += w;
    }
  }

  /// <summary>
  /// Draws no glyphs, only the underline and strikeout lines a run of spaces of the given length
  /// would show; a null brush means black.
  /// </summary>
  public void DrawEmptySpaceString (
    double length, Font font, Brush brush, double x, double y,
    bool isMetaFile = false)
  {
    if (brush == null) {
      brush = Brushes.Black;
    }
    if (isMetaFile) {
        XStringFormat format = new XStringFormat();
        format.LineAlignment = XLineAlignment.BaseLine;
        format.Alignment = XStringAlignment.Near;
        DrawEmptySpace (length, font,
            CreateBrush(brush, default(XRect)), new XPoint (x, y));
        return;
    }
    
    DrawEmptySpace (length, font, CreateBrush(brush, default(XRect)),
      new XPoint (x, y));
  }

  public void DrawImage (
    ImageInfo image, string cacheKey,
    double originX, double originY, double width, double height)
  {
    XImage img;
    // An image is decoded once per cache key, and its interpolation flag is set only then; later
    // calls with the same key reuse that image and ignore their own data. A null key throws
    // ArgumentNullException from the dictionary.
    if (imageCache == null || !imageCache.TryGetValue (cacheKey, out img)) {
      img = XImage.FromStream (new MemoryStream (image.Data));
      img.Interpolate = options.IsImageInterpolationEnabled;
      if (imageCache == null) {
        imageCache = new Dictionary<string, XImage>();
      }

      imageCache.Add (cacheKey, img);
    }

    pdfCanvas.DrawImage (img, originX, originY, width, height);
  }

  public void AddHyperlink (
    HyperlinkInfo hyperlink, double x, double y,
    double width, double height)
  {
    // Link rectangles use PDF coordinates, which grow upward, so the top-down y is converted.
    // Example: page height 842, y=100 and height 20 give 722.
    y = (double) page.Height - y - height;
    var location = new PdfRectangle (
      new XPoint (x, y), new XSize (width, height));
    // Url takes priority, then page index, then file path; if none is set, no link is added.
    if (hyperlink.Url != null) {
      page.AddWebLink (location, hyperlink.Url);
    } else if (hyperlink.PageIndex != null) {
      // The +1 turns the zero-based page index into a one-based page number.
      page.AddDocumentLink (
        location, hyperlink.PageIndex.Value + 1);
    } else if (hyperlink.FilePath != null) {
      page.AddFileLink (location, hyperlink.FilePath);
    }
  }

  /// <summary>
  /// Empty space of the length drawn with the font: only its underline and strikeout lines show.
  /// </summary>
  void DrawEmptySpace (double length, Font font, XBrush brush, XPoint baseline)
  {
    XFontMetrics metrics = font.GetXFont().Metrics;
    // unit turns font design units into the font size; for a size of 12 and 2048 units per em, one
    // unit is about 0.00586.
    double unit = font.Size / metrics.UnitsPerEm;
    // Each decoration is a rectangle whose top lies at the metric's position from the baseline;
    // since page y grows downward, a negative position moves it below the baseline. If both style
    // flags are set, both lines are drawn.
    if ((font.Style & Cyledex.Drawing.FontStyle.Underline) != 0)
      pdfCanvas.DrawRectangle (brush, baseline.X, baseline.Y - metrics.UnderlinePosition * unit, length, metrics.UnderlineThickness * unit);
    if ((font.Style & Cyledex.Drawing.FontStyle.Strikeout) != 0)
      pdfCanvas.DrawRectangle (brush, baseline.X, baseline.Y - metrics.StrikethroughPosition * unit, length, metrics.StrikethroughThickness * unit);
  }

  /// <summary>
  /// Solid brushes keep their ARGB color. Linear gradients keep only their first and last stops and
  /// run diagonally from the rectangle's top-left to its bottom-right, and a gradient with no stops
  /// makes First throw. Null or other brushes become fully transparent.
  /// </summary>
  static XBrush CreateBrush (Brush brush, XRect rect)
  {
    if (brush is SolidColorBrush) {
      Color color = ((SolidColorBrush) brush).Color;
      return new XSolidBrush (XColor.FromArgb (color.ToArgb()));
    }
    if (brush is LinearGradientBrush) {
      GradientStop stop = ((LinearGradientBrush) brush).GradientStops.First();
      Color startColor = stop.Color;
      stop = ((LinearGradientBrush) brush).GradientStops.Last();
      Color endColor = stop.Color;
      return new XLinearGradientBrush (
        rect.TopLeft, rect.BottomRight,
        XColor.FromArgb (startColor.ToArgb()), XColor.FromArgb (endColor.ToArgb()));
    }

    return new XSolidBrush (XColor.FromArgb (0, 0, 0, 0));
  }

  /// <summary>
  /// Returns null for zero width or a transparent solid color, so callers draw without a stroke.
  /// Brushes that are not solid colors give a black pen.
  /// </summary>
  static XPen CreatePen (Brush brush, double width,
    ShapeBorderDashType dashType)
  {
    if (width == 0.0) {
      return null;
    }

    XPen penBorder;
    if (brush is SolidColorBrush) {
      Color lineColor = ((SolidColorBrush) brush).Color;
      if (lineColor.IsTransparent()) {
        return null;
      }
      penBorder = new XPen(XColor.FromArgb (lineColor.ToArgb()), width);
    } else {
      penBorder = new XPen(XColors.Black, width);
    }

    switch (dashType) {
    case ShapeBorderDashType.Dash:
      penBorder.DashStyle = (XDashStyle.Dash);
      break;
    case ShapeBorderDashType.DashDot:
      penBorder.DashStyle = (XDashStyle.DashDot);
      break;
    // LongDashDotDot maps to PDFsharp's plain DashDotDot.
    case ShapeBorderDashType.LongDashDotDot:
      penBorder.DashStyle = (XDashStyle.DashDotDot);
      break;
    case ShapeBorderDashType.RoundDot:
      // A near-zero dash with round caps renders each dash as a round dot, separated by gaps of
      // 2.1.
      penBorder.DashPattern = new []{1e-6, 2.1};
      penBorder.LineCap = XLineCap.Round;
      break;
    case ShapeBorderDashType.SquareDot:
      penBorder.DashStyle = (XDashStyle.Dot);
      break;
    default:
      break;
    }
    return penBorder;
  }

  /// <summary>
  /// Builds each path on its own and appends it unconnected, so the combined path keeps separate
  /// figures.
  /// </summary>
  public XGraphicsPath BuildPathGeometries (List<Path> paths,
    Shape shape, bool fitToWidth, bool fitToHeight,
    double left, double top, double width, double height)
  {
    XGraphicsPath gp = new XGraphicsPath();
    for (int index = 0; index < paths.Count; index++) {
      XGraphicsPath pgp = BuildPathGeometry (paths[index], shape,
        fitToWidth, fitToHeight, left, top, width, height);
      gp.AddPath (pgp, false);
    }

    return gp;
  }

  public XGraphicsPath BuildPathGeometry (Path path,
    Shape shape, bool fitToWidth, bool fitToHeight,
    double left, double top, double width, double height)
  {
    // Every point is mapped as left or top plus the transformed argument times the scale factor,
    // then possibly mirrored within the box by FlipPoint. Example: left 10, a transformed x of 50
    // and a scale factor of 0.5 give 35. offsetX and offsetY track the current point between
    // segments.
    XGraphicsPath graphicsPath = new XGraphicsPath();

    double sizeScaleFactorX, sizeScaleFactorY,
      scaleFactorX, scaleFactorY, offsetX, offsetY;
    PathHelper.GetPathSizeAndScaling(width, height, path, out sizeScaleFactorX,
      out sizeScaleFactorY, out scaleFactorX, out scaleFactorY);

    var context = new PathTransform(shape, left, top,
      width, height, sizeScaleFactorX, sizeScaleFactorY);

    offsetX = left + context.Transform(path.StartingPointX) *
      scaleFactorX;
    offsetY = top + context.Transform(path.StartingPointY) *
      scaleFactorY;

    PathHelper.FlipPoint(left, top, width, height, ref offsetX, ref offsetY,
      fitToWidth, fitToHeight);

    for (int segm = 0; segm < path.Segments.Count; ++segm) {
      PathSegment segment = path.Segments[segm];

      // Closing does not move the current point, so the next segment continues from the last point
      // rather than from the figure's start.
      if (segment is CloseSegment) {
        graphicsPath.CloseFigure();
        continue;
      }

      var moveTo = segment as MoveToSegment;
      if (moveTo != null) {
        double nextX = left + context.Transform(moveTo.X) *
          scaleFactorX;
        double nextY = top + context.Transform(moveTo.Y) *
          scaleFactorY;

        PathHelper.FlipPoint(left, top, width, height,
          ref nextX, ref nextY, fitToWidth, fitToHeight);
        // StartFigure begins a new subpath, and the move only sets the current point without
        // drawing.
        graphicsPath.StartFigure ();

        offsetX = nextX;
        offsetY = nextY;

        continue;
      }

      var lineTo = segment as LineToSegment;
      if (lineTo != null) {
        double nextX = left + context.Transform(lineTo.X) *
          scaleFactorX;
        double nextY = top + context.Transform(lineTo.Y) *
          scaleFactorY;

        PathHelper.FlipPoint(left, top, width, height,
          ref nextX, ref nextY, fitToWidth, fitToHeight);

        graphicsPath.AddLine(
          offsetX, offsetY, nextX, nextY);

        offsetX = nextX;
        offsetY = nextY;

        continue;
      }

      var arcTo = segment as ArcToSegment;
      if (arcTo != null) {
        double radiusOfEllhipseA =
          context.Transform(arcTo.WidthRadius);
        double radiusOfEllhipseB =
          context.Transform(arcTo.HeightRadius);

        double startPointAngle =
          context.Transform(arcTo.StartAngle);
        double swingAngle =
          context.Transform(arcTo.SwingAngle);

        // Angles beyond ±10 are read as 60000ths of a degree, so 5400000 becomes 90. Smaller
        // values are taken as degrees.
        if (startPointAngle > 10 || startPointAngle < -10) {
          startPointAngle = startPointAngle / 60000;
        }
        if (swingAngle > 10 || swingAngle < -10) {
          swingAngle = swingAngle / 60000;
        }
        // A full 360° sweep is reduced to 359.95 so the start and end angles differ.
        if (swingAngle == 360) {
          swingAngle -= 0.05;
        }

        // The end angle wraps past 360: a start of 300 with a sweep of 120 ends at 60.
        double endPointAngle = (startPointAngle + swingAngle)
          % 360;

        double startPointAngleRadians =
          startPointAngle * Math.PI / 180;
        double endPointAngleRadians =
          endPointAngle * Math.PI / 180;
        double swingAngleRadians =
          swingAngle * Math.PI / 180;

        double nextStartPointX,
          nextStartPointY, nextEndPointX,
          nextEndPointY,
          centerX, centerY;

        // Radii and angles are passed by reference, so the values after this call are the ones
        // used below.
        PathHelper.GetEllipseBoundaries(ref radiusOfEllhipseA, ref radiusOfEllhipseB,
          ref startPointAngleRadians, ref endPointAngleRadians,
          ref swingAngleRadians, scaleFactorX, scaleFactorY,
          out nextStartPointX, out nextStartPointY,
          out nextEndPointX, out nextEndPointY,
          out centerX, out centerY);

          // GetEllipseBoundaries returns points relative to the current point, so the current offset is added to
          // place them on the page.
          nextStartPointX = nextStartPointX + offsetX;
          nextStartPointY = nextStartPointY + offsetY;
          nextEndPointX = nextEndPointX + offsetX;
          nextEndPointY = nextEndPointY + offsetY;

        startPointAngle = startPointAngleRadians * 180 /
          Math.PI;
        swingAngle = swingAngleRadians * 180 / Math.PI;
        // The arc is sized at twice each radius, and afterwards its end point becomes the current
        // point.
        graphicsPath.AddArc (
          nextStartPointX,
          nextStartPointY,
          radiusOfEllhipseA * 2, radiusOfEllhipseB * 2,
          startPointAngle, swingAngle);

        offsetX = nextEndPointX;
        offsetY = nextEndPointY;

        continue;
      }

      var q2Bezier = segment as QuadraticBezierToSegment;
      if (q2Bezier != null) {
        double x1 = left + context.Transform(q2Bezier.X1) *
          scaleFactorX;
        double y1 = top + context.Transform(q2Bezier.Y1) *
          scaleFactorY;

        double x2 = left + context.Transform(q2Bezier.X2) *
          scaleFactorX;
        double y2 = top + context.Transform(q2Bezier.Y2) *
          scaleFactorY;

        PathHelper.FlipPoint(left, top, width, height,
          ref x1, ref y1, fitToWidth, fitToHeight);
        PathHelper.FlipPoint(left, top, width, height,
          ref x2, ref y2, fitToWidth, fitToHeight);

        // A quadratic curve becomes a cubic one by placing each control point two thirds of the
        // way from an end point toward the quadratic control. Example: from (0,0) with control
        // (30,60) and end (90,0), this gives (20,40) and (50,40).
        double c1X = offsetX + 2.0 / 3.0 * (x1 - offsetX);
        double c1Y = offsetY + 2.0 / 3.0 * (y1 - offsetY);
        double c2X = x2 + 2.0 / 3.0 * (x1 - x2);
        double c2Y = y2 + 2.0 / 3.0 * (y1 - y2);

        double finalX = x2;
        double finalY = y2;

        graphicsPath.AddBezier (offsetX, offsetY,
          c1X, c1Y, c2X, c2Y, finalX, finalY);

        offsetX = finalX;
        offsetY = finalY;

        continue;
      }

      var cBezier = segment as CubicBezierToSegment;
      if (cBezier != null) {
        // All three cubic points are mapped and flipped, and the curve starts from the current
        // point.
        double c1X = left + context.Transform(cBezier.X1) *
          scaleFactorX;
        double c1Y = top + context.Transform(cBezier.Y1) *
          scaleFactorY;

        double c2X = left + context.Transform(cBezier.X2) *
          scaleFactorX;
        double c2Y = top + context.Transform(cBezier.Y2) *
          scaleFactorY;

        double finalX = left + context.Transform(cBezier.X3) *
          scaleFactorX;
        double finalY = top + context.Transform(cBezier.Y3) *
          scaleFactorY;

        PathHelper.FlipPoint(left, top, width, height,
          ref c1X, ref c1Y, fitToWidth, fitToHeight);
        PathHelper.FlipPoint(left, top, width, height,
          ref c2X, ref c2Y, fitToWidth, fitToHeight);
        PathHelper.FlipPoint(left, top, width, height,
          ref finalX, ref finalY, fitToWidth, fitToHeight);

        graphicsPath.AddBezier (
          offsetX, offsetY, c1X, c1Y, c2X, c2Y, finalX, finalY);

        offsetX = finalX;
        offsetY = finalY;

        continue;
      }

      // Any segment type not handled above stops the build with an exception that names the type.
      throw new Exception (string.Format (
        ResourceStrings.hwa(1626261730), segment.GetType()));
    }

    return graphicsPath;
  }
}
