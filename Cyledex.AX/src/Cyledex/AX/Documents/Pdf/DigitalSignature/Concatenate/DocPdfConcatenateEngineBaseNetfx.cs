/*
 * Common base for PDF concatenation engines: it keeps the engine it was built with, checks the
 * input list, returns a lone document directly, and hands every other list to the subclass through
 * DoInvoke.
 */
using System;
using System.Collections;
using Cyledex.AX.Documents.Pdf.Concatenate;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents.Pdf.DigitalSignature.Concatenate
{
    internal abstract class DocPdfConcatenateEngineBaseNetfx : DocumentConcatenateEngineBaseNetfx
    {
        private readonly Pdf.DocPdfConcatenateEngine engine;
        protected DocPdfConcatenateEngineBaseNetfx(Pdf.DocPdfConcatenateEngine engine) => this.engine = engine;

        public Pdf.DocPdfConcatenateEngine GetEngine() => engine;

        /// <summary>
        /// A one-element list must hold exactly a byte array, which is returned untouched without
        /// the IsPdf header check.
        /// </summary>
        public byte[] Concatenate(ArrayList documents)
        {
            if (documents == null) throw new ArgumentNullException($"documents", Messages.ValidationSourceDocumentsArrayMissing);
            if (documents.Count == 1)
            {
                if (typeof(byte[]) != documents[0].GetType())
                    throw new DocPdfConcatenateException(string.Format(Messages.PdfConcatenateConcatenateFailed, GetEngine()), DocPdfConcatenateError.InvalidObjectType, 0);
                return (byte[])documents[0];
            }
            // An empty list is not rejected here and reaches DoInvoke just like a list of several
            // documents.
            return DoInvoke(documents);
        }

        protected abstract byte[] DoInvoke(ArrayList documents);

        /// <summary>
        /// Returns false for arrays shorter than four bytes, and otherwise true only when they
        /// start with the ASCII header %PDF.
        /// </summary>
        protected static bool IsPdf(byte[] bytes)
        {
            if (bytes.Length < 4) return false;
            return bytes[0] == '%' && bytes[1] == 'P' && bytes[2] == 'D' && bytes[3] == 'F';
        }
    }
}
