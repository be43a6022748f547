namespace Cyledex.Documents.ObjectModel
{
    using System.Linq.Expressions;

    /// <summary>
    /// Represents a piece of text.
    /// </summary>
    public class Text : TextBase
    {
        /// <summary>
        /// Retuns instance of <see cref="Text"/> class with <see cref="Value"/> initialized with <see cref="string.Empty"/>.
        /// </summary>
        public Text()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Retuns instance of <see cref="Text"/> class with the specified <see cref="Value"/>.
        /// </summary>
        ///<param name="value">Initial value of the <see cref="Text"/> object.</param>
        public Text(string value)
            : base(value)
        {
        }
    }
}
