using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the forced page numbering to apply for the first section.
    /// </summary>
    [ComVisible(true)]
    public enum ImportedDocumentPageNumbering
    {
        /// <summary>
        /// Use the imported first section setting.
        /// </summary>
        OriginalSectionSetting,

        /// <summary>
        /// Always force restart (start) for the first section page numbering setting.
        /// </summary>
        ForceRestart,

        /// <summary>
        /// Always force continuation for the first section page numbering setting.
        /// </summary>
        ForceContinuation
    }
}
