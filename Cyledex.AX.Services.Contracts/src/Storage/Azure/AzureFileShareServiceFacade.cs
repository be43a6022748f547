/*
 * Caller-side IAzureFileShareService. Every operation on shares, files and directories, plus
 * uploads, download URLs and connection tests, is wrapped in a closure and run through an
 * IsolatedCallGate against an AzureFileShareServicePortal, with its result returned unchanged. The
 * facade holds only the portal and the gate, both fixed by Create. DownloadFileContent is the one
 * method with extra work: it hands a caller-supplied consumer across, then disconnects that
 * consumer when the call ends, whether the call returned or threw.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Reflection;

using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;


#nullable enable
#pragma warning disable CS1591

namespace Cyledex.AX.Services.Contracts.Storage.Azure
{
    [Cyledex.IsolatedServices.ServiceFacade(typeof(global::Cyledex.AX.Services.Contracts.Storage.Azure.IAzureFileShareService), typeof(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureFileShareServicePortal), false)]
    [DebuggerStepThrough]
    internal sealed class AzureFileShareServiceFacade : global::Cyledex.AX.Services.Contracts.Storage.Azure.IAzureFileShareService
    {
        private readonly global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureFileShareServicePortal _portal;
        private readonly global::Cyledex.IsolatedServices.Client.IsolatedCallGate _callGate;
        
        private AzureFileShareServiceFacade(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureFileShareServicePortal portal, global::Cyledex.IsolatedServices.Client.IsolatedCallGate callGate)
        {
            _portal = (portal);
            _callGate = (callGate);
        }
        
        /// <summary>
        /// The portal is passed as object and cast here, so a wrong portal type fails with
        /// InvalidCastException at creation.
        /// </summary>
        [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static new AzureFileShareServiceFacade Create(object portal, global::Cyledex.IsolatedServices.Client.IsolatedCallGate callGate) => new AzureFileShareServiceFacade((global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureFileShareServicePortal)portal, callGate);
    
        
        /// <summary>
        /// The bool result comes straight from the service; the facade attaches no meaning of its
        /// own to true or false.
        /// </summary>
        public bool CreateFileShare(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName) =>
            _callGate.Invoke(() => _portal.CreateFileShare(connection, fileShareName));
        
        public bool FileShareExists(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName) =>
            _callGate.Invoke(() => _portal.FileShareExists(connection, fileShareName));
        
        public void DeleteFileShare(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName) =>
            _callGate.Invoke(() => _portal.DeleteFileShare(connection, fileShareName));
        
        public bool FileExists(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName) =>
            _callGate.Invoke(() => _portal.FileExists(connection, fileShareName, fileName));
        
        public bool DirectoryExists(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string directoryName) =>
            _callGate.Invoke(() => _portal.DirectoryExists(connection, fileShareName, directoryName));
        
        /// <summary>
        /// The facade neither disposes nor disconnects the payload, so its lifetime stays with the
        /// caller.
        /// </summary>
        public void UploadFile(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName, BinaryPayload content, string contentType, bool createMissingDirectories) =>
            _callGate.Invoke(() => _portal.UploadFile(connection, fileShareName, fileName, content, contentType, createMissingDirectories));
        
        public bool DeleteFile(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName) =>
            _callGate.Invoke(() => _portal.DeleteFile(connection, fileShareName, fileName));
        
        /// <summary>
        /// File bytes reach the caller through the consumer, not the return value; the bool is only
        /// the service's result.
        /// </summary>
        public bool DownloadFileContent(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName, BinaryPayloadConsumer content)
        {
            try
            {
                // The finally block casts the consumer to InfiniteMarshalByRefObject and calls
                // Disconnect on it, so consumers passed here must derive from that type. A null
                // consumer skips the call through the ?. operator. Disconnect runs only after the
                // gated call has ended.
                return _callGate.Invoke(() => _portal.DownloadFileContent(connection, fileShareName, fileName, content));
            }
            finally
            {
                ((global::Cyledex.IsolatedServices.CrossAppDomainDelegates.InfiniteMarshalByRefObject)content)?.Disconnect();
            }
        }
        
        /// <summary>
        /// The URL comes from the service; expiresIn passes through here without any range check.
        /// </summary>
        public string GetFileDownloadUrl(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName, TimeSpan expiresIn) =>
            _callGate.Invoke(() => _portal.GetFileDownloadUrl(connection, fileShareName, fileName, expiresIn));
        
        /// <summary>
        /// Unlike TestConnection below, this check takes no share name.
        /// </summary>
        public bool TestRoleBasedConnection(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection) =>
            _callGate.Invoke(() => _portal.TestRoleBasedConnection(connection));
        
        public bool TestConnection(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string sampleShareName) =>
            _callGate.Invoke(() => _portal.TestConnection(connection, sampleShareName));
    }
}
