using System.Collections;
using Cyledex.AX.Documents.Pdf;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Concatenate;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Services.Concatenate.Pdf
{
    /// <summary>
    /// The third-party (PDFsharp) concatenation engine: two or more documents reach the task's
    /// own Concatenate, which hides the engine's public entry.
    /// </summary>
    internal abstract class PdfConcatenateTaskBase : DocPdfConcatenateEngineBaseNetfx, IPdfConcatenateEngine
    {
        protected PdfConcatenateTaskBase() : base(DocPdfConcatenateEngine.ThirdParty)
        {
        }

        protected override byte[] DoInvoke(ArrayList documents) => Concatenate(documents);

        protected abstract new byte[] Concatenate(ArrayList documents);

        protected string GetErrorMessage() => string.Format(Messages.PdfConcatenateConcatenateFailed, GetEngine());
    }
}
