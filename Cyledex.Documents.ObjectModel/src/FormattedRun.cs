/*
 * A layout element whose base gets zero for its two values after the page; every other argument
 * passes straight through.
 */
using Cyledex.Documents.ObjectModel;
using PdfSharp.Drawing;

internal sealed class FormattedRun : LayoutElementBase
{
    public FormattedRun(Element element, LayoutNode page, double x, double y, bool fieldChild, CharacterFormat format, double fsize, double ofsize, double kern, XFont fontPdf, double fascent, double height)
        : base(element, page, 0, 0, x, y, fieldChild, format, fsize, ofsize, kern, fontPdf, fascent, height)
    {
    }
}
