/*
 * Hook that receives a PDF's XMP metadata as an XDocument so it can edit it.
 */
using System.Xml.Linq;

namespace Cyledex.AX.Documents.Pdf.Properties
{
    public interface IDocPdfXmpMetadataUpdateHandler
    {
        void Update(XDocument xmpMetadata);
    }
}
