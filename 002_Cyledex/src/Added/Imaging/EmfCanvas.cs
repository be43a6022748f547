using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

// Written for this build: the drawing surface PageImageBuilder (Cyledex.Documents.3.cs) draws a
// page on when a page is saved as EMF with EngineSettings.EmfImageGenerator = CyledexGenerator.
// The page is recorded into an EMF (System.Drawing.Imaging.Metafile, EMF+ dual) in points.

/// <summary>A length in points.</summary>
internal sealed class LengthValue
{
    private LengthValue(double points)
    {
        Points = points;
    }

    public double Points { get; private set; }

    public static LengthValue FromPoints(double points)
    {
        return new LengthValue(points);
    }
}

/// <summary>
/// One page recorded as an enhanced metafile of the given size.
/// </summary>
internal sealed class PageBitmap
{
    private readonly MemoryStream data = new MemoryStream();
    private Metafile metafile;
    private RenderCanvas canvas;

    private PageBitmap()
    {
    }

    internal Metafile Metafile
    {
        get { return metafile; }
    }

    public static PageBitmap Create(LengthValue width, LengthValue height)
    {
        var page = new PageBitmap();
        using (var reference = new Bitmap(1, 1))
        using (var referenceGraphics = Graphics.FromImage(reference))
        {
            IntPtr hdc = referenceGraphics.GetHdc();
            try
            {
                page.metafile = new Metafile(page.data, hdc,
                    new RectangleF(0, 0, (float)width.Points, (float)height.Points),
                    MetafileFrameUnit.Point, EmfType.EmfPlusDual);
            }
            finally
            {
                referenceGraphics.ReleaseHdc(hdc);
            }
        }
        return page;
    }

    internal void Attach(RenderCanvas pageCanvas)
    {
        canvas = pageCanvas;
    }

    /// <summary>
    /// Ends the recording and writes the EMF.
    /// </summary>
    public void Save(Stream stream)
    {
        if (canvas != null)
        {
            canvas.Close();
            canvas = null;
        }
        if (metafile != null)
        {
            metafile.Dispose();
            metafile = null;
        }
        data.WriteTo(stream);
    }
}

/// <summary>
/// A drawing surface in points with a stack of saved states (transform and clip).
/// </summary>
internal sealed class RenderCanvas
{
    private readonly Graphics graphics;
    private readonly Stack<GraphicsState> states = new Stack<GraphicsState>();
    private readonly CanvasFactory factory = new CanvasFactory();

    private RenderCanvas(Graphics graphics)
    {
        this.graphics = graphics;
        graphics.PageUnit = GraphicsUnit.Point;
        graphics.SmoothingMode = SmoothingMode.AntiAlias;
        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
    }

    public static RenderCanvas Create(PageBitmap page)
    {
        var canvas = new RenderCanvas(Graphics.FromImage(page.Metafile));
        page.Attach(canvas);
        return canvas;
    }

    internal void Close()
    {
        graphics.Dispose();
    }

    public CanvasFactory Factory()
    {
        return factory;
    }

    public void Save()
    {
        states.Push(graphics.Save());
    }

    public void Restore()
    {
        if (states.Count > 0)
            graphics.Restore(states.Pop());
    }

    public void Scale(double scaleX, double scaleY)
    {
        graphics.ScaleTransform((float)scaleX, (float)scaleY);
    }

    public void Translate(float dx, float dy)
    {
        graphics.TranslateTransform(dx, dy);
    }

    public void Rotate(float degrees)
    {
        graphics.RotateTransform(degrees);
    }

    public void SetClip(RectF rect)
    {
        graphics.SetClip(rect.ToRectangleF(), CombineMode.Intersect);
    }

    public void SetClip(PathBuilder path)
    {
        graphics.SetClip(path.Path, CombineMode.Intersect);
    }

    public void DrawLine(StrokePen pen, float x1, float y1, float x2, float y2)
    {
        graphics.DrawLine(pen.Pen, x1, y1, x2, y2);
    }

    public void FillRectangle(BrushHandle brush, float x, float y, float width, float height)
    {
        using (var gdiBrush = CanvasFactory.ToGdiBrush(brush))
        {
            if (gdiBrush != null)
                graphics.FillRectangle(gdiBrush, x, y, width, height);
        }
    }

    public void DrawRectangle(StrokePen pen, float x, float y, float width, float height)
    {
        graphics.DrawRectangle(pen.Pen, x, y, width, height);
    }

    public void FillPath(BrushHandle brush, PathBuilder path)
    {
        using (var gdiBrush = CanvasFactory.ToGdiBrush(brush))
        {
            if (gdiBrush != null)
                graphics.FillPath(gdiBrush, path.Path);
        }
    }

