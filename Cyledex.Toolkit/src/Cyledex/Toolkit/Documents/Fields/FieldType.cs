using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents.Fields
{
    /// <summary>
    /// Specifies the type of the field.
    /// </summary>
    [ComVisible(true)]
    public enum FieldType
    {
        /// <summary>
        /// The supported field type is not identified.
        /// </summary>
        Unknown,

        /// <summary>
        /// The AUTONUM field type.
        /// </summary>
        Autonum,

        /// <summary>
        /// The DATE field type.
        /// </summary>
        Date,

        /// <summary>
        /// The HYPERLINK field type.
        /// </summary>
        Hyperlink,

        /// <summary>
        /// The NUMPAGES field type.
        /// </summary>
        NumPages,

        /// <summary>
        /// The PAGE field type.
        /// </summary>
        Page,

        /// <summary>
        /// The PAGEREF field type.
        /// </summary>
        PageRef,

        /// <summary>
        /// The SECTION field type.
        /// </summary>
        Section,

        /// <summary>
        /// The SECTIONPAGES field type.
        /// </summary>
        SectionPages,

        /// <summary>
        /// The SEQ field type.
        /// </summary>
        Seq,

        /// <summary>
        /// TOC field type.
        /// </summary>
        Toc
    }
}
