namespace Cyledex.AX.Dynamics.Metadata.Model
{
    /// <summary>
    /// Class that defines a label file object.
    /// </summary>
    public class DocLabelFile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocLabelFile"/> class.
        /// </summary>
        public DocLabelFile(string name, string language, string labelFileId, string labelContentFileName, string relativeUriInModelStore, bool isObsolete, string tags = null)
        {
            // Every argument is stored as given, with no null or format checks.
            IsObsolete = isObsolete;
            Name = name;
            Language = language;
            LabelFileId = labelFileId;
            LabelContentFileName = labelContentFileName;
            RelativeUriInModelStore = relativeUriInModelStore;
            // The tags are optional and stay null when the caller leaves them out.
            Tags = tags;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the label file is obsolete.
        /// </summary>
        public bool IsObsolete { get; set; }

        /// <summary>
        /// Gets or sets the name of the label file.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the language of the label file.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Gets or sets the ID of the label file.
        /// </summary>
        public string LabelFileId { get; set; }

        /// <summary>
        /// Gets or sets the file name of the label file.
        /// </summary>
        public string LabelContentFileName { get; set; }

        /// <summary>
        /// Gets or sets the relative path to the label file in the model store.
        /// </summary>
        public string RelativeUriInModelStore { get; set; }

        /// <summary>
        /// Gets or sets the tags associated with the label file.
        /// </summary>
        public string Tags { get; set; }
    }
}
