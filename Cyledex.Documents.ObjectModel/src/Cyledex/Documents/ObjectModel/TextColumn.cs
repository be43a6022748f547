namespace Cyledex.Documents.ObjectModel
{
    using System.Linq.Expressions;

    /// <summary>
    /// Represents a single text column in a section.
    /// </summary>
    public class TextColumn : DocumentObject
    {
        /// <summary>
        /// SpaceAfter is the gap after this column. Neither length is range-checked here.
        /// </summary>
        internal static readonly PropertyKey<Length> SpaceAfterProperty =
            CreateProperty((TextColumn tc) => tc.SpaceAfter);
        /// <summary>
        /// Width is stored as given, and a column reads back exactly what was set.
        /// </summary>
        internal static readonly PropertyKey<Length> WidthProperty =
            CreateProperty((TextColumn tc) => tc.Width);

        /// <summary>
        /// Initializes a new instance of the <see cref="TextColumn"/> class.
        /// </summary>
        public TextColumn()
        {
        }

        #region Properties

        /// <summary>
        /// Gets or sets the space after the current text column.
        /// </summary>
        public Length SpaceAfter
        {
            get { return GetValue(SpaceAfterProperty); }
            set { SetValue(SpaceAfterProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the current text column.
        /// </summary>
        public Length Width
        {
            get { return GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }
        #endregion
    }
}
