/*
 * Image formats that a PDF can be converted into, numbered from zero.
 */
namespace Cyledex.AX.Documents.Pdf.Conversion
{
    public enum DocImageFormat
    {
        Emf = 0,
        Gif = 1,
        Jpeg = 2,
        Png = 3,
        Tiff = 4
    }
}
