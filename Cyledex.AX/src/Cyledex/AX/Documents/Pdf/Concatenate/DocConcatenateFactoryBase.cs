using System.Collections;
using Cyledex.AX.Documents.Pdf.DigitalSignature.Concatenate;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents.Pdf.Concatenate
{
    /// <summary>
    /// The Cyledex concatenation engine: two or more documents reach ConcatenateFiles.
    /// </summary>
    internal abstract class DocConcatenateFactoryBase : DocPdfConcatenateEngineBaseNetfx, IPdfConcatenateEngine
    {
        protected DocConcatenateFactoryBase() : base(DocPdfConcatenateEngine.Cyledex)
        {
        }

        protected override byte[] DoInvoke(ArrayList documents) => ConcatenateFiles(documents);

        protected abstract byte[] ConcatenateFiles(ArrayList stack);

        protected string ConcatenateFilesPrecondition() => string.Format(Messages.PdfConcatenateConcatenateFailed, GetEngine());
    }
}
