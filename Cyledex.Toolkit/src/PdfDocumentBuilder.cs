/*
 * Renders paginated document content into a PDF through PdfSharp, acting as the IBuilder the
 * layout code drives. BeginDocument registers the font resolver and creates the PdfDocument, each
 * BeginPage adds a page and a fresh XGraphics that all later drawing uses, and EndDocument applies
 * optional encryption and writes to the output stream, so calls must follow that order. Clip
 * regions and transforms are layered with graphics-state saves that callers must undo in reverse
 * order. Decoded images are cached by identifier for the whole document, and bookmarks nest
 * through a stack of open outline entries.
 */
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Documents.Pagination;
using Cyledex.Toolkit.Documents.Saving.FixedDocument;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Shapes.Expressions;
using Cyledex.Toolkit.Fonts;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfPage = PdfSharp.Pdf.PdfPage;
using PdfPageOrientation = PdfSharp.PageOrientation;
using Path = Cyledex.Toolkit.Documents.Shapes.Path;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

sealed class PdfDocumentBuilder : IBuilder
{
    private Document m_Document;
    private PdfSaveOptions m_SaveOptions;
    private Stream m_OutStream;

    private PdfDocument m_PdfDocument;
    /// <summary>
    /// Page and graphics of the page being built; BeginPage replaces both, and hyperlinks and
    /// bookmarks attach to this page.
    /// </summary>
    private PdfPage m_PdfPage;
    private XGraphics m_XGraphics;
    /// <summary>
    /// Open bookmarks with a level above zero, deepest on top; created on the first such bookmark.
    /// </summary>
    private Stack<OutlineEntry> m_BookmarkInfoStack;

    /// <summary>
    /// One saved graphics state per SetClipRegion or SuspendClipRegion call, popped by
    /// ClearClipRegion.
    /// </summary>
    Stack<XGraphicsState> m_XClipStack = new Stack<XGraphicsState>();
    /// <summary>
    /// Created on the first DrawImage call and kept across pages.
    /// </summary>
    Dictionary<string, XImage> m_cachedImages;

    public PdfDocumentBuilder(Document document, PdfSaveOptions saveOptions, Stream outStream)
    {
        m_Document = document;
        m_SaveOptions = saveOptions;
        m_OutStream = outStream;
    }

    public void BeginDocument()
    {
        PdfFontResolver.Register();
        m_PdfDocument = new PdfDocument();
    }

    public void EndDocument()
    {
        PdfEncryption encryptionSettings = m_SaveOptions.Encryption;
        if (encryptionSettings != null)
        {
            // The null-conditional gives null when Permissions is null, which is not true, so
            // settings are applied both without a permissions object and with one reporting no
            // configuration errors; when errors are reported the security settings are left
            // untouched.
            if (encryptionSettings.Permissions?.HasConfigurationErrors() != true)
            {
                var security = m_PdfDocument.SecuritySettings;
                security.UserPassword = encryptionSettings.UserPassword;
                security.OwnerPassword = encryptionSettings.OwnerPassword;

                // Without a permissions object every permission comes from ForbidAll.
                var permissions = encryptionSettings.Permissions ?? PdfPermissions.ForbidAll;
                security.PermitAssembleDocument = permissions.AssembleDocument;
                security.PermitExtractContent = permissions.ExtractContent;
                security.PermitFormsFill = permissions.FillInForms;
                // HighResolution enables both full-quality and ordinary printing; any other value
                // except None enables ordinary printing only.
                security.PermitFullQualityPrint = (permissions.Print == PdfPrintPermission.HighResolution);
                security.PermitAnnotations = permissions.ModifyAnnotations;
                security.PermitModifyDocument = permissions.ModifyDocument;
                security.PermitPrint = (permissions.Print != PdfPrintPermission.None);
            }
        }
        // Passing false leaves the caller's output stream open after saving.
        m_PdfDocument.Save(m_OutStream, false);
    }

