using System;

namespace Cyledex.AX.Services.Contracts.Storage.Compression
{
    /// <summary>
    /// Wire-level shape of a single archive entry's metadata exchanged with the isolated service.
    /// Reference type (not struct) so the cross-AppDomain copy uses ordinary serialization.
    /// </summary>
    [Serializable]
    internal sealed class ZipEntryMetadataDto
    {
        /// <summary>Entry path inside the archive.</summary>
        public required string RelativeName { get; init; }

        /// <summary>Timestamp stored for the entry.</summary>
        public required DateTime CreatedDate { get; init; }
    }
}
