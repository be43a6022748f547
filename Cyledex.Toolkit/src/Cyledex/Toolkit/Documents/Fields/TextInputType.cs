using System.Runtime.InteropServices;


namespace Cyledex.Toolkit.Documents.Fields
{
    /// <summary>
    /// Specifies the of the FORMTEXT field.
    /// </summary>
    [ComVisible(true)]
    public enum TextInputType
    {
        /// <summary>
        /// Represents all other characters that the FORMTEXT field can contain as text, if a FORMTEXT form field is not one of the other field types listed.
        /// </summary>
        Text,
        /// <summary>
        /// Represents numeric values that the FORMTEXT field can contain as text.
        /// </summary>
        Number,
        /// <summary>
        /// Represents date values that the FORMTEXT field can contain as text.
        /// </summary>
        Date,
        /// <summary>
        /// Represents the current date that the FORMTEXT field contains as text.
        /// </summary>
        CurrentDate,
        /// <summary>
        /// Represents the current time that the FORMTEXT field contains as text.
        /// </summary>
        CurrentTime,
        /// <summary>
        /// Represents mathematical expressions that the FORMTEXT field can contain as text.
        /// </summary>
        Expression

    }
}
