/*
 * Turns the configured PDF concatenation engine choice into an IPdfConcatenateEngine, creating a
 * new instance on each call.
 */
using System;
using Cyledex.AX.Documents.Pdf;
using Cyledex.AX.Documents.Pdf.Concatenate;
using Cyledex.AX.Services.Concatenate.Pdf;

internal static class DocPdfConcatenateEngineExtensions
{
    internal static IPdfConcatenateEngine GetIPdfConcatenateEngine(DocPdfConcatenateEngine engineType)
    {
        switch (engineType)
        {
            case DocPdfConcatenateEngine.Cyledex:
                return new DocPdfConcatenateFactory();
            case DocPdfConcatenateEngine.ThirdParty:
                return new PdfConcatenateTask();
            default:
                // Any other value, including an undefined integer cast to the enum, throws instead
                // of falling back to a default.
                throw new ArgumentOutOfRangeException(nameof(engineType), engineType, "Unsupported PDF engine type.");
        }
    }
}
