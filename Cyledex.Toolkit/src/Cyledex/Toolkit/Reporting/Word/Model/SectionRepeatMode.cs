using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.Word.Model
{
    /// <summary>
    /// Specifies a mode how <see cref="Section"/> should be repeated
    ///  on document pages.
    /// </summary>
    [ComVisible(true)]
    public enum SectionRepeatMode
    {
        /// <summary>
        /// Repeat the section on every new page where any of its content
        /// starts on the page.
        /// </summary>
        EntrySection = 1,

        /// <summary>
        /// Repeat the section on every new page where any of its content
        /// ends on the page.
        /// </summary>
        ExitSection = 2
    }

    /// <summary>
    /// Internal counterpart of the repeat modes that says what kind of content the repeat applies
    /// to. Auto lets the layout pick the kind instead of fixing one.
    /// </summary>
    internal enum RepeatModeCode
    {
        /// <summary>
        /// Leaves the choice of repeat behaviour open instead of tying it to a row, cell or other
        /// content.
        /// </summary>
        Auto,
        ArbitraryContent,
        /// <summary>
        /// Keeps ArbitraryContent apart from TableRow and TableCell, because a repeated row or cell
        /// follows table rules rather than free content.
        /// </summary>
        TableRow,
        TableCell
    }
}
