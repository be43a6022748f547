/*
 * Declares a COM-visible document object whose only member is a parameterless constructor.
 */
namespace Cyledex.Documents.ObjectModel
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class CustomDocumentProperties : DocumentObject
    {
        /// <summary>
        /// COM clients need a public parameterless constructor to create instances.
        /// </summary>
        public CustomDocumentProperties()
        {
        }
    }
}
