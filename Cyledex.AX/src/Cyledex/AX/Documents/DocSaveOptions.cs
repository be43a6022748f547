using System;

using Cyledex.AX.Framework;

namespace Cyledex.AX.Documents
{
    /// <summary>
    /// Defines the format when saving a <see cref="DocDocument"/>.
    /// </summary>
    public class DocSaveOptions
    {
        /// <summary>
        /// The engine has no value set here, so it is the enum's default until the caller assigns
        /// one.
        /// </summary>
        private DocSaveEngine _engine;
        /// <summary>
        /// The format is fixed when the object is built and can't be changed later. To save in a
        /// different format, create new options.
        /// </summary>
        private readonly DocSaveFormat _docFormat;
        private string _applicationName;
        private string _applicationVersion;
        private string _author;
        private string _category;
        private string _comments;
        private string _company;
        /// <summary>
        /// Both dates stay at DateTime.MinValue until set. Code that writes them into metadata
        /// can't tell an unset date from a real one unless it checks for that value.
        /// </summary>
        private DateTime _dateCreated;
        private DateTime _dateLastModified;
        private string _keywords;
        private string _manager;
        private string _subject;
        private string _title;

        /// <summary>
        /// Gets or sets a value that determines the engine used when saving a document.
        /// </summary>
        public DocSaveEngine SaveEngine { get { return _engine; } set { _engine = value; } }

        /// <summary>
        /// Gets the document save format.
        /// </summary>
        public DocSaveFormat SaveFormat { get { return _docFormat; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocSaveOptions"/> class and
        /// specifies the format used when saving the document.
        /// </summary>
        /// <param name="format"> <see cref="DocSaveFormat"/> value.</param>
        protected DocSaveOptions(DocSaveFormat format)
        {
            _docFormat = format;
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="DocSaveOptions"/> which saves a document to Word format..
        /// </summary>
        /// <returns> new <see cref="DocSaveOptions"/> instance which saves to Word format.</returns>
        public static DocSaveOptions SaveAsWord()
        {
            // Each call returns a new instance, so metadata set on one set of options never leaks
            // into another.
            return new DocSaveOptions(DocSaveFormat.Word);
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="DocSaveOptions"/> which saves a document to Xps format.
        /// </summary>
        /// <returns> new <see cref="DocSaveOptions"/> instance which saves to Xps format.</returns>
        public static DocSaveOptions SaveAsXps()
        {
            return new DocSaveOptions(DocSaveFormat.Xps);
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="DocSaveOptions"/> which saves a document to Pdf format.
        /// </summary>
        /// <returns> new <see cref="DocSaveOptions"/> instance which saves to Pdf format.</returns>
        public static DocSaveOptions SaveAsPdf()
        {
            return new DocSaveOptions(DocSaveFormat.Pdf);
        }

        /// <summary>
        /// Gets or sets the name of the application that wrote document.
        /// </summary>
        public String ApplicationName { get { return _applicationName; } set { _applicationName = value; } }

        /// <summary>
        /// Gets or sets the version number of the application that wrote document.
        /// </summary>
        public String ApplicationVersion { get { return _applicationVersion; } set { _applicationVersion = value; } }

        /// <summary>
        /// Gets or sets the author of the document.
        /// </summary>
        public String Author { get { return _author; } set { _author = value; } }

        /// <summary>
        /// Gets or sets the category of the document.
        /// </summary>
        public String Category { get { return _category; } set { _category = value; } }

        /// <summary>
        /// Gets or sets the comments for the document.
        /// </summary>
        public String Comments { get { return _comments; } set { _comments = value; } }

        /// <summary>
        /// Gets or sets the company of the author of the document.
        /// </summary>
        public String Company { get { return _company; } set { _company = value; } }

        /// <summary>
        /// Gets or sets the date the document was originally created.
        /// </summary>
        public DateTime DateCreated { get { return _dateCreated; } set { _dateCreated = value; } }

        /// <summary>
        /// Gets or sets the date the document was last modified.
        /// </summary>
        public DateTime DateLastModified { get { return _dateLastModified; } set { _dateLastModified = value; } }

        /// <summary>
        /// Gets or sets the keywords for the document.
        /// </summary>
        public String Keywords { get { return _keywords; } set { _keywords = value; } }

        /// <summary>
        /// Gets or sets the manager name related to the document.
        /// </summary>
        public String Manager { get { return _manager; } set { _manager = value; } }

        /// <summary>
        /// Gets or sets the subject of the document.
        /// </summary>
        public String Subject { get { return _subject; } set { _subject = value; } }

        /// <summary>
        /// Gets or sets the title of the document.
        /// </summary>
        public String Title { get { return _title; } set { _title = value; } }
    }
}
