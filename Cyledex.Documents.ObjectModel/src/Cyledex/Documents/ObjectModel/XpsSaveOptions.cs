#pragma warning disable 1591

namespace Cyledex.Documents.ObjectModel
{
    /// <summary>
    /// Provides an access to the supported parameteres (save options) of the saving operation for saving a <see cref="TextDocument"/> or a <see cref="SpreadsheetDocument"/> into Xml Paper Specification (XPS) format.
    /// </summary>
    public class XpsSaveOptions : SaveOptions
    {
        /// <summary>
        /// This type adds nothing to SaveOptions. It exists as a type separate from
        /// WordSaveOptions.
        /// </summary>
        public XpsSaveOptions()
        {
        }
    }
}
#pragma warning restore 1591
