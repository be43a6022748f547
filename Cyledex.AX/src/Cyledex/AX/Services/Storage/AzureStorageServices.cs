using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using Azure;
using Azure.Core;
using Azure.Identity;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using Azure.Storage.Files.Shares;
using Azure.Storage.Sas;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.AX.Services.Contracts.Storage.Azure;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Services.Storage
{
    /// <summary>
    /// Azure Blob Storage on the Azure SDK; runs in the Services domain.
    /// </summary>
    internal sealed class AzureBlobStorageService : IAzureBlobStorageService
    {
        public bool CreateContainer(AzureStorageConnectionDto connection, string containerName, AzureBlobPublicAccess access) =>
            AzureStorage.Run(() => Container(connection, containerName)
                .CreateIfNotExists(access == AzureBlobPublicAccess.Container ? PublicAccessType.BlobContainer : PublicAccessType.None) != null);

        public bool ContainerExists(AzureStorageConnectionDto connection, string containerName) =>
            AzureStorage.Run(() => Container(connection, containerName).Exists().Value);

        public void DeleteContainer(AzureStorageConnectionDto connection, string containerName) =>
            AzureStorage.Run(() => Container(connection, containerName).Delete());

        public bool BlobExists(AzureStorageConnectionDto connection, string containerName, string blobName) =>
            AzureStorage.Run(() => Blob(connection, containerName, blobName).Exists().Value);

        public void UploadBlob(AzureStorageConnectionDto connection, string containerName, string blobName, BinaryPayload content, string contentType) =>
            AzureStorage.Run(() =>
            {
                using (Stream stream = content.OpenRead())
                    return Blob(connection, containerName, blobName).Upload(stream, new BlobUploadOptions { HttpHeaders = new BlobHttpHeaders { ContentType = contentType } });
            });

        public bool DeleteBlob(AzureStorageConnectionDto connection, string containerName, string blobName) =>
            AzureStorage.Run(() => Blob(connection, containerName, blobName).DeleteIfExists().Value);

        public bool DownloadBlobContent(AzureStorageConnectionDto connection, string containerName, string blobName, BinaryPayloadConsumer content) =>
            AzureStorage.Run(() =>
            {
                try
                {
                    using (Stream stream = Blob(connection, containerName, blobName).DownloadStreaming().Value.Content)
                        content.LendFromStream(stream);
                    return true;
                }
                catch (RequestFailedException e) when (e.ErrorCode == "BlobNotFound")
                {
                    return false;
                }
            });

        public string GetBlobDownloadUrl(AzureStorageConnectionDto connection, string containerName, string blobName, TimeSpan expiresIn) =>
            AzureStorage.Run(() =>
            {
                BlobClient blob = Blob(connection, containerName, blobName);
                DateTimeOffset expiresOn = DateTimeOffset.UtcNow + expiresIn;
                if (blob.CanGenerateSasUri)
                    return blob.GenerateSasUri(BlobSasPermissions.Read, expiresOn).ToString();
                if (!connection.CanCreateUserDelegationKey)
                    throw new AzureStorageOperationException(AzureStorageErrorCode.SasNotSupported, null, null, expiresIn.TotalDays, null);

                // Entra ID access signs with a user delegation key instead of the account key.
                var sas = new BlobSasBuilder(BlobSasPermissions.Read, expiresOn) { BlobContainerName = containerName, BlobName = blobName };
                UserDelegationKey key = Service(connection).GetUserDelegationKey(new BlobGetUserDelegationKeyOptions(expiresOn)).Value;
                return new BlobUriBuilder(blob.Uri) { Sas = sas.ToSasQueryParameters(key, blob.AccountName) }.ToString();
            });

        public string[] GetContainerNames(AzureStorageConnectionDto connection, string prefix) =>
            AzureStorage.Run(() => Service(connection).GetBlobContainers(prefix: prefix).Select(c => c.Name).ToArray());

        public string[] GetBlobNames(AzureStorageConnectionDto connection, string containerName) =>
            AzureStorage.Run(() => Container(connection, containerName).GetBlobs().Select(b => b.Name).ToArray());

        public string GetBlobUri(AzureStorageConnectionDto connection, string containerName, string blobName) =>
            Blob(connection, containerName, blobName).Uri.ToString();

        public void SetBlobTier(AzureStorageConnectionDto connection, string containerName, string blobName, AzureBlobAccessTier tier) =>
            AzureStorage.Run(() => Blob(connection, containerName, blobName).SetAccessTier(new AccessTier(tier.ToString())));

        public AzureBlobAccessTier GetBlobTier(AzureStorageConnectionDto connection, string containerName, string blobName) =>
            AzureStorage.Run(() => (AzureBlobAccessTier)Enum.Parse(typeof(AzureBlobAccessTier),
                Blob(connection, containerName, blobName).GetProperties().Value.AccessTier ?? nameof(AzureBlobAccessTier.Hot), true));

        public bool TestConnection(AzureStorageConnectionDto connection, string sampleContainerName) =>
            AzureStorage.Run(() => Container(connection, sampleContainerName).Exists() != null);

        private static BlobServiceClient Service(AzureStorageConnectionDto connection) =>
            connection.Kind == AzureStorageConnectionKind.ConnectionString
                ? new BlobServiceClient(connection.ConnectionString)
                : new BlobServiceClient(new Uri(connection.BlobServiceEndpoint), AzureStorage.Credential(connection));

        private static BlobContainerClient Container(AzureStorageConnectionDto connection, string containerName) =>
            Service(connection).GetBlobContainerClient(containerName);

        private static BlobClient Blob(AzureStorageConnectionDto connection, string containerName, string blobName) =>
            Container(connection, containerName).GetBlobClient(blobName);
    }

    /// <summary>
    /// Azure file shares on the Azure SDK; runs in the Services domain. File names are paths inside
    /// the share ("folder/sub/file.pdf").
    /// </summary>
    internal sealed class AzureFileShareService : IAzureFileShareService
    {
        public bool CreateFileShare(AzureStorageConnectionDto connection, string fileShareName) =>
            AzureStorage.Run(() => Share(connection, fileShareName).CreateIfNotExists() != null);

        public bool FileShareExists(AzureStorageConnectionDto connection, string fileShareName) =>
            AzureStorage.Run(() => Share(connection, fileShareName).Exists().Value);

        public void DeleteFileShare(AzureStorageConnectionDto connection, string fileShareName) =>
            AzureStorage.Run(() => Share(connection, fileShareName).Delete());

        public bool FileExists(AzureStorageConnectionDto connection, string fileShareName, string fileName) =>
            AzureStorage.Run(() => File(connection, fileShareName, fileName).Exists().Value);

        public bool DirectoryExists(AzureStorageConnectionDto connection, string fileShareName, string directoryName) =>
            AzureStorage.Run(() => Share(connection, fileShareName).GetDirectoryClient(directoryName).Exists().Value);

        public void UploadFile(AzureStorageConnectionDto connection, string fileShareName, string fileName, BinaryPayload content, string contentType, bool createMissingDirectories) =>
            AzureStorage.Run(() =>
            {
                ShareClient share = Share(connection, fileShareName);
                string[] parts = Parts(fileName);
                ShareDirectoryClient directory = share.GetRootDirectoryClient();
                foreach (string part in parts.Take(parts.Length - 1))
                {
                    directory = directory.GetSubdirectoryClient(part);
                    if (createMissingDirectories)
                        directory.CreateIfNotExists();
                    else if (!directory.Exists().Value)
                        throw new AzureStorageOperationException(AzureStorageErrorCode.UploadDirectoryNotFound, 404, "ParentNotFound", null, directory.Path);
                }

                ShareFileClient file = directory.GetFileClient(parts.Last());
                using (Stream stream = content.OpenRead())
                {
                    file.Create(stream.Length, new Azure.Storage.Files.Shares.Models.ShareFileCreateOptions { HttpHeaders = new Azure.Storage.Files.Shares.Models.ShareFileHttpHeaders { ContentType = contentType } });
                    return file.Upload(stream);
                }
            });

        public bool DeleteFile(AzureStorageConnectionDto connection, string fileShareName, string fileName) =>
            AzureStorage.Run(() => File(connection, fileShareName, fileName).DeleteIfExists().Value);

        public bool DownloadFileContent(AzureStorageConnectionDto connection, string fileShareName, string fileName, BinaryPayloadConsumer content) =>
            AzureStorage.Run(() =>
            {
                ShareFileClient file = File(connection, fileShareName, fileName);
                if (!file.Exists().Value)
                    return false;
                using (Stream stream = file.Download().Value.Content)
                    content.LendFromStream(stream);
                return true;
            });

        public string GetFileDownloadUrl(AzureStorageConnectionDto connection, string fileShareName, string fileName, TimeSpan expiresIn) =>
            AzureStorage.Run(() =>
            {
                ShareFileClient file = File(connection, fileShareName, fileName);
                if (!file.CanGenerateSasUri)
                    throw new AzureStorageOperationException(AzureStorageErrorCode.SasUriNotAllowed, null, null, expiresIn.TotalDays, null);
                return file.GenerateSasUri(ShareFileSasPermissions.Read, DateTimeOffset.UtcNow + expiresIn).ToString();
            });

        public bool TestRoleBasedConnection(AzureStorageConnectionDto connection) =>
            AzureStorage.Run(() => Share(connection, Guid.NewGuid().ToString("N")).Exists() != null);

        public bool TestConnection(AzureStorageConnectionDto connection, string sampleShareName) =>
            AzureStorage.Run(() => Share(connection, sampleShareName).Exists() != null);

        private static ShareClient Share(AzureStorageConnectionDto connection, string fileShareName) =>
            (connection.Kind == AzureStorageConnectionKind.ConnectionString
                ? new ShareServiceClient(connection.ConnectionString)
                : new ShareServiceClient(new Uri(connection.FileServiceEndpoint), AzureStorage.Credential(connection),
                    new ShareClientOptions { ShareTokenIntent = Azure.Storage.Files.Shares.Models.ShareTokenIntent.Backup }))
            .GetShareClient(fileShareName);

        private static ShareFileClient File(AzureStorageConnectionDto connection, string fileShareName, string fileName)
        {
            string[] parts = Parts(fileName);
            return Share(connection, fileShareName).GetDirectoryClient(string.Join("/", parts.Take(parts.Length - 1))).GetFileClient(parts.Last());
        }

        private static string[] Parts(string path) => path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
    }

    internal static class AzureStorage
    {
        /// <summary>
        /// Entra ID access: the caller's token when the connection carries one, else the
        /// application's own sign-in.
        /// </summary>
        internal static TokenCredential Credential(AzureStorageConnectionDto connection) =>
            connection.JwtToken != null
                ? DelegatedTokenCredential.Create((_, _) => new AccessToken(connection.JwtToken, connection.JwtTokenExpiresOn))
                : new ClientSecretCredential(connection.TenantId, connection.ApplicationId, connection.ApplicationSecret);

        internal static void Run(Action operation) => Run(() => { operation(); return true; });

        /// <summary>
        /// Runs an SDK call and reports its failure as the contract's exception, whose code the
        /// caller turns into its message.
        /// </summary>
        internal static T Run<T>(Func<T> operation)
        {
            try
            {
                return operation();
            }
            catch (RequestFailedException e) when (e.Status != 0)
            {
                throw new AzureStorageOperationException(Code(e), e.Status, e.ErrorCode, null, e.Message);
            }
            catch (Exception e) when (e is RequestFailedException || e is HttpRequestException || e is SocketException || e is AggregateException)
            {
                throw new AzureStorageOperationException(AzureStorageErrorCode.ConnectionFailed, null, null, null, e.GetBaseException().Message, isTransportFailure: true);
            }
        }

        private static AzureStorageErrorCode Code(RequestFailedException e)
        {
            switch (e.ErrorCode)
            {
                case "ContainerNotFound":
                    return AzureStorageErrorCode.BlobContainerMissing;
                case "BlobNotFound":
                    return AzureStorageErrorCode.BlobMissing;
                case "ShareNotFound":
                    return AzureStorageErrorCode.ShareNotFound;
                case "ParentNotFound":
                    return AzureStorageErrorCode.UploadDirectoryNotFound;
                case "ConditionNotMet":
                    return AzureStorageErrorCode.PreconditionFailed;
            }

            return e.Status == 401 || e.Status == 403 ? AzureStorageErrorCode.Unauthorized : AzureStorageErrorCode.UnhandledAzureException;
        }
    }
}
