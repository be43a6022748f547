using System;
using System.Collections;

namespace Cyledex.AX.Reporting
{
    /// <summary>
    /// Represents the result of the conversion performed by the <see cref="IDocumentConverter.ConvertDocument(System.IO.Stream, Cyledex.AX.Documents.DocSaveOptions)" />.
    /// </summary>
    public class DocumentConversionResult
    {
        /// <summary>
        /// Holds either a byte[] for a single converted document or an IList of per-page images;
        /// the two accessors below check which one is stored.
        /// </summary>
        private object _result;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentConversionResult"/> class with the specified result and errors.
        /// </summary>
        /// <param name="result">The result of the conversion.</param>
        /// <param name="errors">The reporting engine errors (if any).</param>
        public DocumentConversionResult(object result, string[] errors = null)
        {
            _result = result;
            // A null errors argument leaves Errors null, so callers must check HasErrors or handle
            // null rather than expect an empty array.
            if(errors != null)
                SetErrors(errors);
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="Errors"/> property contains any error messages.
        /// </summary>
        /// <value>
        /// <c>true</c> if the conversion was completed with errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors => Errors != null && Errors.Length > 0;

        /// <summary>
        /// Gets an array of all the errors reported by the reporting engine during the conversion.
        /// </summary>
        /// <value>An array of error messages returned by the reporting engine.</value>
        /// <remarks>
        /// If <see cref="HasErrors"/> is <c>false</c>, this property should not be consulted.
        /// </remarks>
        public string[] Errors { get; private set; }
        
        /// <summary>
        /// Sets the errors.
        /// </summary>
        /// <param name="errors">The error messages.</param>
        private void SetErrors(string[] errors)
        {
            Errors = errors;
        }

        /// <summary>
        /// Gets the converted document as a byte array.
        /// </summary>
        /// <value>The byte[] containing the converted document.</value>
        /// <exception cref="System.Exception">The result is not a '{0}' but a value of type '{1}'.</exception>
        public byte[] ResultAsConvertedDocumentByteArray
        {
            get
            {
                // A null result yields null here rather than throwing, so a conversion that
                // produced nothing is distinguishable from one of the wrong shape.
                if (_result == null)
                {
                    return null;
                }

                // Reading this property when the result holds a page-image list throws instead of
                // returning null; callers must know which mode they asked for.
                if (!(_result is byte[]))
                {
                    throw new Exception(string.Format("The result is not a '{0}' but a value of type '{1}'.", typeof(byte[]).Name, _result.GetType().Name));
                }

                return (byte[])_result;
            }
        }

        /// <summary>
        /// Gets the list of images representing the pages of the converted document (one image per page)
        /// </summary>
        /// <value>The IList[byte[]] containing the converted images, one per page.</value>
        /// <exception cref="System.Exception">The result is not a '{0}' but a value of type '{1}'.</exception>
        public IList ResultAsPageImageList
        {
            get
            {
                if (_result == null)
                {
                    return null;
                }

                // Arrays implement IList, so a stored byte[] is refused explicitly rather than
                // returned as a list of bytes.
                if (!(_result is IList) || _result is byte[])
                {
                    throw new Exception(string.Format("The result is not a '{0}' but a value of type '{1}'.", typeof(IList).Name, _result.GetType().Name));
                }

                return (IList)_result;
            }
        }
    }
}
