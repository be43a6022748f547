/*
 * Concatenates PDF documents with the service resolved for the chosen engine. The Cyledex engine
 * is the default, and when it throws DocPdfConcatenateException the call retries once with
 * ThirdParty.
 */
using System.Collections;
using Cyledex.AX.Documents.Pdf.Concatenate;
using Cyledex.AX.Services.Documents.Pdf;

namespace Cyledex.AX.Documents.Pdf
{
    public class DocPdfTools
    {
        public static byte[] Concatenate(ArrayList documents, DocPdfConcatenateOptions concatenateOptions = null)
        {
            var options = concatenateOptions ?? new DocPdfConcatenateOptions(DocPdfConcatenateEngine.Cyledex);

            try
            {
                return PdfConcatenationServiceResolver.Resolve(options.Engine).Concatenate(documents);
            }
            catch (DocPdfConcatenateException ex)
            {
                // Only the Cyledex engine falls back. A copy is changed so the caller's options
                // keep their engine, and other engines rethrow the original exception.
                if (options.Engine == DocPdfConcatenateEngine.Cyledex)
                {
                    var updatedOptions = options.Copy();
                    updatedOptions.SetConcatenateOptions(DocPdfConcatenateEngine.ThirdParty);

                    return PdfConcatenationServiceResolver.Resolve(updatedOptions.Engine).Concatenate(documents);
                }

                throw;
            }
        }
    }
}
