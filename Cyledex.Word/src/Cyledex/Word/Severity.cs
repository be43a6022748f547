namespace Cyledex.Word
{
    /// <summary>
    /// Severity of a logged message.
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// An error.
        /// </summary>
        Error = 1,

        /// <summary>
        /// A warning.
        /// </summary>
        Warning = 2,
    }
}
