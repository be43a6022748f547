using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Word.Model
{
    /// <summary>
    /// Specifies codes for categories of document object properties.
    /// </summary>
    [ComVisible(true)]
    public enum WordDocumentObjectPropertyCategory
    {
        /// <summary>
        /// Specifies a category of <see cref="Word.CharacterFormat"/> properties of a
        /// style or direct formatting.
        /// </summary>
        /// <seealso cref="Word.CharacterFormat"/>
        CharacterFormat = 1,

        /// <summary>
        /// Specifies a category of <see cref="Word.ParagraphFormat"/> properties of a
        /// style or direct formatting.
        /// </summary>
        /// <seealso cref="Word.ParagraphFormat"/>
        ParagraphFormat = 2,

        /// <summary>
        /// Specifies a category of <see cref="Word.Tables.TableFormat"/> properties of a
        /// style or direct formatting.
        /// </summary>
        TableFormat = 4,

        /// <summary>
        /// Specifies a category of <see cref="Word.Tables.TableRowFormat"/> properties of a
        /// style or direct formatting.
        /// </summary>
        TableRowFormat = 8,

        /// <summary>
        /// Specifies a category of <see cref="Word.Tables.TableCellFormat"/> properties of a
        /// style or direct formatting.
        /// </summary>
        TableCellFormat = 16,

        /// <summary>
        /// Specifies a category of <see cref="Word.Tables.TableColumnFormat"/> properties of a
        /// style or direct formatting.
        /// </summary>
        TableColumnFormat = 32,

        /// <summary>
        /// Specifies a category of <see cref="Word.ShapeBase"/> properties of a
        /// style or direct formatting.
        /// </summary>
        ShapeFormat = 64

    }
}
