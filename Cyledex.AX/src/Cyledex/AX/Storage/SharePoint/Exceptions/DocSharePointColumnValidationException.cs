namespace Cyledex.AX.Storage.SharePoint.Exceptions
{
    using System;
    using ResourceFiles.Localization;
    using Model;

    /// <summary>
    /// Represents a validation error for a metadata field.
    /// </summary>
    public class DocSharePointColumnValidationException : Exception
    {
        /// <summary>
        /// The column is stored as a DocSharePointField, which is the declared type of Column;
        /// assigning it here means DocSharePointColumn converts to DocSharePointField.
        /// </summary>
        private DocSharePointField _field;

        /// <summary>
        /// Creates a new instance of <see cref="DocSharePointColumnValidationException"/>.
        /// </summary>
        /// <param name="message">The error message for the exception.</param>
        /// <param name="column">The metadata field that the validation exception occurred for.</param>
        /// <param name="innerException">The innerException object that is cause of this exception.</param>
        public DocSharePointColumnValidationException(string message, DocSharePointColumn column,
            Exception innerException = null) : base(
            message, innerException)
        {
            // The column may be null, in which case Column returns null.
            _field = column;
        }

        /// <summary>
        /// Gets the metadata field that the validation exception occurred for.
        /// </summary>
        public DocSharePointField Column => _field;
    }
}
