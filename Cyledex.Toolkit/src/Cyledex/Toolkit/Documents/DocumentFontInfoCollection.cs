using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Strongly typed collection of objects that hold information about a fonts which are used within the document.
    /// </summary>
    [ComVisible(true)]
    public class DocumentFontInfoCollection : DocumentObjectCollection<DocumentFontInfo>
    {
        /// <summary>
        /// The owner is passed on to the base collection, which holds the fonts of the owning
        /// object.
        /// </summary>
        internal DocumentFontInfoCollection(DocumentObject owner) : base(owner)
        {
        }
    }
}
