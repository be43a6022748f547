/*
 * Groups the character, paragraph, table, row and cell formats that a table style applies under a
 * condition, each kept as a keyed property of the DocumentObject base. Four keys are registered
 * with a factory that builds a new empty format and with PropertyKind.TreeNode. ParagraphFormat is
 * registered with its accessor alone. Every accessor only forwards to GetValue or SetValue with
 * its key.
 */
namespace Cyledex.Documents.ObjectModel.Tables
{
    /// <summary>
    /// Represents a conditional formatting of a <see cref="TableStyle"/>.
    /// </summary>
    public class TableStyleConditionalFormatting : DocumentObject 
    {
        /// <summary>
        /// Internal, so code outside this assembly cannot create instances directly.
        /// </summary>
        internal TableStyleConditionalFormatting()
        {
        }

        /// <summary>
        /// Static keys are shared by all instances and are assigned once in the static constructor,
        /// before any accessor can read them.
        /// </summary>
        internal static readonly PropertyKey<CharacterFormat> CharacterFormatProperty;
        internal static readonly PropertyKey<ParagraphFormat> ParagraphFormatProperty;
        internal static readonly PropertyKey<TableFormat> TableFormatProperty;
        internal static readonly PropertyKey<TableRowFormat> TableRowFormatProperty;
        internal static readonly PropertyKey<TableCellFormat> TableCellFormatProperty;

        /// <summary>
        /// Each factory lambda receives the owning instance and returns a freshly constructed
        /// format every time it is invoked.
        /// </summary>
        static TableStyleConditionalFormatting()
        {
            CharacterFormatProperty = CreateProperty((TableStyleConditionalFormatting x) => x.CharacterFormat, (TableStyleConditionalFormatting x) => new CharacterFormat(), PropertyKind.TreeNode);
            // No default factory and no PropertyKind are passed here, unlike the four sibling
            // keys.
            ParagraphFormatProperty = CreateProperty((TableStyleConditionalFormatting x) => x.ParagraphFormat); // not a TreeNode!!!
            TableFormatProperty = CreateProperty((TableStyleConditionalFormatting x) => x.TableFormat, (TableStyleConditionalFormatting x) => new TableFormat(), PropertyKind.TreeNode);
            // A TableRowFormat held here has an owner that is not a TableRow, so its
            // ResolveProperty resolves against the format itself instead of taking the row path.
            TableRowFormatProperty = CreateProperty((TableStyleConditionalFormatting x) => x.TableRowFormat, (TableStyleConditionalFormatting x) => new TableRowFormat(), PropertyKind.TreeNode);
            TableCellFormatProperty = CreateProperty((TableStyleConditionalFormatting x) => x.TableCellFormat, (TableStyleConditionalFormatting x) => new TableCellFormat(), PropertyKind.TreeNode);
        }

        /// <summary>
        /// Returns the <see cref="CharacterFormat"/> of this <see cref="TableStyleConditionalFormatting"/>.
        /// </summary>
        public CharacterFormat CharacterFormat
        {
            get
            {
                return GetValue(CharacterFormatProperty);
            }
            set
            {
                SetValue(CharacterFormatProperty, value);
            }
        }

        /// <summary>
        /// Returns the <see cref="ParagraphFormat"/> of this <see cref="TableStyleConditionalFormatting"/>.
        /// </summary>
        public ParagraphFormat ParagraphFormat
        {
            get
            {
                // Unlike the other getters, this key has no factory, so any value it yields comes
                // only from what was set or from CreateProperty's own handling.
                return GetValue(ParagraphFormatProperty);
            }
            set
            {
                SetValue(ParagraphFormatProperty, value);
            }
        }

        /// <summary>
        /// Returns the <see cref="TableFormat"/> of this <see cref="TableStyleConditionalFormatting"/>.
        /// </summary>
        public TableFormat TableFormat
        {
            get
            {
                return GetValue(TableFormatProperty);
            }
            set
            {
                SetValue(TableFormatProperty, value);
            }
        }

        /// <summary>
        /// Returns the <see cref="TableRowFormat"/> of this <see cref="TableStyleConditionalFormatting"/>.
        /// </summary>
        public TableRowFormat TableRowFormat
        {
            get
            {
                return GetValue(TableRowFormatProperty);
            }
            set
            {
                SetValue(TableRowFormatProperty, value);
            }
        }

        /// <summary>
        /// Returns the <see cref="TableCellFormat"/> of this <see cref="TableStyleConditionalFormatting"/>.
        /// </summary>
        public TableCellFormat TableCellFormat
        {
            get
            {
                // The cell format is kept in the DocumentObject property store under
                // TableCellFormatProperty, not in a field, like every other format on this class.
                return GetValue(TableCellFormatProperty);
            }
            set
            {
                SetValue(TableCellFormatProperty, value);
            }
        }
    }
}
