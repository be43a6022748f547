using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel.Fields
{
    /// <summary>
    /// Specifies type of the field.
    /// </summary>
    [ComVisible(true)]
    public enum FieldType
    {
        /// <summary>
        /// <see cref="UnknownField"/>.
        /// </summary>
        Unknown,

        /// <summary>
        /// <see cref="AutonumField"/>.
        /// </summary>
        Autonum,

        /// <summary>
        /// <see cref="DateField"/>.
        /// </summary>
        Date,

        /// <summary>
        /// <see cref="HyperlinkField"/>.
        /// </summary>
        Hyperlink,

        /// <summary>
        /// <see cref="NumPagesField"/>.
        /// </summary>
        NumPages,

        /// <summary>
        /// <see cref="PageField"/>.
        /// </summary>
        Page,

        /// <summary>
        /// <see cref="PageRefField"/>.
        /// </summary>
        PageRef,

        /// <summary>
        /// <see cref="SectionField"/>.
        /// </summary>
        Section,

        /// <summary>
        /// <see cref="SectionPagesField"/>.
        /// </summary>
        SectionPages,

        /// <summary>
        /// <see cref="SeqField"/>.
        /// </summary>
        Seq,

        /// <summary>
        /// <see cref="TocField"/>.
        /// </summary>
        Toc,
    }
}