    public void BeginPage(PageCanvas pageCanvas)
    {
        m_PdfPage = m_PdfDocument.Pages.Add();
        // Only Landscape in the starting section's page setup maps to landscape; every other
        // orientation becomes portrait.
        m_PdfPage.Orientation = (pageCanvas.StartingSection.PageSetup.Orientation == Orientation.Landscape) ? PdfPageOrientation.Landscape : PdfPageOrientation.Portrait;
        m_PdfPage.Width = pageCanvas.Width;
        m_PdfPage.Height = pageCanvas.MaxHeight;
        m_XGraphics = XGraphics.FromPdfPage(m_PdfPage);

        Brush pageBrush;
        // The background is painted right after the graphics object is created, so all later
        // content on the page lands above it.
        if (m_Document.TryGetValue3(Document.BackgroundProperty, out pageBrush))
        {
            DrawRectangle(pageBrush, 0, 0, pageCanvas.Width, pageCanvas.MaxHeight);
        }
    }

    /// <summary>
    /// No per-page cleanup happens; the page and graphics stay current until the next BeginPage
    /// replaces them.
    /// </summary>
    public void EndPage()
    {
    }

    /// <summary>
    /// Levels above zero nest under the nearest earlier open bookmark with a lower level; level
    /// zero or below always goes to the top-level outline and is not kept for nesting. Example:
    /// with level 1 A and level 2 B open, a new level 2 C pops B, finds A and becomes its child,
    /// and C is then pushed.
    /// </summary>
    public void AddBookmark(string bookmarkName, OutlineLevel level)
    {
        PdfOutline parent = null;
        if ((int)level > 0)
        {
            if (m_BookmarkInfoStack != null && m_BookmarkInfoStack.Count > 0)
            {
                // Entries at the same or a deeper level cannot be parents of this bookmark, so
                // they are discarded.
                while (m_BookmarkInfoStack.Count > 0)
                {
                    OutlineEntry info = m_BookmarkInfoStack.Peek();
                    if (info.GetLevel() < level)
                        break;
                    m_BookmarkInfoStack.Pop();
                }
                if (m_BookmarkInfoStack.Count > 0)
                {
                    OutlineEntry info = m_BookmarkInfoStack.Peek();
                    parent = info.GetOutline();
                }
            }
        }

        // The outline targets the current page, so this must come after BeginPage.
        var pdfOutline = new PdfOutline(bookmarkName, m_PdfPage);
        if (parent != null)
        {
            parent.Outlines.Add(pdfOutline);
        }else
        {
            m_PdfDocument.Outlines.Add(pdfOutline);
        }

        if ((int)level > 0)
        {
            if (m_BookmarkInfoStack == null)
            {
                m_BookmarkInfoStack = new Stack<OutlineEntry>();
            }
            m_BookmarkInfoStack.Push(new OutlineEntry(pdfOutline, level));
        }
    }

    /// <summary>
    /// GetPen returns null for zero thickness or a transparent solid color, and then no line is
    /// drawn.
    /// </summary>
    public void DrawLine(Brush borderBrush, double thickness, double x1, double y1, double x2, double y2)
    {
        var borderPen = GetPen(borderBrush, thickness, ShapeBorderDashType.Solid);
        if (borderPen != null)
            m_XGraphics.DrawLine(borderPen, x1, y1, x2, y2);
    }

    /// <summary>
    /// Fills only; brushes GetBrush cannot map are painted fully transparent.
    /// </summary>
    public void DrawRectangle(Brush fillBrush, double x, double y, double width, double height)
    {
        m_XGraphics.DrawRectangle(GetBrush(fillBrush, new PdfSharp.Drawing.XRect()), x, y, width, height);
    }

    public void DrawRectangle(Brush fillBrush, Brush borderBrush, double thickness,  double x, double y, double width, double height)
    {
        // The pen is null when thickness is zero or the border color is a transparent solid color.
        var borderPen = GetPen(borderBrush, thickness, ShapeBorderDashType.Solid);
        m_XGraphics.DrawRectangle(borderPen, GetBrush(fillBrush, new PdfSharp.Drawing.XRect()), x, y, width, height);
    }

