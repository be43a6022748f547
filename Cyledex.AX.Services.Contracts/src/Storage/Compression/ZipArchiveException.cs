#nullable enable

using System;
using System.Runtime.Serialization;
using Cyledex.IsolatedServices;

namespace Cyledex.AX.Services.Contracts.Storage.Compression
{
    /// <summary>
    /// Thrown by <see cref="IZipArchiveService"/> for archive-local failures. Carries the failing
    /// entry's 0-based index and/or name so the caller can report which entry failed.
    /// </summary>
    [Serializable]
    internal sealed class ZipArchiveException : Exception
    {
        /// <summary>Machine-readable reason the operation failed.</summary>
        public ZipArchiveErrorCode ErrorCode { get; }

        /// <summary>
        /// 0-based index of the failing entry inside the archive, or <c>-1</c> when the failure is not
        /// attributable to a single entry.
        /// </summary>
        public int EntryIndex { get; }

        /// <summary>The failing entry's name, or <c>null</c> when not attributable.</summary>
        public string? EntryName { get; }

        /// <summary>
        /// A null entry index is stored as -1, so callers test for -1 instead of null.
        /// </summary>
        public ZipArchiveException(ZipArchiveErrorCode errorCode, int? entryIndex, string? entryName, string message)
            : base(message)
        {
            ErrorCode = errorCode;
            EntryIndex = entryIndex ?? -1;
            EntryName = entryName;
        }

    #pragma warning disable SYSLIB0051 // Exception serialization ctor is needed to cross AppDomains.
        /// <summary>
        /// Rebuilds the exception on the receiving side of an AppDomain boundary. The keys and
        /// value types must match those written in GetObjectData, or deserialization fails.
        /// </summary>
        private ZipArchiveException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The error code travels as its int value, so reordering or renumbering the enum
            // members changes how a received code is read.
            ErrorCode = (ZipArchiveErrorCode)info.GetInt32("ErrorCode");
            EntryIndex = info.GetInt32("EntryIndex");
            EntryName = info.GetString("EntryName");
        }
    #pragma warning restore SYSLIB0051

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // Writes the same three keys the serialization constructor reads. EntryIndex is
            // already non-null here because the constructor mapped null to -1.
            info.AddValue("ErrorCode", (int)ErrorCode);
            info.AddValue("EntryIndex", EntryIndex);
            info.AddValue("EntryName", EntryName);
        }
    }
}
