using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies how the <see cref="Style"/>s of the source document and the target documents are reconciled.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Possible name conflicts are resolved based on the type of the <see cref="Style"/>:
    /// </para>
    /// <list type="table">
    ///         <listheader>
    ///             <description><see cref="Style"/> type</description>
    ///             <description>Conflict resolution</description>
    ///         </listheader>
    ///         <item>
    ///             <description><see cref="StyleType.Character"/> and <see cref="StyleType.Paragraph"/></description>
    ///             <description>
    ///                 If two <see cref="Style"/>s of the same type with the same name have
    ///                 different formatting in the source and target documents, then the one in the source document is
    ///                 renamed by appending "_1". Possible subsequent conflicts by appending "_2", "_3", etc. until a
    ///                 non-conflicting name is found. If two  <see cref="Style"/>s of the same type and name have
    ///                 equivalent formatting, then only the target document <see cref="Style"/> is retained.
    ///             </description>
    ///         </item>
    ///         <item>
    ///             <description><see cref="StyleType.List"/> (only from <em>Cyledex.Toolkit.DocX.v18</em>)</description>
    ///             <description>
    ///                 If the list has the same <see cref="List.Name"/> but different
    ///               <see cref="ListTemplate"/> then a <see cref="List"/> is added to the target document with
    ///                 appended "_1" suffix. Possible subsequent conflicts are resolved by appending "_2", "_3", etc. If the
    ///                 list has the same <see cref="List.Name"/> and the same <see cref="ListTemplate"/> then the
    ///                 <see cref="List"/> from the target document is kept.
    ///             </description>
    ///         </item>
    ///         <item>
    ///             <description><see cref="StyleType.Table"/></description>
    ///             <description>
    ///                 The table style from the source document is always added to the target document with appended
    ///                 "_1" suffix, or "_2", "_3", etc. if there are further conflicts.
    ///             </description>
    ///         </item>
    /// </list>
    /// </remarks>
    [ComVisible(true)]
    public enum ImportStyleMode
    {
        /// <summary>
        /// All styles from the source document are copied to the target document, with renaming, if required, to prevent conflicts.
        /// </summary>
        CopySourceDocumentStyles,

        /// <summary>
        /// For each style in the source document, any style with duplicate name in the target document is considered the same style,
        /// and the version of the style in the target document is used.
        /// </summary>
        UseTargetDocumentStyles,

        /// <summary>
        /// For each style in the source document, any style with duplicate name in the target document is considered the same style,
        /// and the version of the style in the source document is used.
        /// </summary>
        RetainSourceDocumentFormatting
    }
}
