/*
 * Forwards each ISftpService operation to a concrete service, passing every argument through
 * unchanged and returning the result. Each method takes the connection, credentials and private
 * key payload first, then its own arguments, and nothing is validated or transformed here. When
 * the service throws, the shared ExceptionPassThroughFilter decides what happens. The exception
 * either propagates unchanged or is rethrown as an IsolatedServiceInvocationException naming
 * ISftpService and the method, with the original kept as inner exception. The constructor sets the
 * service and filter once.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.CrossAppDomainDelegates;
using Cyledex.IsolatedServices.Service;

namespace Cyledex.AX.Services.Contracts.Storage.Sftp
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over the bodies of these forwarding methods when
    /// stepping into them.
    /// </summary>
    [DebuggerStepThrough]
    internal sealed class SftpServicePortal : InfiniteMarshalByRefObject
    {
        /// <summary>
        /// Concrete SFTP implementation; the portal adds only exception wrapping around its calls.
        /// </summary>
        private readonly ISftpService _service;
        /// <summary>
        /// Shared by all ten methods, so its rules set the error shape of every operation.
        /// </summary>
        private readonly ExceptionPassThroughFilter _exceptionPassThroughFilter;

        /// <summary>
        /// Neither argument is checked for null here.
        /// </summary>
        public SftpServicePortal(
            ISftpService service,
            ExceptionPassThroughFilter exceptionPassThroughFilter)
        {
            _service = service;
            _exceptionPassThroughFilter = exceptionPassThroughFilter;
        }

        [ExcludeFromCodeCoverage]
        public void TestConnection(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey)
        {
            // TestConnection returns nothing, so it signals success only by returning without an
            // exception.
            try
            {
                _service.TestConnection(connection, credentials, privateKey);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // This runs only when ShouldWrap returns true, and the wrapper then carries
                // "ISftpService" and "TestConnection". If the filter throws, that counts as false
                // and the original propagates.
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.TestConnection), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool FileExists(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath)
        {
            try
            {
                // The boolean from the service is returned unchanged; only exceptions go through
                // the filter.
                return _service.FileExists(connection, credentials, privateKey, remoteFilePath);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.FileExists), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public bool DirectoryExists(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath)
        {
            try
            {
                return _service.DirectoryExists(connection, credentials, privateKey, remoteDirectoryPath);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.DirectoryExists), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void UploadFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath, BinaryPayload content, string parentDirectoryPath, string[] parentAncestorPaths, bool createMissingDirectories, bool overwrite)
        {
            try
            {
                // All nine arguments go through in the same order. parentAncestorPaths and the two
                // flags are passed as given, and this method adds no directory or overwrite
                // handling of its own.
                _service.UploadFile(connection, credentials, privateKey, remoteFilePath, content, parentDirectoryPath, parentAncestorPaths, createMissingDirectories, overwrite);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.UploadFile), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void DownloadFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath, BinaryPayloadConsumer content)
        {
            try
            {
                // The consumer is passed to the service, and this method does not disconnect it.
                _service.DownloadFile(connection, credentials, privateKey, remoteFilePath, content);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.DownloadFile), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void DeleteFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath)
        {
            try
            {
                _service.DeleteFile(connection, credentials, privateKey, remoteFilePath);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.DeleteFile), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void DeleteDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath, bool isRoot, bool recursive)
        {
            try
            {
                // isRoot and recursive are forwarded unchanged; the portal does not inspect the
                // path or the flags.
                _service.DeleteDirectory(connection, credentials, privateKey, remoteDirectoryPath, isRoot, recursive);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.DeleteDirectory), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public void CreateDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath, string[] ancestorPaths)
        {
            try
            {
                // ancestorPaths is passed as given, with no ordering or null check here.
                _service.CreateDirectory(connection, credentials, privateKey, remoteDirectoryPath, ancestorPaths);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.CreateDirectory), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public string[] EnumerateEntries(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remotePath, SftpEntryKind entryKind, string searchPattern, bool recursive)
        {
            try
            {
                // The array from the service is returned as-is; entryKind, searchPattern and
                // recursive are not interpreted here.
                return _service.EnumerateEntries(connection, credentials, privateKey, remotePath, entryKind, searchPattern, recursive);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.EnumerateEntries), ex);
            }
        }

        [ExcludeFromCodeCoverage]
        public string GetWorkingDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey)
        {
            try
            {
                return _service.GetWorkingDirectory(connection, credentials, privateKey);
            }
            catch (Exception ex) when (_exceptionPassThroughFilter.ShouldWrap(ex))
            {
                // The last wrapper; its strings are "ISftpService" and "GetWorkingDirectory".
                throw new IsolatedServiceInvocationException(nameof(ISftpService), nameof(ISftpService.GetWorkingDirectory), ex);
            }
        }
    }
}
