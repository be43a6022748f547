/*
 * Hands the PDF font resolver's fonts across the app-domain boundary as a FontDto array, fetching
 * the resolver on each call.
 */
using Cyledex.AX.Documents.Pdf;
using Cyledex.AX.Services.Contracts.Documents;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;

internal sealed class PdfSharpFontProviderProxy : InfiniteMarshalByRefObject, IPdfSharpFontProvider
{
    public FontDto[] GetFonts()
    {
        DocPdfFontResolver fontResolver = DocPdfFontResolver.GetFontResolver();
        return fontResolver.GetAllFonts();
    }
}
