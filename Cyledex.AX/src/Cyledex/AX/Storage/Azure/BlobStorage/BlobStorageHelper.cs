using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework;
using Cyledex.AX.Framework.Storage.Microsoft.Azure;
using Cyledex.AX.Licensing;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.AX.Services.Contracts.Storage.Azure;
using Cyledex.AX.Storage.Azure.Exceptions;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Storage.Azure.BlobStorage
{
    /// <summary>
    ///     Provides a set of static methods for working with Azure Blob Storages.
    /// </summary>
    public static class BlobStorageHelper
    {
        /// <summary>
        /// The service is resolved from the bootstrapper on every access and is never cached in
        /// this class.
        /// </summary>
        private static IAzureBlobStorageService AzureBlobStorageService =>
            Bootstrapper.GetService<IAzureBlobStorageService>();

        /// <summary>
        ///     Creates a blob container in the Azure Blob Storage account.
        /// </summary>
        /// <param name="containerName">A string containing the name for the new container.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        /// <returns><c>true</c> if blob container was created or <c>false</c> if blob container already exists.</returns>
        public static bool CreateContainer(string containerName, string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString,
                storageAccount => AzureBlobStorageService.CreateContainer(storageAccount, containerName, AzureBlobPublicAccess.None));
        }

        /// <summary>
        ///     Creates a public blob container in the Azure Blob Storage account.
        /// </summary>
        /// <param name="containerName">A string containing the name for the new container.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        /// <returns><c>true</c> if blob container was created or <c>false</c> if blob container already exists.</returns>
        public static bool CreatePublicContainer(string containerName, string storageConnectionString = null)
        {
            // This differs from CreateContainer only in requesting container-level public access.
            return WithAzureStorageConnectionHandling(storageConnectionString,
                storageAccount =>
                    AzureBlobStorageService.CreateContainer(storageAccount, containerName,
                        AzureBlobPublicAccess.Container));
        }

        /// <summary>
        ///     Checks whether a blob container exists in the Azure Blob Storage account.
        /// </summary>
        /// <param name="containerName">A string containing the name for the new container.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        /// <returns><c>true</c> if the blob container exists and <c>false</c> otherwise.</returns>
        public static bool ContainerExists(string containerName, string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString,
                storageAccount => AzureBlobStorageService.ContainerExists(storageAccount, containerName));
        }


        /// <summary>
        ///     Deletes a blob container in the Azure Blob Storage account.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        public static void DeleteContainer(string containerName, string storageConnectionString = null)
        {
            WithAzureStorageConnectionHandling(storageConnectionString, storageAccount =>
            {
                AzureBlobStorageService.DeleteContainer(storageAccount, containerName);
                return true;
            });
        }

        /// <summary>
        ///     Checks whether a blob exists in the Azure Blob Storage account.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="blobName">The name of the blob to be retrieved from storage.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        /// <returns><c>true</c> if the blob exists and <c>false</c> otherwise.</returns>
        public static bool BlobExists(string containerName, string blobName, string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString,
                storageAccount =>
                    AzureBlobStorageService.BlobExists(storageAccount, containerName, blobName));
        }

        /// <summary>
        ///     Uploads a blob to the Azure Blob Storage account.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="blobName">The name of the blob to be uploaded to storage.</param>
        /// <param name="fileStream">The stream of the file to be uploaded to storage.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        public static void UploadBlob(string containerName, string blobName, Stream fileStream,
            string storageConnectionString = null)
        {
            // The content type is determined before the upload because detection may read and
            // rewind the same stream the payload is later built from.
            var contentType = GetContentType(blobName, fileStream);
            BinaryPayload payload = null;
            try
            {
                WithAzureStorageConnectionHandling(storageConnectionString, storageAccount =>
                {
                    // The payload is created inside the delegate, so it is not created when
                    // parsing the connection string or checking the licence fails first. The
                    // finally block below handles both cases through the null check.
                    payload = BinaryPayload.FromStream(fileStream, AccessPattern.Sequential);
                    AzureBlobStorageService.UploadBlob(storageAccount, containerName, blobName, payload, contentType);
                    return true;
                });
            }
            finally
            {
                // Disposal happens here rather than inside the delegate, so the payload is
                // released even when the upload throws.
                payload?.Dispose();
            }
        }

        private static string GetContentType(string blobName, Stream fileStream)
        {
            string contentType = Framework.DocMimeType.GetMimeType(blobName);
            try
            {
                // check if extended guessing of the content type of the blob is needed
                if (contentType.Equals("application/octet-stream") && fileStream.CanSeek)
                {
                    string extendedContentType;
                    try
                    {
                        extendedContentType = DocFileDetection.GetKnownFileType(fileStream).ToMimeType();
                    }
                    finally
                    {
                        // The stream is rewound after detection, which reads from it, so that the
                        // upload starts at byte 0. If detection throws, the stream is still rewound
                        // while the name-based type is kept.
                        fileStream.Position = 0;
                    }

                    contentType = extendedContentType;
                }
            }
            catch
            {
                /*ignore*/
            }

            return contentType;
        }

        /// <summary>
        ///     Deletes a blob from the Azure Blob Storage account.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="blobName">The name of the blob to be removed from storage.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        /// <returns><c>true</c> if blob was deleted or <c>false</c> if blob does not exist.</returns>
        public static bool DeleteBlob(string containerName, string blobName, string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString, storageAccount =>
                AzureBlobStorageService.DeleteBlob(storageAccount, containerName, blobName));
        }


        /// <summary>
        ///     Downloads a blob from the Azure Blob Storage account.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="blobName">The name of the blob to be downloaded from storage.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        /// <returns>Stream containing the blob data if the blob exists or <c>null</c> if the blob does not exist.</returns>
        public static Stream DownloadBlobContent(string containerName, string blobName,
            string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString, storageAccount =>
            {
                // The blob is buffered fully in memory. The caller owns the returned stream and
                // must dispose it.
                var result = new MemoryStream();
                var success = AzureBlobStorageService.DownloadBlobContent(storageAccount,
                    containerName, blobName, new StreamSinkConsumer(result));
                // When the service reports no success, the method returns null instead of an empty
                // stream, matching the documented null result for a missing blob.
                if (!success)
                {
                    return null;
                }

                // The stream is rewound so the caller reads from the start and not from the end of
                // what was written.
                result.Position = 0;
                return result;
            });
        }

        /// <summary>
        ///     Generates a Shared Access Signature (SAS) URL for the blob.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="blobName">The name of the blob to generate a Shared Access Signature for.</param>
        /// <param name="expiresTimeSpan">
        ///     The length of time until the shared access signature expires.
        /// </param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        public static string GetBlobDownloadUrl(string containerName, string blobName, TimeSpan expiresTimeSpan,
            string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString,
                storageAccount => AzureBlobStorageService.GetBlobDownloadUrl(storageAccount, containerName,
                    blobName, expiresTimeSpan));
        }

        /// <summary>
        ///     Returns the names of the blob containers in the Azure Blob Storage account.
        /// </summary>
        /// <param name="prefix">Optional. Specifies that the container names returned should match the specified prefix.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        /// <returns>A list of container names.</returns>
        public static List<string> GetContainerNameList(string prefix = null, string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString,
                storageAccount => AzureBlobStorageService.GetContainerNames(storageAccount, prefix).ToList());
        }

        /// <summary>
        ///     Returns the names of the blobs in the Azure Blob Storage account container.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        /// <returns>A list of blob names.</returns>
        public static List<string> GetBlobNameList(string containerName, string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString, storageAccount =>
            {
                var result = AzureBlobStorageService.GetBlobNames(storageAccount, containerName);
                // The service may return null, and that null is passed on to the caller rather
                // than being turned into an empty list.
                return result?.ToList();
            });
        }

        /// <summary>
        ///     Returns the blob URI in the Azure Blob Storage account.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="blobName">The name of the blob to be retrieved from storage.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        public static string GetBlobURI(string containerName, string blobName, string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString,
                storageAccount => AzureBlobStorageService.GetBlobUri(storageAccount, containerName, blobName));
        }

        /// <summary>
        ///     Sets the tier on a blob.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="blobName">The name of the blob to be retrieved from storage.</param>
        /// <param name="standardBlobTier">The tier setting of the blob.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the
        ///     storage account hosting the blob container.
        /// </param>
        public static void SetBlobTier(string containerName, string blobName, DocStandardBlobTier standardBlobTier,
            string storageConnectionString = null)
        {
            WithAzureStorageConnectionHandling(storageConnectionString,
                storageAccount =>
                {
                    AzureBlobStorageService.SetBlobTier(storageAccount, containerName,
                        blobName,
                        (AzureBlobAccessTier)standardBlobTier);
                    return true;
                });
        }

        /// <summary>
        ///     Returns the blob tier on a blob.
        /// </summary>
        /// <param name="containerName">A string containing the name of the container.</param>
        /// <param name="blobName">The name of the blob to be retrieved from storage.</param>
        /// <param name="storageConnectionString">
        ///     Optional. A string containing the connection string for the storage account hosting the blob container.
        /// </param>
        public static DocStandardBlobTier GetBlobTier(string containerName, string blobName,
            string storageConnectionString = null)
        {
            return WithAzureStorageConnectionHandling(storageConnectionString, storageAccount =>
                (DocStandardBlobTier)AzureBlobStorageService.GetBlobTier(storageAccount, containerName, blobName));
        }
        
        /// <summary>
        ///     Tests whether a connection can be successfully established with the Azure Blob Storage account.
        /// </summary>
        public static bool TestConnection(string storageConnectionString = null)
        {
            // A random name is used for the test blob: 32 lowercase hex digits without hyphens,
            // from the "N" format. Each test therefore targets a fresh name and does not touch an
            // existing blob.
            var customBlob = Guid.NewGuid().ToString("N").ToLowerInvariant();

            return WithAzureStorageConnectionHandling(storageConnectionString,
                storageAccount => AzureBlobStorageService.TestConnection(storageAccount, customBlob));
        }

        internal static DocStorageAccountConnectionString
            CreateStorageAccountFromConnectionString(string storageConnectionString)
        {
            var result = new DocStorageAccountConnectionString(storageConnectionString);
            // The AzureStorage licence is checked only for accounts that are not the internal
            // storage account. An internal account needs no full-edition licence.
            if (!result.IsInternalStorageAccount)
            {
                DocFullEditionFeature.AzureStorage.CheckLicense();
            }

            return result;
        }
        
        /// <summary>
        /// This wrapper is the single path every public method uses to reach the storage service.
        /// It resolves the account, runs the operation, and maps storage errors to readable
        /// exceptions. Methods with no natural result return true only to fit the Func signature.
        /// </summary>
        private static T WithAzureStorageConnectionHandling<T>(string storageConnectionString, Func<AzureStorageConnectionDto, T> code)
        {
            T result;
            // The connection string is parsed, and the licence checked, before the delegate runs
            // and outside the try. Failures from either step are therefore never translated into
            // storage messages.
            var storageAccount = CreateStorageAccountFromConnectionString(storageConnectionString);
            AzureStorageOperationException exception = null;
            try
            {
                result = code(storageAccount.ToDto());
            }
            catch (Exception ex) when ((exception = AzureStorageExceptionExtensions.TryFindStorageException(ex)) != null)
            {
                throw TransformAzureStorageException(exception);
            }

            return result;
        }

        private static Exception TransformAzureStorageException(AzureStorageOperationException ex)
        {
            switch (ex.ErrorCode)
            {
                case AzureStorageErrorCode.BlobContainerMissing:
                    return new Exception(string.Format(Messages.AzureBlobStorageBlobContainerMissing,
                        ex.CauseMessage));
                case AzureStorageErrorCode.BlobMissing:
                    return new Exception(string.Format(Messages.AzureBlobStorageBlobMissing,
                        ex.CauseMessage));
                case AzureStorageErrorCode.AccessTierChangeNotAllowed:
                    return new Exception(
                        string.Format(Messages.AzureBlobStorageBlobAccessTierChangeNotAllowed, ex.CauseMessage));
                case AzureStorageErrorCode.Unauthorized:
                case AzureStorageErrorCode.ConnectionTimeout:
                    // Unauthorized and ConnectionTimeout share one connection-failed message. The
                    // cause is attached as an inner exception only when it is non-empty, so an
                    // empty cause never produces a blank inner exception.
                    return new Exception(Messages.AzureBlobStorageConnectionFailed,
                        string.IsNullOrEmpty(ex.CauseMessage) ? null : new Exception(ex.CauseMessage));
                case AzureStorageErrorCode.SasNotSupported:
                case AzureStorageErrorCode.RequestedExpirationSasExceedsAccountExpiration:
                {
                    // SasNotSupported without a requested expiration leaves the switch and falls
                    // through to the generic SAS exception below.
                    // RequestedExpirationSasExceedsAccountExpiration is always wrapped here; if
                    // its day count is missing, GetValueOrDefault gives a zero-length TimeSpan.
                    if (ex.ErrorCode == AzureStorageErrorCode.SasNotSupported && !ex.RequestedExpirationDays.HasValue)
                    {
                        break;
                    }

                    // The requested day count is carried into the inner exception as a TimeSpan.
                    // For example, RequestedExpirationDays = 30 gives TimeSpan.FromDays(30), which
                    // is 30.00:00:00.
                    return new AzureStorageSASUriNotAllowedException(
                        new SasExpirationExceedsAccountExpirationException(
                            TimeSpan.FromDays(ex.RequestedExpirationDays.GetValueOrDefault())));
                }
                case AzureStorageErrorCode.UnhandledAzureException:
                case AzureStorageErrorCode.MultipleErrors:
                case AzureStorageErrorCode.UseHttps:
                case AzureStorageErrorCode.ClockSkew:
                case AzureStorageErrorCode.AppendPositionConditionNotSatisfied:
                case AzureStorageErrorCode.UnexpectedError:
                // These codes, and any code not listed, rethrow the original
                // AzureStorageOperationException unchanged. Its own ErrorCode and details stay
                // available to callers.
                default:
                    return ex;
            }

            // Only SasNotSupported without a day count reaches this point. The cause message
            // becomes the inner exception when there is one; otherwise the SAS exception is thrown
            // without an inner exception.
            if (!string.IsNullOrEmpty(ex.CauseMessage))
            {
                return new AzureStorageSASUriNotAllowedException(new Exception(ex.CauseMessage));
            }

            return new AzureStorageSASUriNotAllowedException();
        }
    }
}
