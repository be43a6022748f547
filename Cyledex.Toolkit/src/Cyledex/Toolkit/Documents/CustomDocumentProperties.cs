using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
    /// <summary>
    /// Represents custom document properties for the file
    /// </summary>
    [ComVisible(true)]
    public class CustomDocumentProperties : DocumentObject
    {
        /// <summary>
        /// Initializes a new instance of <see cref="CustomDocumentProperties"/>
        /// </summary>
        public CustomDocumentProperties()
        {
        }
    }
}
