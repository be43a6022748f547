namespace Cyledex.AX.Storage.SharePoint.Exceptions
{
    using System;
    using ResourceFiles.Localization;
    using Model;

    /// <summary>
    /// Represents an error that occurred while updating the metadata of a file in SharePoint library.
    /// </summary>
    public class DocSharePointUpdateMetadataException : Exception
    {
        /// <summary>
        /// The file is optional, so File stays null when the exception is raised before a file
        /// result exists.
        /// </summary>
        private DocSharePointFile _file;

        /// <summary>
        /// Creates a new instance of <see cref="DocSharePointUpdateMetadataException"/>.
        /// </summary>
        /// <param name="message">The error message for the exception.</param>
        /// <param name="innerException">The innerException object that is cause of this exception.</param>
        public DocSharePointUpdateMetadataException(string message,
            Exception innerException = null) : base(message, innerException)
        {
            // The setter is public, so the file can be attached after construction, for example by
            // a caller that loaded the file later.
            File = null;
        }

        /// <summary>
        /// Creates a new instance of <see cref="DocSharePointUpdateMetadataException"/>.
        /// </summary>
        /// <param name="message">The error message for the exception.</param>
        /// <param name="file">The file for which the exception occurred.</param>
        /// <param name="innerException">The innerException object that is cause of this exception.</param>
        public DocSharePointUpdateMetadataException(string message, DocSharePointFile file,
            Exception innerException = null) : this(message, innerException)
        {
            // The chained constructor has already set File to null, so this assignment is what
            // makes the given file win.
            File = file;
        }

        /// <summary>
        /// Gets the file for which the exception occurred.
        /// </summary>
        public DocSharePointFile File { get => _file; set => _file = value; }
    }
}
