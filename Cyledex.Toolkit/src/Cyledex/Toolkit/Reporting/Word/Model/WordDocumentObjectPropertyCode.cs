using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Word.Model
{
    /// <summary>
    /// Specifies unique codes for the categories of properties of document objects.
    /// </summary>
    [ComVisible(true)]
    public enum WordDocumentObjectPropertyCode
    {
        /// <summary>
        /// Specifies the color of the text. Must be a string in the form of #RRGGBBAA.
        /// </summary>
        TextColor = 100,

        /// <summary>
        /// Specifies whether the text is bold. Must be a Boolean value.
        /// </summary>
        Bold = 101,

        /// <summary>
        /// Specifies whether the text is italic. Must be a Boolean value.
        /// </summary>
        Italic = 102,

        /// <summary>
        /// Specifies whether the text is underlined. Must be a Boolean value.
        /// </summary>
        Underline = 103,

        /// <summary>
        /// Specifies the size of the font used to render the text. Must be a number.
        /// </summary>
        FontSize = 104,

        /// <summary>
        /// Specifies the background color of a table cell. Must be a string in the form of #RRGGBBAA.
        /// </summary>
        TableCellBackgroundColor = 500,

        /// <summary>
        /// Specifies whether the table column should be visible.
        /// </summary>
        TableColumnVisible = 600,

        /// <summary>
        /// Specifies the fill color of a shape. Must be a string in the form of #RRGGBBAA.
        /// </summary>
        ShapeFillColor = 1000,

        /// <summary>
        /// Specifies the color of a shape outline. Must be a string in the form of #RRGGBBAA.
        /// </summary>
        ShapeOutlineColor = 1001,

        /// <summary>The name the Word add-in uses for <see cref="TextColor"/> (same value).</summary>
        FontColor = TextColor,

        /// <summary>The name the Word add-in uses for <see cref="TableCellBackgroundColor"/> (same value).</summary>
        Highlighting = TableCellBackgroundColor
    }
}
