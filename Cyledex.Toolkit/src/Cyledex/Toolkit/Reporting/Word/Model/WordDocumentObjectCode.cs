using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Word.Model
{
    /// <summary>
    /// Specifies unique codes for types of document objects that have document object properties.
    /// </summary>
    [ComVisible(true)]
    public enum WordDocumentObjectCode
    {
        /// <summary>
        /// Specifies a <see cref="Word.Text"/> document object.
        /// </summary>
        Text = 1,

        /// <summary>
        /// Specifies a <see cref="Word.Tables.Table"/> document object.
        /// </summary>
        Table = 20,

        /// <summary>
        /// Specifies a <see cref="Word.Tables.TableRow"/> document object.
        /// </summary>
        TableRow = Table + 10,

        /// <summary>
        /// Specifies a <see cref="Word.Tables.TableCell"/> document object.
        /// </summary>
        TableCell = TableRow + 10,

        /// <summary>
        /// Specifies a <see cref="Word.Tables.TableColumn"/> document object.
        /// </summary>
        TableColumn = Table + 30,

        /// <summary>
        /// Specifies a <see cref="Word.ShapeBase"/> document object.
        /// </summary>
        Shape = 100,

        /// <summary>The name the Word add-in uses for <see cref="Text"/> (same value).</summary>
        EntireDocument = Text
    }
}
