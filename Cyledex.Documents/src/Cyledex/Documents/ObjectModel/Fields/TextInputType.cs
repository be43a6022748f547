using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Fields
{
    /// <summary>
    /// Specifies the type of the text input field.
    /// </summary>
    [ComVisible(true)]
    public enum TextInputType
    {
        /// <summary>
        /// Regular string.
        /// </summary>
        Text = 0,

        /// <summary>
        /// Number.
        /// </summary>
        Number,

        /// <summary>
        /// Date.
        /// </summary>
        Date,

        /// <summary>
        /// Current date.
        /// </summary>
        CurrentDate,

        /// <summary>
        /// Current time.
        /// </summary>
        CurrentTime,

        /// <summary>
        /// Expression.
        /// </summary>
        Expression
    }
}
