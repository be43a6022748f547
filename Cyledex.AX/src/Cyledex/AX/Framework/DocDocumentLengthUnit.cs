/*
 * Units for lengths in a document, from millimetres to pixels.
 */
namespace Cyledex.AX.Framework
{
    public enum DocDocumentLengthUnit
    {
        Millimeter = 0,
        Centimeter = 1,
        Inch = 2,
        Point = 3,
        Pixel = 4
    }
}
