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
