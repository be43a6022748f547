namespace Cyledex.Documents.ObjectModel
{
    using System.Linq.Expressions;

    /// <summary>
    /// Represents the base class for all text elements.
    /// </summary>
    public abstract class TextBase : Element
    {
        // internal constructor so that we can call Value setter
        internal TextBase(string text)
        {
            // The text goes through the Value setter, so the first value is stored through
            // SetValue in the same way as later edits.
            Value = text;
        }
        #region Properties

        /// <summary>
        /// Gets or sets the text value.
        /// </summary>
        public string Value
        {
            get
            {
                return GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        #endregion
        #region Properties members

        /// <summary>
        /// No default factory is given here. Text() passes string.Empty, so a text created that way
        /// starts empty rather than null.
        /// </summary>
        internal static readonly PropertyKey<string> ValueProperty =
            CreateProperty((TextBase tb) => tb.Value);
        #endregion
    }
}
