/*
 * Receives each call from the facade and invokes the same-named method on a concrete
 * IAzureBlobStorageService, forwarding the arguments unchanged and returning the result. Every
 * method has the same shape. When the service throws, the shared ExceptionPassThroughFilter
 * decides what happens next. Exceptions the filter rejects propagate untouched. Accepted ones are
 * replaced by an IsolatedServiceInvocationException that names the interface and method and
 * carries the original as its inner exception. The constructor sets both collaborators once, and
 * they never change afterwards.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Storage.Azure
{
    /// <summary>
    /// Cross-AppDomain marshal-by-ref portal for <c>IAzureBlobStorageService</c>.
    /// </summary>
    [DebuggerStepThrough]
    internal sealed class AzureBlobStorageServicePortal : InfiniteMarshalByRefObject
    {
        /// <summary>
        /// Concrete implementation that does the work; the portal adds only exception wrapping
        /// around it.
        /// </summary>
        private readonly IAzureBlobStorageService _service;
        /// <summary>
        /// One filter decides wrapping for all fourteen methods, so changing its rules changes the
        /// error shape of every operation at once.
        /// </summary>
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        /// <summary>
        /// Neither argument is checked for null here.
        /// </summary>
        public AzureBlobStorageServicePortal(
            IAzureBlobStorageService service,
            ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        /// <summary>
        /// ExcludeFromCodeCoverage keeps these forwarding methods out of coverage reports; every
        /// method below carries the same attribute.
        /// </summary>
        [ExcludeFromCodeCoverage]
        public bool CreateContainer(AzureStorageConnectionDto connection, string containerName, AzureBlobPublicAccess access)
        {
            try
            {
                // The try covers only the service call, so the wrapping below applies only to
                // failures raised inside it.
                return _service.CreateContainer(connection, containerName, access);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // This runs only when ShouldWrap returned true. The filter is evaluated before the
                // stack unwinds. An exception thrown by the filter itself counts as false, so the
                // original exception then propagates unchanged.
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.CreateContainer), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool ContainerExists(AzureStorageConnectionDto connection, string containerName)
        {
            try
            {
                return _service.ContainerExists(connection, containerName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // nameof yields the plain strings "IAzureBlobStorageService" and
                // "ContainerExists", so renaming either member updates the wrapper text at compile
                // time.
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.ContainerExists), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void DeleteContainer(AzureStorageConnectionDto connection, string containerName)
        {
            try
            {
                // Void operations follow the same filter logic; they differ only in having no
                // return value.
                _service.DeleteContainer(connection, containerName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.DeleteContainer), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool BlobExists(AzureStorageConnectionDto connection, string containerName, string blobName)
        {
            try
            {
                return _service.BlobExists(connection, containerName, blobName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.BlobExists), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void UploadBlob(AzureStorageConnectionDto connection, string containerName, string blobName, BinaryPayload content, string? contentType)
        {
            try
            {
                // The BinaryPayload is handed to the service as received; the portal neither reads
                // nor releases it.
                _service.UploadBlob(connection, containerName, blobName, content, contentType);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.UploadBlob), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool DeleteBlob(AzureStorageConnectionDto connection, string containerName, string blobName)
        {
            try
            {
                return _service.DeleteBlob(connection, containerName, blobName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.DeleteBlob), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool DownloadBlobContent(AzureStorageConnectionDto connection, string containerName, string blobName, BinaryPayloadConsumer content)
        {
            try
            {
                // The consumer is passed straight through; this method never disconnects it, and
                // the facade does that after the call.
                return _service.DownloadBlobContent(connection, containerName, blobName, content);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.DownloadBlobContent), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public string? GetBlobDownloadUrl(AzureStorageConnectionDto connection, string containerName, string blobName, TimeSpan expiresIn)
        {
            try
            {
                // A null URL from the service is returned as null without substitution.
                return _service.GetBlobDownloadUrl(connection, containerName, blobName, expiresIn);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.GetBlobDownloadUrl), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public string[] GetContainerNames(AzureStorageConnectionDto connection, string? prefix)
        {
            try
            {
                // A null prefix reaches the service unchanged.
                return _service.GetContainerNames(connection, prefix);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.GetContainerNames), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public string[] GetBlobNames(AzureStorageConnectionDto connection, string containerName)
        {
            try
            {
                return _service.GetBlobNames(connection, containerName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.GetBlobNames), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public string GetBlobUri(AzureStorageConnectionDto connection, string containerName, string blobName)
        {
            try
            {
                return _service.GetBlobUri(connection, containerName, blobName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.GetBlobUri), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void SetBlobTier(AzureStorageConnectionDto connection, string containerName, string blobName, AzureBlobAccessTier tier)
        {
            try
            {
                // The tier is forwarded unchanged; the portal returns nothing and does no
                // read-back.
                _service.SetBlobTier(connection, containerName, blobName, tier);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.SetBlobTier), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public AzureBlobAccessTier GetBlobTier(AzureStorageConnectionDto connection, string containerName, string blobName)
        {
            try
            {
                // The enum value from the service is returned as-is, with no range check.
                return _service.GetBlobTier(connection, containerName, blobName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.GetBlobTier), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool TestConnection(AzureStorageConnectionDto connection, string? sampleContainerName)
        {
            try
            {
                // A false result passes back as false; only exceptions go through the filter.
                return _service.TestConnection(connection, sampleContainerName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // TestConnection failures that ShouldWrap accepts become wrapper exceptions like
                // every other method's. Callers therefore see an exception here, not a false
                // return.
                throw new IsolatedServiceInvocationException(nameof(IAzureBlobStorageService), nameof(IAzureBlobStorageService.TestConnection), ex);
            }
        }
    }
}
