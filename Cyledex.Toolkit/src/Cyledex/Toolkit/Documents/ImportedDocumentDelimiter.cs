using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the document element to insert before the content of each imported document.
    /// </summary>
    [ComVisible(true)]
    public enum ImportedDocumentDelimiter
    {
        /// <summary>
        /// No element is inserted before imported document content.
        /// </summary>
        None,

        /// <summary>
        /// A <see cref="PageBreak"/> element.
        /// </summary>
        PageBreak,

        /// <summary>
        /// A <see cref="ColumnBreak"/> element.
        /// </summary>
        ColumnBreak,

        /// <summary>
        /// A <see cref="CyledexSection"/> element with settings matching ones for the first section form the imported document.
        /// </summary>
        SourceDocumentStartingSection,

        /// <summary>
        /// A <see cref="CyledexSection"/> element with settings matching ones for the section in target document where imported content is inserted.
        /// </summary>
        TargetDocumentInsertionPointSection
    }
}
