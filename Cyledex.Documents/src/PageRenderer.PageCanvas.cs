using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;

internal sealed partial class PageRenderer
{
    /// <summary>
    /// Draws what belongs to the page itself rather than to its content: the section's page borders.
    /// </summary>
    private void RenderPageCanvas(SectionPage page)
    {
        PageSetup setup = page.GetSection().PageSetup;
        PageBorders borders = setup.PageBorders;
        if (borders == null)
            return;
        if (borders.ApplyTo == PageBordersApplyTo.FirstPageOnly && page.GetSectionPageIndex() != 0)
            return;
        if (borders.ApplyTo == PageBordersApplyTo.AllPagesExteptFirstPage && page.GetSectionPageIndex() == 0)
            return;
        double left = borders.LeftDistance.Points;
        double top = borders.TopDistance.Points;
        double right = page.GetWidth() - borders.RightDistance.Points;
        double bottom = page.GetHeight() - borders.BottomDistance.Points;
        if (borders.RelativePositioning == PageBordersRelativePositioning.Text)
        {
            PageMargins margins = setup.PageMargins;
            left = margins.Left.Points - borders.LeftDistance.Points;
            top = margins.Top.Points - borders.TopDistance.Points;
            right = page.GetWidth() - margins.Right.Points + borders.RightDistance.Points;
            bottom = page.GetHeight() - margins.Bottom.Points + borders.BottomDistance.Points;
        }
        SegmentFrame frame = new SegmentFrame(null, page, left, top, right - left, bottom - top,
            Visible(borders.Left), Visible(borders.Top), Visible(borders.Right), Visible(borders.Bottom));
        this.DrawBorders(frame);
    }

    private static Border? Visible(Border border)
    {
        return border.IsVisible() ? border : (Border?)null;
    }

    /// <summary>The shape's silhouette in the shadow colour, moved by the shadow's distance and angle.</summary>
    private void DrawOuterShadow(Shape shape, OuterShadowEffect shadow, bool flipHorizontal, bool flipVertical, double x, double y, double width, double height)
    {
        double radians = shadow.Angle * System.Math.PI / 180;
        double dx = shadow.Distance.Points * System.Math.Cos(radians);
        double dy = shadow.Distance.Points * System.Math.Sin(radians);
        this.builder.DrawGeometryShape(shape, shadow.Color, null, 0, ShapeBorderDashType.Solid, flipHorizontal, flipVertical, x + dx, y + dy, width, height);
    }

    /// <summary>The shape's outline stroked in the glow colour, the glow size wide on each side.</summary>
    private void DrawGlow(Shape shape, GlowEffect glow, bool flipHorizontal, bool flipVertical, double x, double y, double width, double height)
    {
        this.builder.DrawGeometryShape(shape, null, glow.Color, glow.Size.Points * 2, ShapeBorderDashType.Solid, flipHorizontal, flipVertical, x, y, width, height);
    }
}

/// <summary>
/// Image changes made before drawing.
/// </summary>
internal static class ImageInspector
{
    /// <summary>
    /// The image as a PNG whose pixels are made more transparent by the fraction (0 keeps them, 1
    /// makes them invisible).
    /// </summary>
    public static byte[] ReduceOpacity(byte[] data, double alpha)
    {
        BitmapSource source = BitmapFrame.Create(new MemoryStream(data));
        FormatConvertedBitmap bgra = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
        int stride = bgra.PixelWidth * 4;
        byte[] pixels = new byte[stride * bgra.PixelHeight];
        bgra.CopyPixels(pixels, stride, 0);
        for (int i = 3; i < pixels.Length; i += 4)
            pixels[i] = (byte)(pixels[i] * (1 - alpha));
        BitmapSource result = BitmapSource.Create(bgra.PixelWidth, bgra.PixelHeight, source.DpiX, source.DpiY, PixelFormats.Bgra32, null, pixels, stride);
        PngBitmapEncoder encoder = new PngBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(result));
        using (MemoryStream output = new MemoryStream())
        {
            encoder.Save(output);
            return output.ToArray();
        }
    }
}
