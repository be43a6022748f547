using System;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Fonts;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using Path = Cyledex.Toolkit.Documents.Shapes.Path;

/// <summary>
/// Horizontal alignment of drawn text.
/// </summary>
internal enum TextAlignment
{
    Left,
    Center,
    Right,
}

/// <summary>
/// Vertical alignment of drawn text; Default and Rtl place it on its baseline, Rtl ending at x.
/// </summary>
internal enum LineAlignment
{
    Default,
    Top,
    Center,
    Bottom,
    Rtl,
}

/// <summary>
/// Text drawing with the toolkit's fonts on PDFsharp's graphics; the fonts come from the
/// toolkit's font manager through <see cref="PdfFontResolver"/>.
/// </summary>
internal static class PdfGraphicsExtensions
{
    public static void DrawString(this XGraphics graphics, string text, Font font, XBrush brush, XBrush outline, XPoint point, TextFormat format)
    {
        graphics.DrawString(text, ToXFont(font), brush, point, ToStringFormat(format));
    }

    /// <summary>
    /// An invisible space of the given width, so text extracted from the page keeps the gap.
    /// </summary>
    public static void DrawEmptySpace(this XGraphics graphics, double width, Font font, XBrush brush, XPoint point, TextFormat format = null)
    {
        XFont xfont = ToXFont(font);
        XGraphicsState state = graphics.Save();
        double spaceWidth = graphics.MeasureString(" ", xfont).Width;
        if (spaceWidth > 0)
            graphics.ScaleAtTransform(width / spaceWidth, 1, point);
        graphics.DrawString(" ", xfont, XBrushes.Transparent, point, ToStringFormat(format ?? TextFormats.GetDefault()));
        graphics.Restore(state);
    }

    internal static XFont ToXFont(Font font)
    {
        XFontStyleEx style = (font.IsBold ? XFontStyleEx.Bold : XFontStyleEx.Regular) | (font.IsItalic ? XFontStyleEx.Italic : XFontStyleEx.Regular)
            | (font.IsUnderline ? XFontStyleEx.Underline : XFontStyleEx.Regular) | (font.IsStrikeout ? XFontStyleEx.Strikeout : XFontStyleEx.Regular);
        PdfFontResolver.Register();
        return new XFont(font.FontFamily.Name, font.Size, style, new XPdfFontOptions(PdfFontEncoding.Unicode));
    }

    private static XStringFormat ToStringFormat(TextFormat format)
    {
        var result = new XStringFormat
        {
            Alignment = format.GetAlignment() == TextAlignment.Center ? XStringAlignment.Center : format.GetAlignment() == TextAlignment.Right ? XStringAlignment.Far : XStringAlignment.Near,
        };
        switch (format.GetLineAlignment())
        {
            case LineAlignment.Top:
                result.LineAlignment = XLineAlignment.Near;
                break;
            case LineAlignment.Center:
                result.LineAlignment = XLineAlignment.Center;
                break;
            case LineAlignment.Bottom:
                result.LineAlignment = XLineAlignment.Far;
                break;
            default:
                result.LineAlignment = XLineAlignment.BaseLine;
                break;
        }
        return result;
    }
}

/// <summary>
/// Gives PDFsharp the font files of the toolkit's font manager, so a PDF embeds the same faces
/// the layout measured with (any unknown family falls back as the font manager decides).
/// </summary>
internal sealed class PdfFontResolver : IFontResolver
{
    private static readonly object syncRoot = new object();

    public static void Register()
    {
        lock (syncRoot)
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new PdfFontResolver();
        }
    }

    public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
    {
        var family = new FontFamily(familyName);
        FontStyle style = (isBold ? FontStyle.Bold : FontStyle.Regular) | (isItalic ? FontStyle.Italic : FontStyle.Regular);
        FontStyleSimulation simulation = family.GetTypeface(style).StyleSimulation;
        return new FontResolverInfo(family.Name + "|" + (int)style, (simulation & FontStyleSimulation.BoldSimulation) != 0, (simulation & FontStyleSimulation.ItalicSimulation) != 0);
    }

    public byte[] GetFont(string faceName)
    {
        int separator = faceName.LastIndexOf('|');
        return new FontFamily(faceName.Substring(0, separator)).GetTypeface((FontStyle)int.Parse(faceName.Substring(separator + 1))).FontFile.Bytes;
    }
}

