namespace Cyledex.AX.Documents.Pdf.Properties
{
    /// <summary>
    /// Represents a set of properties related to a PDF document.
    /// </summary>
    public class DocPdfProperties
    {
        /// <summary>
        /// Property Author.
        /// </summary>
        private string _author;
        
        /// <summary>
        /// Property Subject.
        /// </summary>
        private string _subject;
        
        /// <summary>
        /// Property Title.
        /// </summary>
        private string _title;
        
        /// <summary>
        /// Property Creator.
        /// </summary>
        private string _creator;
        
        /// <summary>
        /// Property Producer.
        /// </summary>
        private string _producer;
        
        /// <summary>
        /// Property Keywords.
        /// </summary>
        private string _keywords;
        
        /// <summary>
        /// Property CustomProperties.
        /// </summary>
        private readonly DocPdfCustomProperties _customProperties;
        
        /// <summary>
        /// Property XmpMetadataUpdateHandler.
        /// </summary>
        private IDocPdfXmpMetadataUpdateHandler _xmpMetadataUpdateHandler;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocPdfProperties"/> class with no values for its properties. Properties can be populated using
        /// the <see cref="DocPdfPropertyManager.GetProperties(System.IO.Stream)"/> method.
        /// </summary>
        public DocPdfProperties()
        {
            // The collection is created once and never replaced, so the CustomProperties reference
            // stays valid for the life of the object and ClearCustomProperties empties it in
            // place.
            _customProperties = new DocPdfCustomProperties();
        }

        /// <summary>
        /// Gets or sets the name of the person who created the document.
        /// </summary>
        /// <value>The author.</value>
        public string Author
        {
            get => _author;
            set => _author = value;
        }

        /// <summary>
        /// Gets or sets the subject of the document.
        /// </summary>
        /// <value>The subject.</value>
        public string Subject
        {
            get => _subject;
            set => _subject = value;
        }

        /// <summary>
        /// Gets or sets the document title.
        /// </summary>
        /// <value>The title.</value>
        public string Title
        {
            get => _title;
            set => _title = value;
        }

        /// <summary>
        /// Gets the name of the creator.
        /// </summary>
        /// <value>The creator.</value>
        public string Creator => _creator;

        /// <summary>
        /// Creator is read-only to callers; only this assembly sets it, when properties are read
        /// back from a document.
        /// </summary>
        internal void SetCreator(string value)
        {
            _creator = value;
        }

        /// <summary>
        /// Gets the name of the default PDF producs used by Cyledex AX.
        /// </summary>
        /// <value>The producer.</value>
        public string Producer => _producer;

        /// <summary>
        /// Like SetCreator, this is filled only when properties are read from a document;
        /// SetProperties does not send Producer or Creator to the service.
        /// </summary>
        internal void SetProducer(string value)
        {
            _producer = value;
        }

        /// <summary>
        /// Gets or sets keywords associated with the document.
        /// </summary>
        /// <value>The keywords.</value>
        public string Keywords
        {
            get => _keywords;
            set => _keywords = value;
        }

        /// <summary>
        /// Gets collection of document custom properties.
        /// </summary>
        /// <value>The custom properties.</value>
        /// <remarks>By default, Cyledex AX does not add any custom properties while creating PDF documents. To add custom properties that will be attached to
        /// each document processed during subsequent property update operations, use the <see cref="AddCustomProperty"/> method
        /// or a combination of <see cref="ClearCustomProperties"/> and <see cref="CustomProperties"/> property to clear existing
        /// and/or add new custom properties.</remarks>
        public DocPdfCustomProperties CustomProperties => _customProperties;

        /// <summary>
        /// Gets or sets a <see cref="IDocPdfXmpMetadataUpdateHandler"/> implementation that allows
        /// to modify the XMP metadata record of a PDF document.
        /// </summary>
        /// <value>The document XMP metadata update handler.</value>
        /// <remarks>When this property value is <c>null</c>, Cyledex AX provides default processing of the XMP metadata record of documents.
        /// Set this property to take control to the extend the built-in properties (<see cref="Author"/>, <see cref="Subject"/>,
        /// <see cref="Title"/>, <see cref="Keywords"/>, and <see cref="CustomProperties"/>) are merged with the metadata record
        /// of the document.
        /// </remarks>
        public IDocPdfXmpMetadataUpdateHandler XmpMetadataUpdateHandler
        {
            get => _xmpMetadataUpdateHandler;
            set => _xmpMetadataUpdateHandler = value;
        }

        /// <summary>
        /// Adds a new custom property.
        /// </summary>
        /// <param name="name">Property name</param>
        /// <param name="value">Property value</param>
        /// <exception cref="System.ArgumentException">If a property with the same name is already registered</exception>
        public void AddCustomProperty(string name, string value)
        {
            // Add reports a rejected duplicate by returning false rather than throwing, so the
            // check turns that result into an exception here.
            if (_customProperties.Add(new DocPdfCustomProperty(name, value)) == false)
            {
                // The message has no closing parenthesis after the name.
                throw new System.ArgumentException("Duplicate custom PDF property not allowed (name: " + name);
            }
        }

        /// <summary>
        /// Clears all custom properties
        /// </summary>
        public void ClearCustomProperties()
        {
            // Later SetProperties calls send an empty custom property array after this, not the
            // entries that were removed.
            _customProperties.Clear();
        }
    }
}