    /// <summary>
    /// Draws each path of the shape separately inside the box given by x, y, width and height, and
    /// draws nothing when the shape has no path list.
    /// </summary>
    public void DrawGeometryShape(
        Shape shape, Brush fillBrush, Brush borderBrush, double thickness, ShapeBorderDashType borderDashType, bool xFlipped, bool yFlipped, double x, double y, double width, double height)
    {
        if (shape.Paths == null)
        {
            return;
        }

        foreach (var path in shape.Paths)
        {
            // A path is drawn only when the shape has a fill or the path itself strokes.
            if (shape.Fill != null || path.HasStroke)
            {
                var xGraphicsPath = BuildPathGeometry(path, shape, xFlipped, yFlipped, x, y, width, height);
                // The helper picks the fill for this path; a null result means the path is not
                // filled.
                Brush pathShapeFillBrush = RenderingHelper.GetGraphicsPathFillFromShapeFill(path, fillBrush);
                XPen borderPen = null;
                if (path.HasStroke && borderBrush != null)
                {
                    borderPen = GetPen(borderBrush, thickness, borderDashType);                        
                }

                if (pathShapeFillBrush != null)
                {
                    // Gradient fills span the whole shape box rather than the single path's
                    // bounds, so all paths of a shape share one gradient.
                    m_XGraphics.DrawPath(borderPen, GetBrush(pathShapeFillBrush, XRect.FromLTRB(x, y, x + width, y + height)), xGraphicsPath);
                }
                else if(borderPen != null)
                {
                    m_XGraphics.DrawPath(borderPen, xGraphicsPath);
                }
                else
                {
                    // With neither a fill nor a pen, the path is still emitted, stroked with a
                    // transparent zero-width pen.
                    m_XGraphics.DrawPath(new XPen(XColors.Transparent, 0), xGraphicsPath);
                }
            }
        }
    }

    /// <summary>
    /// Paints a frame of the given thickness just inside the rectangle by clipping to four strips
    /// and then filling the joint shape through that clip. For x 0, y 0, width 100, height 50 and
    /// thickness 5 the strips are left (0,0,5,50), top (5,0,90,5), right (95,0,5,50) and bottom
    /// (5,45,90,5).
    /// </summary>
    public void DrawBorder(Brush borderBrush, double x, double y, double width, double height, double thickness, ShapeBorderJointType jointType)
    {
        XGraphicsPath innerBorderRect = new XGraphicsPath();
        innerBorderRect.AddRectangle(new PdfSharp.Drawing.XRect(x, y, thickness, height));
        innerBorderRect.AddRectangle(new PdfSharp.Drawing.XRect(x + thickness, y, width - thickness * 2, thickness));
        innerBorderRect.AddRectangle(new PdfSharp.Drawing.XRect(x + width - thickness, y, thickness, height));
        innerBorderRect.AddRectangle(new PdfSharp.Drawing.XRect(x + thickness, y + height - thickness, width - thickness * 2, thickness));

        // The state is saved and restored around the fill so the strip clip does not reach later
        // drawing.
        m_XGraphics.Save();
        m_XGraphics.IntersectClip(innerBorderRect);
        
        switch (jointType)
        {
            case ShapeBorderJointType.Round:
                {
                    // Corner ellipses use the thickness as both width and height, rounding the
                    // outer corners.
                    m_XGraphics.DrawRoundedRectangle(GetBrush(borderBrush, new PdfSharp.Drawing.XRect()), x, y, width, height, thickness, thickness);
                    break;
                }

            case ShapeBorderJointType.Bevel:
                {
                    // Each corner is cut by half the thickness, so with thickness 5 the octagon's
                    // corners start 2.5 units in from each edge.
                    double offset = (thickness / 2);
                    XGraphicsPath xGraphicsPath = new XGraphicsPath();
                    xGraphicsPath.AddPolygon(new[] { new PdfSharp.Drawing.XPoint(x, y + height - offset),
                                             new PdfSharp.Drawing.XPoint(x, y + offset),
                                             new PdfSharp.Drawing.XPoint(x + offset, y),
                                             new PdfSharp.Drawing.XPoint(x + width - offset, y),
                                             new PdfSharp.Drawing.XPoint(x + width, y + offset),
                                             new PdfSharp.Drawing.XPoint(x + width, y + height - offset),
                                             new PdfSharp.Drawing.XPoint(x + width - offset, y + height),
                                             new PdfSharp.Drawing.XPoint(x + offset, y + height) });
                    m_XGraphics.DrawPath(GetBrush(borderBrush, new PdfSharp.Drawing.XRect()), xGraphicsPath);
                    break;
                }

            default:
                {
                    // Any other joint type fills the whole rectangle, leaving square corners
                    // inside the clip.
                    m_XGraphics.DrawRectangle(GetBrush(borderBrush, new PdfSharp.Drawing.XRect()), x, y, width, height);
                    break;
                }
        }

        m_XGraphics.Restore();
    }