    public void DrawPath(StrokePen pen, PathBuilder path)
    {
        graphics.DrawPath(pen.Pen, path.Path);
    }

    /// <summary>
    /// Draws text with its top-left corner at (x, y).
    /// </summary>
    public void DrawString(string text, FontHandle font, BrushHandle brush, float x, float y, TextOptions options)
    {
        using (var gdiBrush = CanvasFactory.ToGdiBrush(brush))
        {
            if (gdiBrush != null)
                graphics.DrawString(text, font.Font, gdiBrush, x, y, StringFormat.GenericTypographic);
        }
    }

    public void DrawImage(DecodedImage image, float x, float y, float width, float height)
    {
        graphics.DrawImage(image.Image, x, y, width, height);
    }
}

/// <summary>
/// Creates the fonts, pens, brushes and text options a <see cref="RenderCanvas"/> draws with.
/// </summary>
internal sealed class CanvasFactory
{
    public FontHandle CreateFont(string familyName, float size, bool bold, bool italic, bool underline, bool strikeout)
    {
        FontStyle style = FontStyle.Regular;
        if (bold) style |= FontStyle.Bold;
        if (italic) style |= FontStyle.Italic;
        if (underline) style |= FontStyle.Underline;
        if (strikeout) style |= FontStyle.Strikeout;
        Font font;
        try
        {
            font = new Font(familyName, size, style, GraphicsUnit.Point);
        }
        catch (ArgumentException)
        {
            font = new Font(FontFamily.GenericSansSerif, size, style, GraphicsUnit.Point);
        }
        return new FontHandle(font);
    }

    /// <summary>
    /// A gradient from startColor to endColor across bounds at angle degrees.
    /// </summary>
    public BrushHandle CreateGradientBrush(RectF bounds, ArgbColor startColor, ArgbColor endColor, double angle)
    {
        return new GradientBrushHandle(bounds, startColor, endColor, angle);
    }

    public StrokePen CreatePen(ArgbColor color, float width, DashStyle2 dashStyle)
    {
        var pen = new Pen(ToGdiColor(color), width);
        switch (dashStyle)
        {
            case DashStyle2.Dash: pen.DashStyle = DashStyle.Dash; break;
            case DashStyle2.DashDot: pen.DashStyle = DashStyle.DashDot; break;
            case DashStyle2.DashDotDot: pen.DashStyle = DashStyle.DashDotDot; break;
            case DashStyle2.Dot: pen.DashStyle = DashStyle.Dot; break;
            default: pen.DashStyle = DashStyle.Solid; break;
        }
        return new StrokePen(pen);
    }

    public BrushHandle CreateSolidBrush(ArgbColor color)
    {
        return new FallbackBrush(color);
    }

    public TextOptions CreateTextOptions(bool value)
    {
        return new TextOptions(value);
    }

    internal static Color ToGdiColor(ArgbColor color)
    {
        return Color.FromArgb(color.A, color.R, color.G, color.B);
    }

    /// <summary>
    /// The GDI+ brush for a brush handle; null for none.
    /// </summary>
    internal static Brush ToGdiBrush(BrushHandle brush)
    {
        var solid = brush as FallbackBrush;
        if ((object)solid != null)
            return new SolidBrush(ToGdiColor(solid.GetPayload()));
        var gradient = brush as GradientBrushHandle;
        if (gradient != null)
        {
            RectangleF bounds = gradient.Bounds.ToRectangleF();
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return new SolidBrush(ToGdiColor(gradient.StartColor));
            return new LinearGradientBrush(bounds, ToGdiColor(gradient.StartColor), ToGdiColor(gradient.EndColor), (float)gradient.Angle);
        }
        return null;
    }
}

/// <summary>A brush a <see cref="RenderCanvas"/> fills with (solid: FallbackBrush; gradient).</summary>
internal abstract class BrushHandle
{
}

/// <summary>A two-colour linear gradient.</summary>
internal sealed class GradientBrushHandle : BrushHandle
{
    public GradientBrushHandle(RectF bounds, ArgbColor startColor, ArgbColor endColor, double angle)
    {
        Bounds = bounds;
        StartColor = startColor;
        EndColor = endColor;
        Angle = angle;
    }

    public RectF Bounds { get; private set; }
    public ArgbColor StartColor { get; private set; }
    public ArgbColor EndColor { get; private set; }
    public double Angle { get; private set; }
}

/// <summary>A font a <see cref="RenderCanvas"/> draws text with.</summary>
internal sealed class FontHandle
{
    public FontHandle(Font font)
    {
        Font = font;
    }

    public Font Font { get; private set; }
}

/// <summary>A pen a <see cref="RenderCanvas"/> strokes with.</summary>
internal sealed class StrokePen
{
    public StrokePen(Pen pen)
    {
        Pen = pen;
    }

