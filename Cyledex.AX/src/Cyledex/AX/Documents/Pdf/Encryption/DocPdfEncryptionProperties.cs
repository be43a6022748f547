using System;

namespace Cyledex.AX.Documents.Pdf.Encryption
{
    /// <summary>
    /// Type that defines different transformations to be applied on the original unencrypted content of a PDF document, including - encryption method (security handler), separated passwords for opening the PDF document with different access permissions (open password and permissions password), and a set of flags specifying which operations shall be permitted on document in case the document is opened with access permissions.
    /// </summary>
    public class DocPdfEncryptionProperties : IDocPdfEncryptionProperties
    {
        private bool _allowModifyContents;
        private bool _allowCopy;
        private bool _allowModifyAnnotations;
        private bool _allowFillIn;
        private bool _allowScreenReaders;
        private bool _allowAssembly;
        private bool _allowPrinting;
        private DocPdfEncryptionAlgorithm _encryptionAlgorithm;
        private string _userPassword;
        private string _ownerPassword;

        /// <summary>
        /// Initializes a new instance of the <see cref="Cyledex.AX.Documents.Pdf.Encryption.DocPdfEncryptionProperties"/> class.
        /// </summary>
        public DocPdfEncryptionProperties()
        {
            // By default every permission is granted, so callers restrict only what they set to
            // false.
            AllowModifyContents = true;
            AllowCopy = true;
            AllowModifyAnnotations = true;
            AllowFillIn = true;
            AllowScreenReaders = true;
            AllowAssembly = true;
            AllowPrinting = true;
            EncryptionAlgorithm = DocPdfEncryptionAlgorithm.Encryption_AES_128bit;
            // A random 32-character hex owner password is created when none is given, so nobody
            // knows the permissions password and the restrictions cannot be lifted with it.
            OwnerPassword = Guid.NewGuid().ToString("N");
            UserPassword = null;
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Cyledex.AX.Documents.Pdf.Encryption.DocPdfEncryptionProperties"/> class. Additionally allows to specify the user password.
        /// </summary>
        /// <param name="userPassword">The user`s open password. Specifies if a password is required to open the document.</param>
        public DocPdfEncryptionProperties(string userPassword)
            : this()
        {
            // Whitespace-only passwords count as none and are stored as null.
            UserPassword = string.IsNullOrWhiteSpace(userPassword) ? null : userPassword;
            // A usable user password also becomes the owner password, so a single password both
            // opens the document and unlocks its permissions.
            if (!string.IsNullOrWhiteSpace(userPassword)) OwnerPassword = userPassword;
        }

        /// <param name="userPassword">The user`s open password. Specifies if a password is required to open the document.</param>
        /// <param name="ownerPassword">The document`s owner password. Specifies the permissions password required to extract, edit and annotate the document. A document may have an empty permissions password but not vice versa.</param>
        public DocPdfEncryptionProperties(string userPassword, string ownerPassword)
            : this()
        {
            // A whitespace user password becomes null here, but the fallback below uses the raw
            // argument.
            UserPassword = string.IsNullOrWhiteSpace(userPassword) ? null : userPassword;
            // When no owner password is supplied, it is set to the user password argument,
            // replacing the random one from the default constructor.
            OwnerPassword = string.IsNullOrWhiteSpace(ownerPassword) ? userPassword : ownerPassword;
        }

        /// <summary>
        /// Gets or sets a value that determines whether modifying the document's contents is allowed or not.
        /// </summary>
        public bool AllowModifyContents
        {
            get { return _allowModifyContents; }
            set { _allowModifyContents = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines whether copying of text and graphics is allowed or not.
        /// </summary>
        public bool AllowCopy
        {
            get { return _allowCopy; }
            set { _allowCopy = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines whether annotations, fill in form fields are allowed or not.
        /// </summary>
        public bool AllowModifyAnnotations
        {
            get { return _allowModifyAnnotations; }
            set { _allowModifyAnnotations = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines whether filling of form fields is allowed or not.
        /// </summary>
        public bool AllowFillIn
        {
            get { return _allowFillIn; }
            set { _allowFillIn = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines whether accessibility support for the visually impaired or not.
        /// </summary>
        public bool AllowScreenReaders
        {
            get { return _allowScreenReaders; }
            set { _allowScreenReaders = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines whether document assembly is allowed or not.
        /// </summary>
        public bool AllowAssembly
        {
            get { return _allowAssembly; }
            set { _allowAssembly = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines whether printing of the document is allowed or not.
        /// </summary>
        public bool AllowPrinting
        {
            get { return _allowPrinting; }
            set { _allowPrinting = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines the encryption algorithm.
        /// </summary>
        public DocPdfEncryptionAlgorithm EncryptionAlgorithm
        {
            get { return _encryptionAlgorithm; }
            set { _encryptionAlgorithm = value; }
        }

        /// <summary>
        /// Gets or sets the user`s open password. Specifies if a password is required to open the document. The document may be opened with the 'user', the 'owner' or both passwords.
        /// </summary>
        public string UserPassword
        {
            get { return _userPassword; }
            set { _userPassword = value; }
        }

        /// <summary>
        /// Gets or sets the document's 'owner' (permissions) password. If this property is set to String.Empty (“”), the document may be opened with either the 'user' or the 'owner' password. If this property is set to an actual string value, the document may be opened only with the 'owner' password. The 'owner' password specifies the permissions password required to extract, edit and annotate the document. A document may have an empty permissions password but not vice versa.
        /// </summary>
        public string OwnerPassword
        {
            get { return _ownerPassword; }
            set { _ownerPassword = value; }
        }
    }
}