    /// <summary>
    /// Saves the state on the clip stack and narrows the current clip, so nested regions only
    /// shrink; one ClearClipRegion undoes one call.
    /// </summary>
    public void SetClipRegion(double x, double y, double width, double height, bool fixedBody = false)
    {
        m_XClipStack.Push(m_XGraphics.Save());
        m_XGraphics.IntersectClip(XRect.FromLTRB(x, y, x + width, y + height));
    }

    /// <summary>
    /// Only paths[0] shapes the clip, so the list must not be empty.
    /// </summary>
    public void SetClipRegion(List<Path> paths, Path path, Shape shape, double x, double y, double width, double height, bool flipXY = false)
    {
        m_XClipStack.Push(m_XGraphics.Save());
        Path p;
        if (flipXY)
        {
            Argument literal(double d) => Argument.Literal(d); //Allow method group notation on unary methods
            // Cloning leaves the caller's first path unchanged while the extra segments are
            // appended.
            Path contrivedClose = (Path)paths[0].Clone();
            //Now we draw a rectangle well outside the shape
            contrivedClose.Segments.Add(new MoveToSegment(literal(-100000), literal(-100000)));
            contrivedClose.Segments.Add(new LineToSegment(literal(100000), literal(-100000)));
            contrivedClose.Segments.Add(new LineToSegment(literal(100000), literal(100000)));
            contrivedClose.Segments.Add(new LineToSegment(literal(-100000), literal(100000)));
            p = contrivedClose;
        }
        else
        {
            p = paths[0]; //Just use first path
        }
        // The literal rectangle coordinates pass through the same offset and scaling as every
        // other path coordinate, with no flipping.
        XGraphicsPath xPath = BuildPathGeometry(p, shape, false, false, x, y, width, height);
        m_XGraphics.IntersectClip(xPath);
    }

    public void ClearClipRegion()
    {
        // Restores the state saved by the most recent SetClipRegion or SuspendClipRegion; with no
        // open region the stack is empty and Pop throws.
        m_XGraphics.Restore(m_XClipStack.Pop());
    }

    /// <summary>
    /// Pushes a state like SetClipRegion and intersects with a rectangle from the origin to 100000
    /// on each axis, so ClearClipRegion closes it like any other clip level.
    /// </summary>
    public void SuspendClipRegion()
    {
        m_XClipStack.Push(m_XGraphics.Save());
        m_XGraphics.IntersectClip(XRect.FromLTRB(0, 0, 100000, 100000));
    }

    /// <summary>
    /// Converts radians to degrees for PdfSharp, so pi/2 rotates by 90 degrees around (x, y). The
    /// saved state is not stored, so ClearRotateTransform undoes the most recent save, and calls
    /// must nest with all other saves.
    /// </summary>
    public void SetRotateTransform(double angleRad, double x, double y)
    {
        m_XGraphics.Save();
        m_XGraphics.RotateAtTransform((angleRad * 180) / Math.PI, new PdfSharp.Drawing.XPoint(x, y));
    }

    public void ClearRotateTransform()
    {
        m_XGraphics.Restore();
    }

    /// <summary>
    /// Scales around (x, y) under a fresh save that ClearScaleTransform undoes, in the same
    /// last-in, first-out order as rotation.
    /// </summary>
    public void SetScaleAtTransform(double scaleX, double scaleY, double x, double y)
    {
        m_XGraphics.Save();
        m_XGraphics.ScaleAtTransform(scaleX, scaleY, new PdfSharp.Drawing.XPoint(x, y));
    }

    public void ClearScaleTransform()
    {
        m_XGraphics.Restore();
    }