/// <summary>
/// Geometry shared by the builders that draw shape paths: path units to page points, flips and
/// elliptical arcs.
/// </summary>
internal static class RenderingHelper
{
    /// <summary>
    /// The path's own coordinate extent (the shape size when the path has none) and the factors
    /// from path units to points.
    /// </summary>
    public static void GetShapePathCoordinateSystemProperties(double width, double height, Path path, out double pathWidth, out double pathHeight, out double xmul, out double ymul)
    {
        pathWidth = path.Width > 0 ? path.Width : width;
        pathHeight = path.Height > 0 ? path.Height : height;
        xmul = pathWidth > 0 ? width / pathWidth : 1;
        ymul = pathHeight > 0 ? height / pathHeight : 1;
    }

    public static void FlipPointHorizontallyOrVertically(double x, double y, double width, double height, ref double pointX, ref double pointY, bool flipX, bool flipY)
    {
        if (flipX)
            pointX = x + width - (pointX - x);
        if (flipY)
            pointY = y + height - (pointY - y);
    }

    /// <summary>
    /// Scales the radii to points and, for an arc starting at the current point, gives the
    /// ellipse's bounding box corner and the arc's end point relative to the current point, and
    /// the centre relative to it. Angles are in radians.
    /// </summary>
    public static void ScaleEllipseAndCalculateMetrics(ref double widthRadius, ref double heightRadius, ref double startAngle, ref double endAngle, ref double swingAngle,
        double xmul, double ymul, out double ellipseX, out double ellipseY, out double endX, out double endY, out double centerX, out double centerY)
    {
        widthRadius *= xmul;
        heightRadius *= ymul;
        centerX = -widthRadius * Math.Cos(startAngle);
        centerY = -heightRadius * Math.Sin(startAngle);
        ellipseX = centerX - widthRadius;
        ellipseY = centerY - heightRadius;
        endX = centerX + widthRadius * Math.Cos(startAngle + swingAngle);
        endY = centerY + heightRadius * Math.Sin(startAngle + swingAngle);
    }

    /// <summary>
    /// The brush a path is filled with: none, the shape's fill, or its solid colour lightened or
    /// darkened.
    /// </summary>
    public static Brush GetGraphicsPathFillFromShapeFill(Path path, Brush fill)
    {
        if (path.FillMode == PathFillMode.None || fill == null)
            return null;
        if (!(fill is SolidColorBrush solid))
            return fill;
        switch (path.FillMode)
        {
            case PathFillMode.Lighten:
                return new SolidColorBrush(Mix(solid.Color, 255, 0.4));
            case PathFillMode.LightenLess:
                return new SolidColorBrush(Mix(solid.Color, 255, 0.2));
            case PathFillMode.Darken:
                return new SolidColorBrush(Mix(solid.Color, 0, 0.4));
            case PathFillMode.DarkenLess:
                return new SolidColorBrush(Mix(solid.Color, 0, 0.2));
            default:
                return fill;
        }
    }

    private static Color Mix(Color color, byte target, double amount)
    {
        byte Channel(byte value) => (byte)(value + (target - value) * amount);
        return Color.FromArgb(color.A, Channel(color.R), Channel(color.G), Channel(color.B));
    }
}

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// What the readers of an encrypted PDF may do.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public sealed class PdfPermissions
    {
        public static PdfPermissions ForbidAll => new PdfPermissions();

        public bool AccessibilityExtractContent { get; set; }

        public bool AssembleDocument { get; set; }

        public bool ExtractContent { get; set; }

        public bool FillInForms { get; set; }

        public bool ModifyAnnotations { get; set; }

        public bool ModifyDocument { get; set; }

        public PdfPrintPermission Print { get; set; }

        /// <summary>
        /// True when a value lies outside what the PDF permissions can express.
        /// </summary>
        internal bool HasConfigurationErrors() => !Enum.IsDefined(typeof(PdfPrintPermission), Print);
    }
}
