using System.IO;

namespace Cyledex.AX.Documents.Pdf.Attachments
{
    /// <summary>
    /// Information about an attachment of a PDF document.
    /// </summary>
    public class DocPdfAttachment
    {
        /// <summary>
        /// File name for the attachment. Recommended to be a UTF-8 encoded string matching File.Name (with no slashes).
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Optional, arbitrary description for the attachment.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Content (arbitrary UTF-8 encoded sequence of bytes) for the attachment.
        /// </summary>
        public Stream Content { get; set; }

        /// <summary>
        /// Optional arbitrary MIME type for the attachment content.
        /// </summary>
        public string MimeType { get; set; }

        /// <summary>
        /// Optional PDF Association file relationship. See <see cref="DocPdfAttachmentRelationship"/>
        /// </summary>
        public DocPdfAttachmentRelationship Relationship { get; set; } = DocPdfAttachmentRelationship.Unspecified;
    }
}
