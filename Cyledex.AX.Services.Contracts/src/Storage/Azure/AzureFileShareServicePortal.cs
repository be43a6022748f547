/*
 * Service-side endpoint of the file-share service: a marshal-by-reference object that owns the
 * real IAzureFileShareService. It forwards each of the eleven operations to that service with the
 * same arguments and returns the service's result unchanged. Every forward sits in a try whose
 * catch is guarded by ExceptionPassThroughFilter.ShouldWrap. A true answer rethrows the error as
 * an IsolatedServiceInvocationException carrying the interface name, the method name and the
 * original exception. A false answer leaves the exception uncaught, so it propagates as thrown.
 * The facade in the same namespace is the caller on the other side.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;

using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;


#nullable enable
#pragma warning disable CS1591

namespace Cyledex.AX.Services.Contracts.Storage.Azure
{
    /// <summary>
    /// Its base type is the same InfiniteMarshalByRefObject that the facade casts download
    /// consumers to before disconnecting them.
    /// </summary>
    [DebuggerStepThrough]
    internal sealed class AzureFileShareServicePortal : Cyledex.IsolatedServices.CrossAppDomainDelegates.InfiniteMarshalByRefObject
    {
        private readonly global::Cyledex.AX.Services.Contracts.Storage.Azure.IAzureFileShareService _service;
        /// <summary>
        /// One filter instance decides, for every method here, whether a thrown exception is
        /// wrapped or passed through unchanged.
        /// </summary>
        private readonly Cyledex.IsolatedServices.Service.ExceptionPassThroughFilter _exceptionPassThroughFilter;
        
        /// <summary>
        /// Both dependencies are stored as given and used by every method; no null checks are made
        /// here.
        /// </summary>
        public AzureFileShareServicePortal(global::Cyledex.AX.Services.Contracts.Storage.Azure.IAzureFileShareService service, Cyledex.IsolatedServices.Service.ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = (service);
            _exceptionPassThroughFilter = (exceptionPassThroughFilter);
        }
        
        
        [ExcludeFromCodeCoverage]
        public bool CreateFileShare(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName)
        {
            try
            {
                return _service.CreateFileShare(connection, fileShareName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // Because the test sits in a when clause, an exception that ShouldWrap rejects is
                // never caught here, and it leaves with its original type and stack trace.
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "CreateFileShare", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public bool FileShareExists(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName)
        {
            try
            {
                // Existence checks answer through the bool, but a failure inside the service still
                // arrives as an exception, wrapped or not.
                return _service.FileShareExists(connection, fileShareName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // The literal names the failing operation; keep it in step with the method name.
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "FileShareExists", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public void DeleteFileShare(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName)
        {
            try
            {
                _service.DeleteFileShare(connection, fileShareName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "DeleteFileShare", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public bool FileExists(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName)
        {
            try
            {
                return _service.FileExists(connection, fileShareName, fileName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "FileExists", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public bool DirectoryExists(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string directoryName)
        {
            try
            {
                return _service.DirectoryExists(connection, fileShareName, directoryName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "DirectoryExists", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public void UploadFile(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName, BinaryPayload content, string contentType, bool createMissingDirectories)
        {
            try
            {
                // The BinaryPayload is handed on as received; the portal neither reads nor
                // disposes it, so its lifetime stays with the caller.
                _service.UploadFile(connection, fileShareName, fileName, content, contentType, createMissingDirectories);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "UploadFile", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public bool DeleteFile(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName)
        {
            try
            {
                // DeleteFile returns the service's bool, unlike DeleteFileShare above, which
                // returns nothing.
                return _service.DeleteFile(connection, fileShareName, fileName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "DeleteFile", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public bool DownloadFileContent(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName, BinaryPayloadConsumer content)
        {
            try
            {
                // The consumer goes to the service unchanged; the facade, not the portal,
                // disconnects it once the call ends.
                return _service.DownloadFileContent(connection, fileShareName, fileName, content);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "DownloadFileContent", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public string GetFileDownloadUrl(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string fileShareName, string fileName, TimeSpan expiresIn)
        {
            try
            {
                // expiresIn is forwarded as given; any limit on the link's lifetime is for the
                // service to enforce.
                return _service.GetFileDownloadUrl(connection, fileShareName, fileName, expiresIn);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "GetFileDownloadUrl", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public bool TestRoleBasedConnection(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection)
        {
            try
            {
                // Both connection tests report their outcome as a bool, but an exception the
                // filter wraps still surfaces as IsolatedServiceInvocationException rather than as
                // false.
                return _service.TestRoleBasedConnection(connection);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "TestRoleBasedConnection", ex);
            }
        }
    
        [ExcludeFromCodeCoverage]
        public bool TestConnection(global::Cyledex.AX.Services.Contracts.Storage.Azure.AzureStorageConnectionDto connection, string sampleShareName)
        {
            try
            {
                return _service.TestConnection(connection, sampleShareName);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // A member added to IAzureFileShareService needs a matching wrapper here with its
                // own name literal, since the facade calls the portal method of the same name.
                throw new IsolatedServiceInvocationException("IAzureFileShareService", "TestConnection", ex);
            }
        }
    }
}
