/*
 * Declares the PDF output contracts on top of PdfSharp drawing types. IPageResourceProvider gives
 * the PdfResources of a page and maps fonts, images and forms to resource names.
 * IPdfDrawingContext takes drawing, image, text, clipping and transform calls, along with
 * BeginPage, EndPage and WriteComment. IByteSink accepts bytes and reports its length. The enums
 * list text encodings and viewer page modes, and ColorChannels stores one colour as four bytes.
 */
using PdfSharp.Drawing;

[System.Flags]
internal enum PdfEncodingKind
{
    RawEncoding = 0,
    StandardEncoding = 1,
    PDFDocEncoding = 2,
    WinAnsiEncoding = 3,
    MacRomanEncoding = 4,
    MacExpertEncoding = 5,
    Unicode = 6,
}

/// <summary>
/// The member names are spelled like the PDF /PageMode names, so ToString() gives the exact PDF
/// name. UseNone is 0 and is therefore the default.
/// </summary>
internal enum PageMode
{
    UseNone = 0,
    UseOutlines = 1,
    UseThumbs = 2,
    FullScreen = 3,
    UseOC = 4,
    UseAttachments = 5,
}

internal interface IPageResourceProvider
{
    PdfSharp.Pdf.Advanced.PdfResources GetResources();
    /// <summary>
    /// The method returns the resource name and also hands back a DocumentPart through the out
    /// parameter. As with any out parameter, every implementation must assign it before returning.
    /// </summary>
    string GetFontName(Cyledex.Toolkit.Fonts.Font font, out DocumentPart part);
    /// <summary>
    /// The overload is chosen from the static type at compile time. In PdfSharp, XForm derives from
    /// XImage, so a form held in a variable typed XImage binds to this overload and not to the
    /// XForm one.
    /// </summary>
    string GetNameFor(XImage image);
    string GetNameFor(XForm reference);
}

internal interface IPdfDrawingContext
{
    void BeginPage();
    void DrawRectangle(XPen pen, double x, double y, double width, double height);
    void DrawPolygon(XPen pen, XPoint[] points);
    void DrawBezier(XPen pen, double x1, double y1, double x2, double y2, double x3, double y3, double x4, double y4);
    void DrawCurve(XPen pen, XPoint[] points);
    void DrawCardinalSpline(XPen pen, XPoint[] points, double tension);
    void DrawArc(XPen pen, double x, double y, double width, double height, double startAngle, double sweepAngle);
    void DrawImage(XPen pen, Brush2 brush, double x, double y, double width, double height);
    void DrawImageRects(XPen pen, Brush2 brush, XRect[] rects);
    void DrawImageTransformed(XPen pen, Brush2 brush, double x, double y, double width, double height, double startAngle, double sweepAngle);
    void DrawImageScaled(XPen pen, Brush2 brush, double x, double y, double width, double height);
    void DrawImagePolygon(XPen pen, Brush2 brush, XPoint[] points, XFillMode fillRule);
    void DrawImageClipped(XPen pen, Brush2 brush, double x, double y, double width, double height, double startAngle, double sweepAngle);
    void DrawImageCurve(XPen pen, Brush2 brush, XPoint[] points, double tension, XFillMode fillRule);
    void DrawImageBrush(XPen pen, Brush2 brush, XGraphicsPath path);
    /// <summary>
    /// DrawString takes a background brush beside the text brush. DrawTextAt takes a double instead
    /// of a string, so turning the number into text is left to the implementation.
    /// </summary>
    void DrawString(string text, Cyledex.Toolkit.Fonts.Font font, Brush2 brush, Brush2 background, XRect layoutRect, TextFormat format);
    void DrawTextAt(double value, Cyledex.Toolkit.Fonts.Font font, Brush2 brush, XRect layoutRect, TextFormat format);
    void DrawForm(XImage image, double x, double y, double width, double height);
    void DrawFormScaled(XImage image, XRect destRect, XRect srcRect, XGraphicsUnit unit);
    void SetClip(XGraphicsState region);
    void IntersectClip(XGraphicsState region);
    void DrawPicture(XGraphicsContainer picture, XRect destRect, XRect srcRect, XGraphicsUnit unit);
    void DrawPictureAt(XGraphicsContainer picture);
    void Transform(XMatrix matrix, XMatrixOrder state);
    void DrawPath(XGraphicsPath path, XCombineMode brush);
    void EndPage();
    void WriteComment(string text);
}

/// <summary>
/// The length is a long, so a sink can pass 2 GB in total, while each Write call still takes int
/// offsets and counts.
/// </summary>
internal interface IByteSink
{
    long GetLength();
    void Flush();
    void Write(int value);
    void Write(byte[] buffer);
    void Write(byte[] buffer, int offset, int count);
}

internal interface IPositionedBox
{
    void Flush();
}

internal interface EmfPlusPen
{
    /// <summary>
    /// The size is returned as uint, so a negative size cannot be expressed.
    /// </summary>
    uint ComputeSize();
}

/// <summary>
/// C# structs default to sequential layout, so the fields sit in memory in the order Red, Green,
/// Blue, Alpha, one byte each.
/// </summary>
internal struct ColorChannels
{
    public byte Red;
    public byte Green;
    public byte Blue;
    public byte Alpha;
}