    public Pen Pen { get; private set; }
}

/// <summary>Dash patterns of a <see cref="StrokePen"/>.</summary>
internal enum DashStyle2
{
    Solid,
    Dash,
    DashDot,
    DashDotDot,
    Dot,
}

/// <summary>A rectangle in points.</summary>
internal struct RectF
{
    private readonly float x;
    private readonly float y;
    private readonly float width;
    private readonly float height;

    public RectF(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }

    public static RectF FromLTWH(float left, float top, float width, float height)
    {
        return new RectF(left, top, width, height);
    }

    public float GetX() { return x; }
    public float GetY() { return y; }
    public float GetWidth() { return width; }
    public float GetHeight() { return height; }

    internal RectangleF ToRectangleF()
    {
        return new RectangleF(x, y, width, height);
    }
}

/// <summary>A path of figures made of lines, arcs and Bezier curves.</summary>
internal sealed class PathBuilder
{
    private readonly GraphicsPath path = new GraphicsPath(FillMode.Winding);

    internal GraphicsPath Path
    {
        get { return path; }
    }

    public void AddRectangle(RectF rect)
    {
        path.AddRectangle(rect.ToRectangleF());
    }

    public void AddPolygon(PointF2[] points)
    {
        path.AddPolygon(Array.ConvertAll(points, ToPointF));
    }

    public void AddPath(PathBuilder other, bool connect)
    {
        path.AddPath(other.path, connect);
    }

    public void StartFigure()
    {
        path.StartFigure();
    }

    public void CloseFigure()
    {
        path.CloseFigure();
    }

    public void AddLine(PointF2 from, PointF2 to)
    {
        path.AddLine(ToPointF(from), ToPointF(to));
    }

    /// <summary>
    /// An arc of the ellipse in the box (x, y, width, height) from startAngle over sweepAngle
    /// degrees, clockwise from the x axis.
    /// </summary>
    public void AddArc(float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        if (width <= 0 || height <= 0)
            return;
        path.AddArc(x, y, width, height, startAngle, sweepAngle);
    }

    public void AddBezier(PointF2 start, PointF2 control1, PointF2 control2, PointF2 end)
    {
        path.AddBezier(ToPointF(start), ToPointF(control1), ToPointF(control2), ToPointF(end));
    }

    private static PointF ToPointF(PointF2 point)
    {
        return new PointF((float)point.GetX(), (float)point.GetY());
    }
}

/// <summary>A decoded raster or vector image.</summary>
internal sealed class DecodedImage
{
    private DecodedImage(Image image)
    {
        Image = image;
    }

    public Image Image { get; private set; }

    public static DecodedImage FromStream(Stream stream)
    {
        return new DecodedImage(Image.FromStream(stream));
    }
}

/// <summary>
/// A record of an enhanced metafile (MS-EMF): its type and size in bytes.
/// </summary>
internal abstract class EmfRecord
{
    public abstract EmfRecordType RecordType();

    public abstract uint RecordSize();
}

/// <summary>
/// A point (32-bit x and y) carried by a path record such as EMR_MOVETOEX.
/// </summary>
internal struct EmfPathData
{
    public EmfPathData(int x, int y)
    {
        X = x;
        Y = y;
    }

    public int X { get; private set; }
    public int Y { get; private set; }

    public override string ToString()
    {
        return "(" + X + ", " + Y + ")";
    }
}

