/*
 * Exposes the Azure blob storage operations as an IAzureBlobStorageService that sends each call to
 * a portal object through an IsolatedCallGate. The private constructor leaves the static Create
 * factory as the way to build one. Create casts the untyped portal argument, so both collaborators
 * are fixed at construction and shared by every method. Each method wraps one same-named portal
 * call in a delegate, passes its arguments through unchanged and returns the portal's result.
 * DownloadBlobContent adds one step: it disconnects its consumer once the gated call ends, whether
 * that call returned or threw.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;

namespace Cyledex.AX.Services.Contracts.Storage.Azure
{
    /// <summary>
    /// Client facade for <c>IAzureBlobStorageService</c>.
    /// </summary>
    [DebuggerStepThrough]
    [ServiceFacade(typeof(IAzureBlobStorageService), typeof(AzureBlobStorageServicePortal))]
    internal sealed class AzureBlobStorageServiceFacade : IAzureBlobStorageService
    {
        /// <summary>
        /// Target of every forwarded call; its methods match this class's methods one to one by
        /// name and parameters.
        /// </summary>
        private readonly AzureBlobStorageServicePortal _portal;
        /// <summary>
        /// Each portal call is handed to this gate as a delegate rather than made directly.
        /// </summary>
        private readonly IsolatedCallGate _callGate;

        /// <summary>
        /// Neither argument is checked for null here.
        /// </summary>
        private AzureBlobStorageServiceFacade(AzureBlobStorageServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        // Called through late binding.
        [Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static AzureBlobStorageServiceFacade Create(object portal, IsolatedCallGate callGate)
        {
            // The cast throws InvalidCastException when portal is another type, while a null
            // portal passes the cast as null.
            return new AzureBlobStorageServiceFacade((AzureBlobStorageServicePortal)portal, callGate);
        }

        public bool CreateContainer(AzureStorageConnectionDto connection, string containerName, AzureBlobPublicAccess access)
        {
            // The anonymous delegate closes over the arguments, so the gate receives a
            // parameterless call and hands its bool result back through Invoke.
            return _callGate.Invoke(delegate
            {
                return _portal.CreateContainer(connection, containerName, access);
            });
        }

        public bool ContainerExists(AzureStorageConnectionDto connection, string containerName)
        {
            return _callGate.Invoke(delegate
            {
                return _portal.ContainerExists(connection, containerName);
            });
        }

        public void DeleteContainer(AzureStorageConnectionDto connection, string containerName)
        {
            // Void portal calls use the delegate form with no return value, so nothing comes back
            // to the caller.
            _callGate.Invoke(delegate
            {
                _portal.DeleteContainer(connection, containerName);
            });
        }

        public bool BlobExists(AzureStorageConnectionDto connection, string containerName, string blobName)
        {
            return _callGate.Invoke(delegate
            {
                return _portal.BlobExists(connection, containerName, blobName);
            });
        }

        public void UploadBlob(AzureStorageConnectionDto connection, string containerName, string blobName, BinaryPayload content, string? contentType)
        {
            _callGate.Invoke(delegate
            {
                _portal.UploadBlob(connection, containerName, blobName, content, contentType);
            });
        }

        public bool DeleteBlob(AzureStorageConnectionDto connection, string containerName, string blobName)
        {
            return _callGate.Invoke(delegate
            {
                return _portal.DeleteBlob(connection, containerName, blobName);
            });
        }

        public bool DownloadBlobContent(AzureStorageConnectionDto connection, string containerName, string blobName, BinaryPayloadConsumer content)
        {
            // The try/finally ties the consumer to this one call, so a true result, a false result
            // or an exception from the gate or portal all reach the Disconnect below.
            try
            {
                return _callGate.Invoke(delegate
                {
                    return _portal.DownloadBlobContent(connection, containerName, blobName, content);
                });
            }
            finally
            {
                // The null-conditional skips Disconnect for a null content, so the finally block
                // cannot throw a NullReferenceException that would replace the call's own result
                // or exception.
                content?.Disconnect();
            }
        }

        public string? GetBlobDownloadUrl(AzureStorageConnectionDto connection, string containerName, string blobName, TimeSpan expiresIn)
        {
            // A null URL from the portal is returned to the caller as null.
            return _callGate.Invoke(delegate
            {
                return _portal.GetBlobDownloadUrl(connection, containerName, blobName, expiresIn);
            });
        }

        public string[] GetContainerNames(AzureStorageConnectionDto connection, string? prefix)
        {
            // A null prefix is forwarded without substitution.
            return _callGate.Invoke(delegate
            {
                return _portal.GetContainerNames(connection, prefix);
            });
        }

        public string[] GetBlobNames(AzureStorageConnectionDto connection, string containerName)
        {
            return _callGate.Invoke(delegate
            {
                return _portal.GetBlobNames(connection, containerName);
            });
        }

        public string GetBlobUri(AzureStorageConnectionDto connection, string containerName, string blobName)
        {
            return _callGate.Invoke(delegate
            {
                return _portal.GetBlobUri(connection, containerName, blobName);
            });
        }

        public void SetBlobTier(AzureStorageConnectionDto connection, string containerName, string blobName, AzureBlobAccessTier tier)
        {
            // The tier is forwarded unchanged, and nothing reads it back afterwards.
            _callGate.Invoke(delegate
            {
                _portal.SetBlobTier(connection, containerName, blobName, tier);
            });
        }

        public AzureBlobAccessTier GetBlobTier(AzureStorageConnectionDto connection, string containerName, string blobName)
        {
            return _callGate.Invoke(delegate
            {
                return _portal.GetBlobTier(connection, containerName, blobName);
            });
        }

        public bool TestConnection(AzureStorageConnectionDto connection, string? sampleContainerName)
        {
            return _callGate.Invoke(delegate
            {
                return _portal.TestConnection(connection, sampleContainerName);
            });
        }
    }
}
