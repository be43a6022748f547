using System;
using System.Collections.Generic;
using System.IO;
using Cyledex.AX.Framework.FileTypeDescriptor;

namespace Cyledex.AX.Framework
{
    /// <summary>
    /// Provides auto-detection of known file types based on file headers and signatures.
    /// </summary>
    public class DocFileDetection
    {
        private static readonly List<DocFileTypeDescriptor> fileTypeDescriptors;

        static DocFileDetection()
        {
            // Each format's signature at its offset; Zip comes last, and its descriptor tells the
            // Office and XPS packages apart by their parts.
            fileTypeDescriptors = new List<DocFileTypeDescriptor>
            {
                new DocFileTypeDescriptor(DocFileType.Pdf, new byte[] { 0x25, 0x50, 0x44, 0x46 }, 0, 4),
                new DocFileTypeDescriptor(DocFileType.Png, new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8),
                new DocFileTypeDescriptor(DocFileType.Jpeg, new byte[] { 0xFF, 0xD8, 0xFF }, 0, 3),
                new DocFileTypeDescriptor(DocFileType.Gif, new byte[] { 0x47, 0x49, 0x46, 0x38 }, 0, 4),
                new DocFileTypeDescriptor(DocFileType.Jp2, new byte[] { 0x00, 0x00, 0x00, 0x0C, 0x6A, 0x50, 0x20, 0x20, 0x0D, 0x0A, 0x87, 0x0A }, 0, 12),
                new DocFileTypeDescriptor(DocFileType.Tif, new byte[] { 0x49, 0x49, 0x2A, 0x00 }, 0, 4),
                new DocFileTypeDescriptor(DocFileType.Tif, new byte[] { 0x4D, 0x4D, 0x00, 0x2A }, 0, 4),
                new DocFileTypeDescriptor(DocFileType.Emf, new byte[] { 0x20, 0x45, 0x4D, 0x46 }, 40, 44),
                new DocFileTypeDescriptor(DocFileType.Bmp, new byte[] { 0x42, 0x4D }, 0, 2),
                new DocFileTypeDescriptor(DocFileType.Rtf, new byte[] { 0x7B, 0x5C, 0x72, 0x74, 0x66 }, 0, 5),
                new DocFileTypeDescriptor(DocFileType.Ttf, new byte[] { 0x00, 0x01, 0x00, 0x00 }, 0, 4),
                new DocFileTypeDescriptor(DocFileType.Otf, new byte[] { 0x4F, 0x54, 0x54, 0x4F }, 0, 4),
                new DocFileTypeDescriptor(DocFileType.Ttc, new byte[] { 0x74, 0x74, 0x63, 0x66 }, 0, 4),
                new DocZipFileTypeDescriptor(DocFileType.Zip, new byte[] { 0x50, 0x4B, 0x03, 0x04 }, 0, 4),
            };
        }

        /// <summary>
        /// Scans an arbitrary stream for known file signatures at the appropriate
        /// offsets.
        /// </summary>
        /// <param name="data">The stream to scan. All data in the stream will be scanned.</param>
        /// <returns>A <see cref="DocFileType"/> value representing a detected file
        /// type based on the file's signature.</returns>
        public static DocFileType GetKnownFileType(Stream data)
        {
            if (data == null)
            {
                return DocFileType.Unknown;
            }

            // Descriptors read at their own offsets and the stream is rewound to the start
            // afterwards, which needs seeking.
            if (data.CanSeek == false)
            {
                throw new ArgumentException(
                    "File detection requires a seekable stream.",
                    "data");
            }

            // List order matters: the first descriptor that recognizes the data wins, so more
            // specific formats must come before ones like Zip.
            foreach (DocFileTypeDescriptor ftd in fileTypeDescriptors)
            {
                // A HeaderLength of Int32.MaxValue marks a descriptor with no minimum size; others
                // are skipped when the stream is shorter than their header.
                if (ftd.HeaderLength != Int32.MaxValue && data.Length < ftd.HeaderLength)
                {
                    continue;
                }
                DocFileType tempResult = ftd.DetectFormat(data);
                
                if (tempResult != DocFileType.Unknown)
                {
                    // Rewound on both outcomes so the caller always gets the stream back at
                    // position 0.
                    data.Seek(0, SeekOrigin.Begin);
                    return tempResult;
                }
            }

            data.Seek(0, SeekOrigin.Begin);
            return DocFileType.Unknown;
        }

        /// <summary>
        /// Scans an array for known file signatures at the appropriate offsets.
        /// </summary>
        /// <param name="data">The <see langword="byte"/> array to scan. All data in the array
        /// will be scanned.</param>
        /// <returns>A <see cref="DocFileType"/> value representing a detected file
        /// type based on the file's signature.</returns>
        public static DocFileType GetKnownFileType(byte[] data)
        {
            if (data == null)
            {
                return DocFileType.Unknown;
            }

            // Arrays under 10 bytes are reported as unknown without running any descriptor,
            // whatever they contain.
            if (data.Length < 10)
            {
                return DocFileType.Unknown;
            }

            // The MemoryStream wraps the caller's array without a copy and is always seekable, so
            // the stream overload never throws here.
            using (MemoryStream stream = new MemoryStream(data))
            {
                return GetKnownFileType(stream);
            }
        }
    }
}
