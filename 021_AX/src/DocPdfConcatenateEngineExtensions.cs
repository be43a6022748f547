using System;
using Cyledex.AX.Documents.Pdf;

internal static class DocPdfConcatenateEngineExtensions
{
    /// <summary>
    /// Each call returns a new engine instance. Enum values without a case throw instead of falling
    /// back to a default engine.
    /// </summary>
    internal static IPdfConcatenateEngine GetIPdfConcatenateEngine(DocPdfConcatenateEngine engineType)
    {
        switch (engineType)
        {
            case DocPdfConcatenateEngine.Cyledex:
                return new FMODIPdfConcatenateEngine();
            case DocPdfConcatenateEngine.ThirdParty:
                return new ITextIPdfConcatenateEngine();
            default:
                throw new ArgumentOutOfRangeException(nameof(engineType), engineType, "Unsupported PDF engine type.");
        }
    }
}
