namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// A style for a <see cref="Table"/> objects.
    /// </summary>
    public class TableStyle : Style
    {
        internal static readonly PropertyKey<CharacterFormat> CharacterFormatProperty;
        internal static readonly PropertyKey<ParagraphFormat> ParagraphFormatProperty;
        internal static readonly PropertyKey<TableFormat> TableFormatProperty;
        internal static readonly PropertyKey<TableCellFormat> TableCellFormatProperty;
        /// <summary>
        /// Holds the overrides applied to parts of a table on top of the overall formats above.
        /// Unlike TableStyleConditionalFormatting, this style registers no TableRowFormat of its
        /// own.
        /// </summary>
        internal static readonly PropertyKey<TableStyleConditionalFormattingSet> ConditionalFormattingsProperty;

        /// <summary>
        /// Each factory builds a new format object for the style it is given, so two styles never
        /// get the same instance from a factory. All five are registered with the TreeNode kind.
        /// </summary>
        static TableStyle()
        {
            CharacterFormatProperty = CreateProperty((TableStyle x) => x.CharacterFormat, (TableStyle x) => new CharacterFormat(), PropertyKind.TreeNode);
            ParagraphFormatProperty = CreateProperty((TableStyle x) => x.ParagraphFormat, (TableStyle x) => new ParagraphFormat(), PropertyKind.TreeNode);
            TableFormatProperty = CreateProperty((TableStyle x) => x.TableFormat, (TableStyle x) => new TableFormat(), PropertyKind.TreeNode);
            TableCellFormatProperty = CreateProperty((TableStyle x) => x.TableCellFormat, (TableStyle x) => new TableCellFormat(), PropertyKind.TreeNode);
            ConditionalFormattingsProperty = CreateProperty((TableStyle x) => x.ConditionalFormattings, (TableStyle x) => new TableStyleConditionalFormattingSet(), PropertyKind.TreeNode);
        }
        
        /// <summary>
        /// Initializes a new instance of <see cref="TableStyle"/> class.
        /// </summary>
        public TableStyle() : base(null)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="TableStyle"/> object with the specified name.
        /// </summary>
        /// <param name="name">The string representation of the object name.</param>
        public TableStyle(string name)
            : base(name)
        {
        }
        
        /// <summary>
        /// Returns the <see cref="CharacterFormat"/> of this <see cref="TableStyle"/>.
        /// </summary>
        public CharacterFormat CharacterFormat
        {
            get
            {
                return GetValue(CharacterFormatProperty);
            }
            // Replaces the whole CharacterFormat object rather than merging into the existing one.
            set
            {
                SetValue(CharacterFormatProperty, value);
            }
        }

        /// <summary>
        /// Returns the <see cref="ParagraphFormat"/> of this <see cref="TableStyle"/>.
        /// </summary>
        public ParagraphFormat ParagraphFormat
        {
            get
            {
                return GetValue(ParagraphFormatProperty);
            }
            // Replaces the whole ParagraphFormat object; none of the old settings are kept.
            set
            {
                SetValue(ParagraphFormatProperty, value);
            }
        }

        /// <summary>
        /// Returns the <see cref="TableFormat"/> of this <see cref="TableStyle"/>.
        /// </summary>
        public TableFormat TableFormat
        {
            get
            {
                return GetValue(TableFormatProperty);
            }
            // Replaces the whole TableFormat object; none of the old settings are kept.
            set
            {
                SetValue(TableFormatProperty, value);
            }
        }

        /// <summary>
        /// Returns the <see cref="TableCellFormat"/> of this <see cref="TableStyle"/>.
        /// </summary>
        public TableCellFormat TableCellFormat
        {
            get
            {
                return GetValue(TableCellFormatProperty);
            }
            // Replaces the whole TableCellFormat object; none of the old settings are kept.
            set
            {
                SetValue(TableCellFormatProperty, value);
            }
        }

        /// <summary>
        /// Returns the <see cref="TableStyleConditionalFormattingSet"/> of this <see cref="TableStyle"/>.
        /// </summary>
        public TableStyleConditionalFormattingSet ConditionalFormattings
        {
            get
            {
                return GetValue(ConditionalFormattingsProperty);
            }
            // Replaces the whole set of conditional formattings, not single entries.
            set
            {
                SetValue(ConditionalFormattingsProperty, value);
            }
        }
    }
}