    public void DrawString(string stringData, Font font, Brush stringColorBrush, Brush borderBrush , double x, double y, bool rightToLeft = false)
    {
        // Text without a color brush is drawn black; a null border brush becomes a transparent
        // brush in GetBrush.
        if (stringColorBrush == null)
        {
            stringColorBrush = Brushes.Black;
        }

        TextFormat format;
        if (!rightToLeft)
        {
            format = TextFormats.GetDefault();
        }
        else
        {
            // Right-to-left text uses right alignment and the Rtl line alignment.
            format = new TextFormat();
            format.SetAlignment(TextAlignment.Right);
            format.SetLineAlignment(LineAlignment.Rtl);
        }

        // Without kerning the whole string goes out in one call; with kerning each code point is
        // drawn on its own so the gap between neighbors can be adjusted.
        if (!font.Kerning)
        {
            m_XGraphics.DrawString(stringData, font, GetBrush(stringColorBrush, new PdfSharp.Drawing.XRect()), GetBrush(borderBrush, new PdfSharp.Drawing.XRect()), new PdfSharp.Drawing.XPoint(x, y), format);
        }
        else
        {
            // Working on UTF-32 code points keeps a surrogate pair together as one drawn
            // character.
            int[] utf32Chars = UnicodeChar.ConvertStringToUtf32CodePoints(stringData);
            double coordX = x;
            // Zero means no previous character yet, so the first character gets no kerning
            // adjustment.
            int previousUtf32Char = 0;
            for (int i = 0; i < utf32Chars.Length; i++)
            {                    
                int utf32Char;
                // Right-to-left walks the code points from the end and moves the pen leftwards,
                // subtracting both kerning and widths.
                if (rightToLeft)
                {
                    utf32Char = utf32Chars[utf32Chars.Length - i - 1];
                    if (previousUtf32Char != 0)
                        coordX -= font.GetKerningDistance(previousUtf32Char, utf32Char) * font.Scaling;
                }
                else
                {
                    utf32Char = utf32Chars[i];
                    if (previousUtf32Char != 0)
                        coordX += font.GetKerningDistance(previousUtf32Char, utf32Chars[i]) * font.Scaling;
                }

                string s = Char.ConvertFromUtf32(utf32Char);
                m_XGraphics.DrawString(s, font, GetBrush(stringColorBrush, new PdfSharp.Drawing.XRect()), GetBrush(borderBrush, new PdfSharp.Drawing.XRect()), new PdfSharp.Drawing.XPoint(coordX, y), format);
                // For left-to-right "AV" starting at x, A is drawn at x, the pen moves by A's
                // measured width, and V's position then adds the A-V kerning distance times
                // font.Scaling.
                double width = font.MeasureStringWidth(s);
                previousUtf32Char = utf32Char;
                coordX += rightToLeft ? -width : width;
            }
        }            
    }

    /// <summary>
    /// Same defaults as DrawString: a null brush becomes black, and right-to-left uses right
    /// alignment with Rtl line alignment, while left-to-right passes no format.
    /// </summary>
    public void DrawEmptySpaceString(double width, Font font, Brush mainBrush, double x, double y, bool rightToLeft = false)
    {
        if (mainBrush == null)
        {
            mainBrush = Brushes.Black;
        }
        if (rightToLeft)
        {
            TextFormat format = new TextFormat();
            format.SetAlignment(TextAlignment.Right);
            format.SetLineAlignment(LineAlignment.Rtl);
            m_XGraphics.DrawEmptySpace(width, font, GetBrush(mainBrush, new PdfSharp.Drawing.XRect()), new PdfSharp.Drawing.XPoint(x, y), format);
        }
        else
        {
            m_XGraphics.DrawEmptySpace(width, font, GetBrush(mainBrush, new PdfSharp.Drawing.XRect()), new PdfSharp.Drawing.XPoint(x, y));
        }
    }

    /// <summary>
    /// Images are decoded once per identifier; later calls with that identifier reuse the first
    /// XImage and ignore their own image data, and interpolation is taken from the save options
    /// when decoding.
    /// </summary>
    public void DrawImage(ImageInfo imageInfo, string imageIdentifier, double x, double y, double width, double height)
    {
        XImage xImage;
        if (m_cachedImages == null || !m_cachedImages.TryGetValue(imageIdentifier, out xImage))
        {
            xImage = XImage.FromStream(new MemoryStream(imageInfo.Data));
            xImage.Interpolate = m_SaveOptions.IsImageInterpolationEnabled;
            if (m_cachedImages == null)
            {
                m_cachedImages = new Dictionary<string, XImage>();
            }
            m_cachedImages.Add(imageIdentifier, xImage);
        }

        m_XGraphics.DrawImage(xImage, x, y, width, height);
    }

