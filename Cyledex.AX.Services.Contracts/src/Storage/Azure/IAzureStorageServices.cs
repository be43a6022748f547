using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;

#nullable enable

namespace Cyledex.AX.Services.Contracts.Storage.Azure;

[ServiceContract(ServiceLifetime.Singleton)]
internal interface IAzureBlobStorageService
{
    bool CreateContainer(AzureStorageConnectionDto connection, string containerName, AzureBlobPublicAccess access);
    bool ContainerExists(AzureStorageConnectionDto connection, string containerName);
    void DeleteContainer(AzureStorageConnectionDto connection, string containerName);
    bool BlobExists(AzureStorageConnectionDto connection, string containerName, string blobName);
    void UploadBlob(AzureStorageConnectionDto connection, string containerName, string blobName, BinaryPayload content, string? contentType);
    bool DeleteBlob(AzureStorageConnectionDto connection, string containerName, string blobName);
    bool DownloadBlobContent(AzureStorageConnectionDto connection, string containerName, string blobName, BinaryPayloadConsumer content);
    string? GetBlobDownloadUrl(AzureStorageConnectionDto connection, string containerName, string blobName, TimeSpan expiresIn);
    string[] GetContainerNames(AzureStorageConnectionDto connection, string? prefix);
    string[] GetBlobNames(AzureStorageConnectionDto connection, string containerName);
    string GetBlobUri(AzureStorageConnectionDto connection, string containerName, string blobName);
    void SetBlobTier(AzureStorageConnectionDto connection, string containerName, string blobName, AzureBlobAccessTier tier);
    AzureBlobAccessTier GetBlobTier(AzureStorageConnectionDto connection, string containerName, string blobName);
    bool TestConnection(AzureStorageConnectionDto connection, string? sampleContainerName);
}

[ServiceContract(ServiceLifetime.Singleton)]
internal interface IAzureFileShareService
{
    bool CreateFileShare(AzureStorageConnectionDto connection, string fileShareName);
    bool FileShareExists(AzureStorageConnectionDto connection, string fileShareName);
    void DeleteFileShare(AzureStorageConnectionDto connection, string fileShareName);
    bool FileExists(AzureStorageConnectionDto connection, string fileShareName, string fileName);
    bool DirectoryExists(AzureStorageConnectionDto connection, string fileShareName, string directoryName);
    void UploadFile(AzureStorageConnectionDto connection, string fileShareName, string fileName, BinaryPayload content, string contentType, bool createMissingDirectories);
    bool DeleteFile(AzureStorageConnectionDto connection, string fileShareName, string fileName);
    bool DownloadFileContent(AzureStorageConnectionDto connection, string fileShareName, string fileName, BinaryPayloadConsumer content);
    string GetFileDownloadUrl(AzureStorageConnectionDto connection, string fileShareName, string fileName, TimeSpan expiresIn);
    bool TestRoleBasedConnection(AzureStorageConnectionDto connection);
    bool TestConnection(AzureStorageConnectionDto connection, string sampleShareName);
}

internal enum AzureStorageConnectionKind
{
    ConnectionString,
    Entra
}

internal enum AzureBlobPublicAccess
{
    None,
    Container
}

internal enum AzureBlobAccessTier
{
    Hot,
    Cool,
    Cold,
    Archive
}

internal enum AzureStorageErrorCode
{
    UnexpectedError,
    UnhandledAzureException,
    MultipleErrors,
    ConnectionFailed,
    ConnectionTimeout,
    Unauthorized,
    ClockSkew,
    UseHttps,
    PreconditionFailed,
    AppendPositionConditionNotSatisfied,
    AccessTierChangeNotAllowed,
    BlobContainerMissing,
    BlobMissing,
    BlobNotFound,
    ShareNotFound,
    ShareCannotBeCreatedOrManaged,
    UploadDirectoryNotFound,
    SasNotSupported,
    SasUriNotAllowed,
    IncompleteSasUri,
    RequestedExpirationSasExceedsAccountExpiration
}
