using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Specifies the forced page numbering to apply to the imported document section delimiter.
    /// </summary>
    [ComVisible(true)]
    public enum ImportedDocumentDelimiterSectionStart
    {
        /// <summary>
        /// Use the imported section starting setting.
        /// </summary>
        OriginalSectionSetting,

        /// <summary>
        /// Always force new page for the delimiters section starting setting.
        /// </summary>
        ForceNewPage,

        /// <summary>
        /// Always force continuous for the delimiters section starting setting.
        /// </summary>
        ForceContinuous,

        /// <summary>
        /// Always force even page for the delimiters section starting setting.
        /// </summary>
        ForceEvenPage,

        /// <summary>
        /// Always force odd page for the delimiters section starting setting.
        /// </summary>
        ForceOddPage
    }
}