    public void AddHyperlink(HyperlinkInfo hyperlinkInfo, double x, double y, double width, double height)
    {
        // Link rectangles are measured from the bottom of the page while drawing coordinates run
        // from the top, so y is flipped: on a page 792 high, y 100 with height 20 becomes 672.
        y = m_PdfPage.Height - y - height;
        var rect = new PdfRectangle(new XPoint(x, y), new XSize(width, height));
        
        // Only one target is used, checked in order URL, page index, file path; with none set, no
        // link is added.
        if (hyperlinkInfo.Url != null)
        {
            m_PdfPage.AddWebLink(rect, hyperlinkInfo.Url);
        }else if (hyperlinkInfo.PageIndex.HasValue)
        {
            //PDF toolkit page indexes are 1 based
            m_PdfPage.AddDocumentLink(rect, hyperlinkInfo.PageIndex.Value + 1);
        }
        else if (hyperlinkInfo.FilePath != null)
        {
            m_PdfPage.AddFileLink(rect, hyperlinkInfo.FilePath);
        }
    }

    /// <summary>
    /// Maps a solid brush to its ARGB color and a linear gradient to a two-color gradient along the
    /// diagonal of xRect, using only the first and last stops; any other brush, null included,
    /// becomes fully transparent. A gradient with no stops throws from First().
    /// </summary>
    private static XBrush GetBrush(Brush brush, PdfSharp.Drawing.XRect xRect)
    {
        if (brush is SolidColorBrush solidBrush)
        {
            Color color = solidBrush.Color;
            return new XSolidBrush(XColor.FromArgb(color.ToArgb()));
        }
        if (brush is LinearGradientBrush linearBrush)
        {
            var graientColor1 = linearBrush.GradientStops.First().Color;
            var graientColor2 = linearBrush.GradientStops.Last().Color;
            return new XLinearGradientBrush(xRect.TopLeft, xRect.BottomRight, XColor.FromArgb(graientColor1.ToArgb()),
                XColor.FromArgb(graientColor2.ToArgb()));
        }
        return new XSolidBrush(XColor.FromArgb(0, 0, 0, 0));// The style is invisible
    }

    /// <summary>
    /// Returns null when thickness is exactly zero or a solid color is transparent, so callers skip
    /// stroking; non-solid brushes stroke in black.
    /// </summary>
    private static XPen GetPen(Brush brush, double thickness, ShapeBorderDashType dashType)
    {
        if (thickness == 0)
        {
            return null;
        }

        XPen pen;
        if (brush is SolidColorBrush solidBrush)
        {
            Color color = solidBrush.Color;
            if (color.IsTransparent())
            {
                return null;
            }

            pen = new XPen(XColor.FromArgb(color.ToArgb()), thickness);
        }
        else
        {
            pen = new XPen(XColors.Black, thickness);
        }

        // LongDashDotDot maps to the plain dash-dot-dot style; Solid and any unlisted type keep
        // the pen's default style.
        switch (dashType)
        {
            case ShapeBorderDashType.Dash:
                pen.DashStyle = XDashStyle.Dash;
                break;
            case ShapeBorderDashType.DashDot:
                pen.DashStyle = XDashStyle.DashDot;
                break;
            case ShapeBorderDashType.LongDashDotDot:
                pen.DashStyle = XDashStyle.DashDotDot;
                break;
            case ShapeBorderDashType.RoundDot:
                {
                    //A very small dash with round caps is drawn as a round dot
                    pen.DashPattern = new[] { 0.000001, 2.1 };
                    pen.LineCap = XLineCap.Round;
                    break;
                }
            case ShapeBorderDashType.SquareDot:
                pen.DashStyle = XDashStyle.Dot;
                break;
        }

        return pen;
    }

    /// <summary>
    /// Combines the geometry of every path into one; false in AddPath keeps each path's figures
    /// separate instead of joining them to the previous figure.
    /// </summary>
    public XGraphicsPath BuildPathsGeometry(List<Path> paths, Shape shape, bool xFlipped, bool yFlipped, double x, double y, double width, double height)
    {
        XGraphicsPath xGraphicsPath = new XGraphicsPath();
        for (int p = 0; p < paths.Count; p++)
        {
            XGraphicsPath singlePath = BuildPathGeometry(paths[p], shape, xFlipped, yFlipped, x, y, width, height);
            xGraphicsPath.AddPath(singlePath, false);
        }

        return xGraphicsPath;
    }

