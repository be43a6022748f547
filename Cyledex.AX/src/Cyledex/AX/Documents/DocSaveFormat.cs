/*
 * Target formats for saving a document, covering Word, PDF, XPS, HTML and images.
 */
namespace Cyledex.AX.Documents
{
    public enum DocSaveFormat
    {
        Word = 0,
        Pdf = 1,
        Xps = 2,
        Html = 3,
        Tiff = 4,
        Bmp = 5,
        Emf = 6,
        Gif = 7,
        Jpeg = 8,
        Png = 9
    }
}
