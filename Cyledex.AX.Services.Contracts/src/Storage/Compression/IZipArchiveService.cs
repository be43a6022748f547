using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;

#nullable enable

namespace Cyledex.AX.Services.Contracts.Storage.Compression;

[ServiceContract(ServiceLifetime.Singleton)]
internal interface IZipArchiveService
{
    /// <summary>
    /// Entries and contents pair by index.
    /// </summary>
    void CreateArchive(ZipEntryMetadataDto[] entries, BinaryPayload[] contents, ZipCompressionLevel compressionLevel, string? password, ZipEncryptionMethod encryptionMethod, string? archiveComment, BinaryPayloadConsumer result);
    ZipEntryMetadataDto[] ReadEntryMetadata(BinaryPayload archive);
    ZipEntryMetadataDto ExtractEntry(BinaryPayload archive, string fileName, BinaryPayloadConsumer content);
}

internal enum ZipCompressionLevel
{
    None,
    Fastest,
    Default,
    Best
}

internal enum ZipEncryptionMethod
{
    PkZip,
    AES128,
    AES256
}

internal enum ZipArchiveErrorCode
{
    InvalidEntryName,
    InvalidEntryContent
}
