using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Documents.Pdf.PdfAConversion
{
    /// <summary>
    /// Used to configure the PDF/A verification process.
    /// </summary>
    public class DocPdfAVerifyProperties : System.IDisposable
    {
        private DocPdfAConformanceLevel _conformanceLevel;
        private string _password;
        private System.IO.Stream _verificationLog;
        /// <summary>
        /// True only for the MemoryStream created in the constructor. Once a caller assigns a
        /// stream, this instance never disposes it.
        /// </summary>
        private bool _verificationLogOwned;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocPdfAVerifyProperties"/> class.
        /// </summary>
        public DocPdfAVerifyProperties()
        {
            // A default in-memory log exists from the start, so a report can be written without
            // the caller setting one.
            _verificationLog = new System.IO.MemoryStream();
            _verificationLogOwned = true;
        }

        /// <summary>
        /// Gets or sets the PDF/A level with which to check the compliance of the input PDF file.
        /// </summary>
        public DocPdfAConformanceLevel ConformanceLevel
        {
            get { return _conformanceLevel; }
            set { _conformanceLevel = value; }
        }

        /// <summary>
        /// Gets or sets the owner password to open the secured PDF file.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Gets or sets the output stream to which the verification report will be written.
        /// Defaults to <see cref="System.IO.MemoryStream"/>. If the output is not defined, the library will use the <see cref="System.IO.MemoryStream"/> and dispose it at <see cref="Dispose()"/>.
        /// Set a custom stream if you need to access or preserve the verification report after disposing this object instance.
        /// </summary>
        public System.IO.Stream VerificationLog
        {
            get { return _verificationLog; }
            set
            {
                // Replacing the log disposes the internal default but never a stream the caller
                // supplied earlier.
                if (_verificationLogOwned && _verificationLog != null)
                {
                    _verificationLog.Dispose();
                }

                _verificationLog = value;
                // Any assigned value, including null, is treated as caller-owned from here on.
                _verificationLogOwned = false;
            }
        }

        /// <summary>
        /// Releases the resources used by this <see cref="DocPdfAVerifyProperties"/> instance.
        /// </summary>
        /// <remarks>
        /// NOTE: The <see cref="VerificationLog"/> is disposed only if it was not provided by the user explicitly.
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The log is released only on explicit disposal and only when it is the internal
                // default. The _disposed flag makes repeated calls harmless.
                if (disposing && _verificationLogOwned && _verificationLog != null)
                {
                    _verificationLog.Dispose();
                    _verificationLog = null;
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Releases the resources used by this <see cref="DocPdfAVerifyProperties"/> instance.
        /// </summary>
        /// <remarks>
        /// NOTE: The <see cref="VerificationLog"/> is disposed only if it was not provided by the user explicitly.
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
