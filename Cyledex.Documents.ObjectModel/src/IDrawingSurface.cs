/*
 * Defines a drawing target for filled, outlined and gradient rectangles, shapes with flip flags,
 * polylines, lines, text, glyphs, bitmap images and field results, together with the state calls
 * Save, Restore, ApplyGraphicsState, ResetClip and Flush. Brushes and fonts come from
 * Cyledex.Pdf.Drawing, and images are WPF BitmapSource values. Every position and size is a
 * double, given as an x, y origin.
 */
using System.Windows.Media.Imaging;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Pdf.Drawing;

internal interface IDrawingSurface
{
    void Save();
    void ApplyGraphicsState(SectionPage page);
    void FillRectangle(Brush brush, double x, double y, double width, double height, double radius);
    void DrawRectangle(Brush brush, double x, double y, double width, double height);
    void FillGradientRectangle(Brush startBrush, Brush endBrush, double angle, double x, double y, double width, double height);
    void DrawShape(Shape shape, Brush fill, Brush stroke, double strokeWidth, bool flipHorizontal, bool flipVertical, double x, double y, double width, double height);
    /// <summary>
    /// Only DrawPolyline takes a joint type; DrawLine takes no brush or thickness.
    /// </summary>
    void DrawPolyline(Brush brush, double thickness, double x1, double y1, double x2, double y2, ShapeBorderJointType jointType);
    void DrawLine(double x1, double y1, double x2, double y2);
    void ResetClip();
    void DrawText(string text, XFont font, Brush brush, double x, double y, bool rightToLeft);
    /// <summary>
    /// The glyph is a double, unlike the string that DrawText takes.
    /// </summary>
    void DrawGlyph(double glyph, XFont font, Brush brush, double x, double y, bool rightToLeft);
    void DrawImage(BitmapSource image, double x, double y, double width, double height);
    void DrawObject(FieldResult field, double x, double y, double width, double height);
    void Restore();
    void Flush();
}
