using Cyledex.AX.Documents.Pdf;

namespace Cyledex.AX.Services.Documents.Pdf
{
    /// <summary>
    /// Gives the concatenation engine of the chosen kind, a new one each call.
    /// </summary>
    internal static class PdfConcatenationServiceResolver
    {
        public static IPdfConcatenateEngine Resolve(DocPdfConcatenateEngine engine) => DocPdfConcatenateEngineExtensions.GetIPdfConcatenateEngine(engine);
    }
}
