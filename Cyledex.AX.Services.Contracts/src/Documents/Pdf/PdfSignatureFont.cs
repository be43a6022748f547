/*
 * Fonts selectable for a signature; Arial, being zero, is the default.
 */
namespace Cyledex.AX.Services.Contracts.Documents.Pdf;

internal enum PdfSignatureFont
{
    Arial,
    Calibri,
    TimesNewRoman,
    Courier,
    Helvetica,
    Verdana
}
