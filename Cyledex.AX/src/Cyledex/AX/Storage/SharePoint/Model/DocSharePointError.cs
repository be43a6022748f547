namespace Cyledex.AX.Storage.SharePoint.Model
{
    /// <summary>
    /// Represents error description details.
    /// </summary>
    public class DocSharePointError
    {
        /// <summary>
        /// Gets or sets the type of the error.
        /// </summary>
        /// <value>
        /// The type of the error.
        /// </value>
        public DocSharePointErrorType ErrorType { get; set; }

        /// <summary>
        /// Gets or sets the exception that was thrown while executing the requested commnad.
        /// </summary>
        /// <value>
        /// The resulting exception.
        /// </value>
        public System.Exception Exception { get; set; }

        /// <summary>
        /// Creates a new <see cref="DocSharePointError"/> instance.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns></returns>
        public static DocSharePointError Create(System.Exception exception)
        {
            // An exception given without a type is always recorded as a generic error.
            return Create(DocSharePointErrorType.GenericError, exception);
        }

        /// <summary>
        /// Creates a new <see cref="DocSharePointError"/> instance.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        /// <param name="exception">The exception.</param>
        /// <returns></returns>
        public static DocSharePointError Create(DocSharePointErrorType errorType, System.Exception exception)
        {
            // No check is made here, so a null exception is stored as is and later makes ToString
            // throw.
            DocSharePointError retVal = new DocSharePointError();
            retVal.ErrorType = errorType;
            retVal.Exception = exception;

            return retVal;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Only the exception text is returned, so the error type does not appear in the
            // string; a null Exception throws here.
            return this.Exception.ToString();
        }
    }
}
