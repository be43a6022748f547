using System.Collections.ObjectModel;

namespace Cyledex.AX.Documents.Pdf.Properties
{
    /// <summary>
    /// The custom properties of a PDF document; names are unique, compared without case.
    /// </summary>
    public class DocPdfCustomProperties : Collection<DocPdfCustomProperty>
    {
        /// <summary>
        /// Adds the property unless one of the same name is already there; false when it was not added.
        /// </summary>
        public new bool Add(DocPdfCustomProperty property)
        {
            if (Contains(property))
                return false;
            base.Add(property);
            return true;
        }
    }
}