    /// <summary>
    /// Maps each coordinate to page space as x plus value times xmul and y plus value times ymul,
    /// where values come from evaluating the segment's formulas against this shape and box, then
    /// applies any flip. The previous point is tracked because lines and curves are added starting
    /// from it.
    /// </summary>
    public XGraphicsPath BuildPathGeometry(Path path, Shape shape, bool xFlipped, bool yFlipped, double x, double y, double width, double height)
    {
        XGraphicsPath xGraphicsPath = new XGraphicsPath();
        RenderingHelper.GetShapePathCoordinateSystemProperties(width, height, path, out double w, out double h, out double xmul, out double ymul);
        FormulaExecutionEngine formulaExecutionEngine = new FormulaExecutionEngine(shape, x, y, width, height, w, h);

        double previousX = x + (formulaExecutionEngine.CalculateValue(path.StartingPointX) * xmul);
        double previousY = y + (formulaExecutionEngine.CalculateValue(path.StartingPointY) * ymul);
        RenderingHelper.FlipPointHorizontallyOrVertically(x, y, width, height, ref previousX, ref previousY, xFlipped, yFlipped);
        for (int i = 0; i < path.Segments.Count; i++)
        {
            var segment = path.Segments[i];
            if (segment is CloseSegment)
            {
                // Closing a figure does not move the tracked previous point.
                xGraphicsPath.CloseFigure();
                continue;
            }

            if (segment is MoveToSegment moveTo)
            {
                double xx = x + (formulaExecutionEngine.CalculateValue(moveTo.X) * xmul);
                double yy = y + (formulaExecutionEngine.CalculateValue(moveTo.Y) * ymul);
                RenderingHelper.FlipPointHorizontallyOrVertically(x, y, width, height, ref xx, ref yy, xFlipped, yFlipped);
                // A new figure keeps the following segments from joining the last one.
                xGraphicsPath.StartFigure();
                previousX = xx;
                previousY = yy;
                continue;
            }
            
            if (segment is LineToSegment lineTo)
            {
                double xx = x + (formulaExecutionEngine.CalculateValue(lineTo.X) * xmul);
                double yy = y + (formulaExecutionEngine.CalculateValue(lineTo.Y) * ymul);
                RenderingHelper.FlipPointHorizontallyOrVertically(x, y, width, height, ref xx, ref yy, xFlipped, yFlipped);
                xGraphicsPath.AddLine(previousX, previousY, xx, yy);
                previousX = xx;
                previousY = yy;
                continue;
            }
            
            if (segment is ArcToSegment arcTo)
            {
                double arcWidth = formulaExecutionEngine.CalculateValue(arcTo.WidthRadius);
                double arcHeight = formulaExecutionEngine.CalculateValue(arcTo.HeightRadius);
                double startAngle = formulaExecutionEngine.CalculateValue(arcTo.StartAngle);
                double swingAngle = formulaExecutionEngine.CalculateValue(arcTo.SwingAngle);
                //Angles outside the range [-10, 10] are given in 60000ths of a degree
                if (startAngle > 10 || startAngle < -10)
                {
                    startAngle /= 60000;
                }
                if (swingAngle > 10 || swingAngle < -10)
                {
                    swingAngle /= 60000;
                }
                if (swingAngle == 360) //360 degrees is the same as 0 degrees. Let's be sure we don't get values out of the range [0, 360]
                {
                    swingAngle -= 0.05; //Use a smaller value, the difference should not be considered by the users at all
                }

                // For example a start of 5400000 becomes 90 degrees, and with a swing of 270 the
                // end angle is (90 + 270) % 360 = 0.
                double endAngle = (startAngle + swingAngle) % 360;

                startAngle = startAngle * Math.PI / 180;
                var usedEndAngle = endAngle * Math.PI / 180;
                var usedSwingAngle = swingAngle * Math.PI / 180;
                // The helper works in radians and may adjust radii and angles for xmul and ymul;
                // the ellipse origin and end point it returns are offset by the previous point
                // below.
                RenderingHelper.ScaleEllipseAndCalculateMetrics(ref arcWidth, ref arcHeight, ref startAngle, ref usedEndAngle, ref usedSwingAngle, xmul, ymul, out double ellipseX, out double ellipseY, out var calculatedEndPointX, out var calculatedEndPointY, out _, out _);
                ellipseX += previousX;
                ellipseY += previousY;

                calculatedEndPointX += previousX;
                calculatedEndPointY += previousY;

                startAngle = startAngle * 180 / Math.PI;
                swingAngle = usedSwingAngle * 180 / Math.PI;
                // AddArc takes the bounding size, so the radii are doubled, and the angles are
                // back in degrees.
                xGraphicsPath.AddArc(ellipseX, ellipseY, arcWidth * 2, arcHeight * 2, startAngle, swingAngle);
                previousX = calculatedEndPointX;
                previousY = calculatedEndPointY;
                continue;
            }
            
            if (segment is QuadraticBezierToSegment quadraticBezierTo)
            {
                double x1 = x + (formulaExecutionEngine.CalculateValue(quadraticBezierTo.X1) * xmul);
                double y1 = y + (formulaExecutionEngine.CalculateValue(quadraticBezierTo.Y1) * ymul);
                double x2 = x + (formulaExecutionEngine.CalculateValue(quadraticBezierTo.X2) * xmul);
                double y2 = y + (formulaExecutionEngine.CalculateValue(quadraticBezierTo.Y2) * ymul);
                RenderingHelper.FlipPointHorizontallyOrVertically(x, y, width, height, ref x1, ref y1, xFlipped, yFlipped);
                RenderingHelper.FlipPointHorizontallyOrVertically(x, y, width, height, ref x2, ref y2, xFlipped, yFlipped);
                // Converts the quadratic curve to a cubic one: each cubic control point lies two
                // thirds of the way from an endpoint toward the quadratic control point. For start
                // (0,0), control (30,30) and end (60,0) the cubic controls are (20,20) and
                // (40,20).
                var a = previousX + 0.66666666666666666666666666666667 * (x1 - previousX);
                var b = previousY + 0.66666666666666666666666666666667 * (y1 - previousY);

                var lastX = x2;
                var lastY = y2;
                var c = lastX + 0.66666666666666666666666666666667 * (x1 - lastX);
                var d = lastY + 0.66666666666666666666666666666667 * (y1 - lastY);
                xGraphicsPath.AddBezier(previousX, previousY, a, b, c, d, lastX, lastY);
                previousX = lastX;
                previousY = lastY;
                continue;
            }
            
            if (segment is CubicBezierToSegment cubicSegmentTo)
            {
                double x1 = x + (formulaExecutionEngine.CalculateValue(cubicSegmentTo.X1) * xmul);
                double y1 = y + (formulaExecutionEngine.CalculateValue(cubicSegmentTo.Y1) * ymul);
                double x2 = x + (formulaExecutionEngine.CalculateValue(cubicSegmentTo.X2) * xmul);
                double y2 = y + (formulaExecutionEngine.CalculateValue(cubicSegmentTo.Y2) * ymul);
                double x3 = x + (formulaExecutionEngine.CalculateValue(cubicSegmentTo.X3) * xmul);
                double y3 = y + (formulaExecutionEngine.CalculateValue(cubicSegmentTo.Y3) * ymul);
                RenderingHelper.FlipPointHorizontallyOrVertically(x, y, width, height, ref x1, ref y1, xFlipped, yFlipped);
                RenderingHelper.FlipPointHorizontallyOrVertically(x, y, width, height, ref x2, ref y2, xFlipped, yFlipped);
                RenderingHelper.FlipPointHorizontallyOrVertically(x, y, width, height, ref x3, ref y3, xFlipped, yFlipped);
                xGraphicsPath.AddBezier(previousX, previousY, x1, y1, x2, y2, x3, y3);
                previousX = x3;
                previousY = y3;
                continue;
            }

            // Any segment type not handled above stops the whole path with an exception.
            throw new Exception(string.Format("Unknown PathSegment of type '{0}'.", segment.GetType()));
        }

        return xGraphicsPath;
    }

    /// <summary>
    /// Pairs a PDF outline with its level so AddBookmark can pick parents by comparing levels.
    /// </summary>
    struct OutlineEntry
    {
        private PdfOutline m_Outline;
        private OutlineLevel m_Level;

        public OutlineEntry(PdfOutline outline, OutlineLevel level)
        {
            m_Outline = outline;
            m_Level = level;
        }

        public PdfOutline GetOutline()
        {
            return m_Outline;
        }

        public OutlineLevel GetLevel()
        {
            return m_Level;
        }
    }
}
