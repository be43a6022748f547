namespace Cyledex.AX.Framework
{
    /// <summary>
    /// Provides methods for <see cref="DocFileType"/> enumerations.
    /// </summary>
    public static class DocFileTypeExtensions
    {
        /// <summary>
        /// Converts an enumerated file type into a file extension.
        /// </summary>
        /// <param name="fileType">A <see cref="DocFileType"/> value containing a
        /// supported file type.</param>
        public static string ToFileExtension(this DocFileType fileType)
        {
            // The extension chosen here also drives ToMimeType, so changing a mapping changes the
            // MIME type too.
            switch (fileType)
            {
                case DocFileType.Bmp:
                    return ".bmp";
                case DocFileType.Docx:
                    return ".docx";
                case DocFileType.Gif:
                    return ".gif";
                case DocFileType.Jpeg:
                    // Jpeg maps to ".jpg", not ".jpeg".
                    return ".jpg";
                case DocFileType.Jp2:
                    return ".jp2";
                case DocFileType.Png:
                    return ".png";
                case DocFileType.Pdf:
                    return ".pdf";
                case DocFileType.Pptx:
                    return ".pptx";
                case DocFileType.Rtf:
                    return ".rtf";
                case DocFileType.Otf:
                    return ".otf";
                case DocFileType.Tif:
                    return ".tif";
                case DocFileType.Ttc:
                    return ".ttc";
                case DocFileType.Ttf:
                    return ".ttf";
                case DocFileType.Vsdx:
                    return ".vsdx";
                case DocFileType.Xlsx:
                    return ".xlsx";
                case DocFileType.Xps:
                    return ".xps";
                case DocFileType.Zip:
                    return ".zip";

                // Emf and Html have no specific extension here and are treated like unknown types.
                case DocFileType.Emf:
                case DocFileType.Html:
                    return ".bin";
            }

            // Unknown and any unlisted value get ".bin", so ToMimeType resolves them through the
            // ".bin" extension.
            return ".bin";
        }

        /// <summary>
        /// Converts an enumerated file type into a MIME type.
        /// </summary>
        /// <param name="fileType">A <see cref="DocFileType"/> value containing a
        /// supported file type.</param>
        public static string ToMimeType(this DocFileType fileType)
        {
            // The MIME type is looked up by extension, so every type that maps to ".bin" shares a
            // single MIME type.
            return DocMimeType.GetMimeType(ToFileExtension(fileType));
        }
    }
}
