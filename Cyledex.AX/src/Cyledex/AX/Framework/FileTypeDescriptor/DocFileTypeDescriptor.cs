using Cyledex.AX.Framework.Extensions;
using System;
using System.IO;
using System.Linq;

namespace Cyledex.AX.Framework.FileTypeDescriptor
{
    /// <summary>
    /// Represents a file type descriptor.
    /// </summary>
    public class DocFileTypeDescriptor : IEquatable<DocFileTypeDescriptor>
    {
        /// <summary>
        /// Bytes that must appear at Offset.
        /// </summary>
        private readonly byte[] _signature;
        private readonly int _headerLength;
        private readonly DocFileType _fileType;
        private readonly int _offset;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocFileTypeDescriptor"/> class.
        /// </summary>
        /// <param name="fileType">Type of the file.</param>
        /// <param name="signature">The signature.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="headerLength">Length of the header.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public DocFileTypeDescriptor(DocFileType fileType, byte[] signature, int offset, int headerLength)
        {
            // An empty signature would match every stream, so it is rejected.
            if (signature == null || signature.Length == 0)
                throw new ArgumentNullException(nameof(signature), "Please provide the file signature information.");

            // Unknown is the result DetectFormat gives for no match, so it cannot be a
            // descriptor's type.
            if (fileType == DocFileType.Unknown)
                throw new ArgumentOutOfRangeException(nameof(FileType), "Unknown file type format specified.");

            _signature = signature;
            _headerLength = headerLength;
            _offset = offset;
            _fileType = fileType;
        }

        ///<summary>
        /// Gets the signature.
        /// </summary>
        /// <value>
        /// The signature.
        /// </value>
        public byte[] Signature => _signature;

        /// <summary>
        /// Gets the length of the header.
        /// </summary>
        /// <value>
        /// The length of the header.
        /// </value>
        public int HeaderLength => _headerLength;

        /// <summary>
        /// Gets the offset.
        /// </summary>
        /// <value>
        /// The offset.
        /// </value>
        public int Offset => _offset;

        /// <summary>
        /// Gets the file format.
        /// </summary>
        /// <value>
        /// The file format.
        /// </value>
        public DocFileType FileType => _fileType;

        /// <summary>
        /// Determines if a specified stream matches the file type descriptor.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>
        ///   <c>true</c> if the specified stream is a match; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsMatch(Stream stream)
        {
            // A HeaderLength of int.MaxValue turns off the minimum-length check.
            if (stream == null || ((stream.Length < HeaderLength && HeaderLength < int.MaxValue) || Offset > stream.Length))
                return false;

            // Moves the stream position and leaves it after the compared bytes; the stream must be
            // seekable.
            stream.Position = Offset;
            for (int i = 0; i < Signature.Length; ++i)
            {
                // ReadByte returns -1 at end of stream, which matches no byte, so a short stream
                // gives false.
                if (stream.ReadByte() != Signature[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Detects the format.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>Detected format.</returns>
        public virtual DocFileType DetectFormat(Stream stream)
        {
            return IsMatch(stream) ? FileType : DocFileType.Unknown;
        }

        /// <summary>
        /// Determines whether the specified <see cref="AX.Framework.FileTypeDescriptor.DocFileTypeDescriptor"/> is equal to the current <see cref="AX.Framework.FileTypeDescriptor.DocFileTypeDescriptor"/>.
        /// </summary>
        /// <returns><c>true</c> if the specified <see cref="AX.Framework.FileTypeDescriptor.DocFileTypeDescriptor"/> is equal to the current
        /// <see cref="AX.Framework.FileTypeDescriptor.DocFileTypeDescriptor"/>; otherwise, <c>false</c>.</returns>
        /// <param name="fileTypeDescriptor">The <see cref="AX.Framework.FileTypeDescriptor.DocFileTypeDescriptor"/> to compare with the current <see cref="AX.Framework.FileTypeDescriptor.DocFileTypeDescriptor"/>.</param>
        public bool Equals(DocFileTypeDescriptor fileTypeDescriptor)
        {
            // Descriptors are equal when their runtime type and signature bytes match. FileType,
            // Offset and HeaderLength are ignored.
            if (fileTypeDescriptor == null)
                return false;

            if (this == fileTypeDescriptor)
                return true;

            // Subclasses never equal the base type, even with the same signature.
            if (GetType() != fileTypeDescriptor.GetType())
                return false;

            return fileTypeDescriptor.Signature.SequenceEqual(Signature);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
        /// </summary>
        /// <returns><c>true</c> if the specified <see cref="object"/> is equal to the current
        /// <see cref="object"/>; otherwise, <c>false</c>.</returns>
        /// <param name="obj">The <see cref="object"/> to compare with the current <see cref="object"/>.</param>
        public override bool Equals(object obj) =>
            Equals(obj as DocFileTypeDescriptor);

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current <see cref="object"/>.</returns>
        public override int GetHashCode()
        {
            // The constructor rejects a null signature, so this branch only applies if Signature
            // is overridden.
            if (Signature == null)
                return 0;

            unchecked
            {
                // Uses the same fields as Equals, so equal descriptors get equal hashes. Overflow
                // wraps in the unchecked block.
                var hash = 17;
                foreach (var @byte in Signature)
                    hash = (hash * 31) + @byte.GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString() =>
            string.Format("{0} - {1}", FileType, FileType.ToMimeType());
    }
}
