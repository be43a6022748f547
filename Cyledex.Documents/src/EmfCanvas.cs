using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

// Written for this build: the drawing surface PageImageBuilder (PageImageBuilder.cs) draws a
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
    EMR_MOVETOEX = 27,
}
