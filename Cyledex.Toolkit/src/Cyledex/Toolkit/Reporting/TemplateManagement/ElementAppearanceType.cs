using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Reporting.TemplateManagement
{
    /// <summary>
    /// Specifies the appearance type of a <see cref="ReportElement"/>
    /// .
    /// </summary>
    [ComVisible(true)]
    public enum ElementAppearanceType
    {
        /// <summary>
        /// Draws default borders around the <see cref="ReportElement"/>.
        /// </summary>
        None,

        /// <summary>
        /// Draws normal square borders around the <see cref="ReportElement"/>.
        /// </summary>
        Box,

        /// <summary>
        /// Draws a tag at the left side of the <see cref="ReportElement"/>.
        /// </summary>
        Tag
    }
}
