using System.Linq.Expressions;

namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Defines a table column.
    /// </summary>
    public class TableColumn : DocumentObject
    {
        /// <summary>
        /// The property is registered without a default. Every constructor assigns a width, so
        /// PreferredWidth is always explicitly set.
        /// </summary>
        private static readonly PropertyKey<TableWidth> PreferredWidthProperty = CreateProperty<TableColumn, TableWidth>(a => a.PreferredWidth);

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumn"/> class.
        /// </summary>
        public TableColumn()
        {
            // A column with no width given gets a fixed zero width, not Auto.
            PreferredWidth = TableWidth.Fixed(Length.Zero);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumn"/> class.
        /// </summary>
        /// <param name="preferedWidth">The preffered width.</param>
        public TableColumn(TableWidth preferedWidth)
        {
            PreferredWidth = preferedWidth;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableColumn"/> class.
        /// </summary>
        /// <param name="preferedWidth">The preffered width.</param>
        public TableColumn(Length preferedWidth)
        {
            PreferredWidth = TableWidth.Fixed(preferedWidth);
        }

        /// <summary>
        /// Gets or sets a TableWidth element which specifies the preferred width for this column.
        /// </summary>
        public TableWidth PreferredWidth
        {
            get { return GetValue<TableWidth>(PreferredWidthProperty); }
            set { SetValue(PreferredWidthProperty, value); }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // The index is shown only when the column is in a collection. A column that stands
            // alone prints only its width.
            var parent_collection = (TableColumnCollection)GetContainingList();
            if (parent_collection != null)
                return string.Format("Index:{0}; PreferredWidth:{1}", parent_collection.IndexOf(this), PreferredWidth);
            else
                return string.Format("PreferredWidth:{0}", PreferredWidth);
        }
    }
}