/// <summary>
/// EMF record types (MS-EMF 2.1.1).
/// </summary>
internal enum EmfRecordType : uint
{
    EMR_HEADER = 1,
    EMR_POLYBEZIER = 2,
    EMR_POLYGON = 3,
    EMR_POLYLINE = 4,
    EMR_POLYBEZIERTO = 5,
    EMR_POLYLINETO = 6,
    EMR_POLYPOLYLINE = 7,
    EMR_POLYPOLYGON = 8,
    EMR_SETWINDOWEXTEX = 9,
    EMR_SETWINDOWORGEX = 10,
    EMR_SETVIEWPORTEXTEX = 11,
    EMR_SETVIEWPORTORGEX = 12,
    EMR_SETBRUSHORGEX = 13,
    EMR_EOF = 14,
    EMR_SETPIXELV = 15,
    EMR_SETMAPPERFLAGS = 16,
    EMR_SETMAPMODE = 17,
    EMR_SETBKMODE = 18,
    EMR_SETPOLYFILLMODE = 19,
    EMR_SETROP2 = 20,
    EMR_SETSTRETCHBLTMODE = 21,
    EMR_SETTEXTALIGN = 22,
    EMR_SETCOLORADJUSTMENT = 23,
    EMR_SETTEXTCOLOR = 24,
    EMR_SETBKCOLOR = 25,
    EMR_OFFSETCLIPRGN = 26,
    EMR_MOVETOEX = 27,
    EMR_SETMETARGN = 28,
    EMR_EXCLUDECLIPRECT = 29,
    EMR_INTERSECTCLIPRECT = 30,
    EMR_SCALEVIEWPORTEXTEX = 31,
    EMR_SCALEWINDOWEXTEX = 32,
    EMR_SAVEDC = 33,
    EMR_RESTOREDC = 34,
    EMR_SETWORLDTRANSFORM = 35,
    EMR_MODIFYWORLDTRANSFORM = 36,
    EMR_SELECTOBJECT = 37,
    EMR_CREATEPEN = 38,
    EMR_CREATEBRUSHINDIRECT = 39,
    EMR_DELETEOBJECT = 40,
    EMR_ANGLEARC = 41,
    EMR_ELLIPSE = 42,
    EMR_RECTANGLE = 43,
    EMR_ROUNDRECT = 44,
    EMR_ARC = 45,
    EMR_CHORD = 46,
    EMR_PIE = 47,
    EMR_SELECTPALETTE = 48,
    EMR_CREATEPALETTE = 49,
    EMR_SETPALETTEENTRIES = 50,
    EMR_RESIZEPALETTE = 51,
    EMR_REALIZEPALETTE = 52,
    EMR_EXTFLOODFILL = 53,
    EMR_LINETO = 54,
    EMR_ARCTO = 55,
    EMR_POLYDRAW = 56,
    EMR_SETARCDIRECTION = 57,
    EMR_SETMITERLIMIT = 58,
    EMR_BEGINPATH = 59,
    EMR_ENDPATH = 60,
    EMR_CLOSEFIGURE = 61,
    EMR_FILLPATH = 62,
    EMR_STROKEANDFILLPATH = 63,
    EMR_STROKEPATH = 64,
    EMR_FLATTENPATH = 65,
    EMR_WIDENPATH = 66,
    EMR_SELECTCLIPPATH = 67,
    EMR_ABORTPATH = 68,
    EMR_COMMENT = 70,
    EMR_FILLRGN = 71,
    EMR_FRAMERGN = 72,
    EMR_INVERTRGN = 73,
    EMR_PAINTRGN = 74,
    EMR_EXTSELECTCLIPRGN = 75,
    EMR_BITBLT = 76,
    EMR_STRETCHBLT = 77,
    EMR_MASKBLT = 78,
    EMR_PLGBLT = 79,
    EMR_SETDIBITSTODEVICE = 80,
    EMR_STRETCHDIBITS = 81,
    EMR_EXTCREATEFONTINDIRECTW = 82,
    EMR_EXTTEXTOUTA = 83,
    EMR_EXTTEXTOUTW = 84,
    EMR_POLYBEZIER16 = 85,
    EMR_POLYGON16 = 86,
    EMR_POLYLINE16 = 87,
    EMR_POLYBEZIERTO16 = 88,
    EMR_POLYLINETO16 = 89,
    EMR_POLYPOLYLINE16 = 90,
    EMR_POLYPOLYGON16 = 91,
    EMR_POLYDRAW16 = 92,
    EMR_CREATEMONOBRUSH = 93,
    EMR_CREATEDIBPATTERNBRUSHPT = 94,
    EMR_EXTCREATEPEN = 95,
    EMR_POLYTEXTOUTA = 96,
    EMR_POLYTEXTOUTW = 97,
    EMR_SETICMMODE = 98,
    EMR_CREATECOLORSPACE = 99,
    EMR_SETCOLORSPACE = 100,
    EMR_DELETECOLORSPACE = 101,
    EMR_GLSRECORD = 102,
    EMR_GLSBOUNDEDRECORD = 103,
    EMR_PIXELFORMAT = 104,
    EMR_DRAWESCAPE = 105,
    EMR_EXTESCAPE = 106,
    EMR_SMALLTEXTOUT = 108,
    EMR_FORCEUFIMAPPING = 109,
    EMR_NAMEDESCAPE = 110,
    EMR_COLORCORRECTPALETTE = 111,
    EMR_SETICMPROFILEA = 112,
    EMR_SETICMPROFILEW = 113,
    EMR_ALPHABLEND = 114,
    EMR_SETLAYOUT = 115,
    EMR_TRANSPARENTBLT = 116,
    EMR_GRADIENTFILL = 118,
    EMR_SETLINKEDUFIS = 119,
    EMR_SETTEXTJUSTIFICATION = 120,
    EMR_COLORMATCHTOTARGETW = 121,
    EMR_CREATECOLORSPACEW = 122,
}
