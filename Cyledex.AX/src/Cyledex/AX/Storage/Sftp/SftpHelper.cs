using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Collections;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Licensing;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.AX.Services.Contracts.Storage.Sftp;
using Cyledex.AX.Storage.Sftp.Exceptions;
using Cyledex.IsolatedServices.Buffers;

namespace Cyledex.AX.Storage.Sftp
{
    /// <summary>
    /// Provides methods for operations with files and directories on SFTP servers.
    /// </summary>
    public static class SftpHelper
    {
        /// <summary>
        /// The service is resolved from the bootstrapper on every access and is never cached, so
        /// each call uses whatever registration is current at that moment.
        /// </summary>
        private static ISftpService DocSftpService
        {
            get { return Bootstrapper.GetService<ISftpService>(); }
        }

        #region public methods

        /// <summary>
        /// Tests the connection to an SFTP server.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when test connection to the SFTP server.</param>
        public static void TestConnection(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials)
        {
            connectionInfo.ThrowIfNull(nameof(connectionInfo), nameof(TestConnection));
            credentials.ThrowIfNull(nameof(credentials), nameof(TestConnection));

            // The same factory is passed both as the operation message factory and as the connect
            // message factory. Because the connect factory is non-null, an invalid private key or
            // passphrase also gets the test-connection message rather than the dedicated one.
            Func<DocSftpOperationError, string, string> errorMessageFactory =
                (error, dt) => Messages.SftpTestConnectionFailed.Format(connectionInfo.Host, connectionInfo.Port, dt);

            // This calls ExecuteWithHandling directly rather than ExecuteWithErrorHandling. A
            // non-null connect factory here makes every failure, including unexpected exceptions,
            // use the test-connection message.
            ExecuteWithHandling(
                connectionInfo,
                credentials,
                (connection, creds, keyData) =>
                {
                    DocSftpService.TestConnection(connection, creds, keyData);
                    return true;
                },
                errorMessageFactory,
                errorMessageFactory);
        }

        /// <summary>
        /// Checks if a file exists on the remote server.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <param name="remoteFilePath">The full path of the remote file.</param>
        /// <returns><c>true</c> if the file exists, otherwise <c>false</c>.</returns>
        public static bool FileExists(DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remoteFilePath)
        {
            EnsureLicensed(connectionInfo, credentials);

            var remotePath = ParseRemoteFilePath(remoteFilePath);
            
            return ExecuteWithErrorHandling(connectionInfo, credentials, (x, y, keyData)
                => DocSftpService.FileExists(x, y, keyData, remotePath.Path), (error, dt) => Messages.SftpFileExistsFailed.Format(connectionInfo.Host, remotePath, dt));
        }

        /// <summary>
        /// Checks if a directory exists on the remote file server.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <param name="remoteDirectoryPath">The full path to the directory.</param>
        /// <returns><c>true</c> if the directory exists, otherwise <c>false</c>.</returns>
        public static bool DirectoryExists(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remoteDirectoryPath)
        {
            EnsureLicensed(connectionInfo, credentials);

            var remotePath = ParseRemoteFilePath(remoteDirectoryPath);
            
            return ExecuteWithErrorHandling(connectionInfo, credentials, (x, y, keyData)
                => DocSftpService.DirectoryExists(x, y, keyData, remotePath.Path), (error, dt) => Messages.SftpDirectoryExistsFailed.Format(connectionInfo.Host, remotePath, dt));
        }
        
        /// <summary>
        /// Uploads a file to the remote file server.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <param name="remoteFilePath">The full path of the remote file.</param>
        /// <param name="fileStream">The stream containing the file data. Must be readable.</param>
        /// <param name="createMissingDirectories">Whether to create missing directories if the target directory does not exist. If false the operation will fail if the target directory does not exist.</param>
        /// <param name="overwrite">Whether to overwrite an existing remote file. If false the operation will fail if the target file already exists.</param>
        public static void UploadFile(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remoteFilePath,
            Stream fileStream,
            bool createMissingDirectories = true,
            bool overwrite = true)
        {
            EnsureLicensed(connectionInfo, credentials);

            fileStream.ThrowIfNull(nameof(fileStream), nameof(UploadFile));

            var remotePath = ParseRemoteFilePath(remoteFilePath);

            // A null parent directory results in a null parent path being passed to the service.
            string parentPath = remotePath.DirectoryPath?.Path;

            // When there is no parent directory, the ancestor list is empty instead of null, so
            // the service always receives an array.
            string[] ancestorPaths =
                remotePath.DirectoryPath?.GetAncestorPaths()?.Select(static d => d.Path)?.ToArray() ??
                [];

            // Seekable streams are rewound so the whole content is uploaded even if the caller has
            // already read from the stream. Non-seekable streams are uploaded from their current
            // position.
            if (fileStream.CanSeek)
            {
                fileStream.Position = 0;
            }
            
            ExecuteWithErrorHandling(connectionInfo, credentials, (x, y, keyData) =>
            {
                // The payload is created inside the operation so that it is disposed right after
                // the upload, including when the upload fails.
                using var filePayload = BinaryPayload.FromStream(fileStream);
                DocSftpService.UploadFile(x, y, keyData, remotePath.Path, filePayload, parentPath, ancestorPaths, createMissingDirectories, overwrite);
                return true;
            }, (error, dt) => Messages.SftpUploadFileFailed.Format(connectionInfo.Host, remotePath, dt));
        }

        /// <summary>
        /// Downloads a remote file to a memory stream.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <param name="remoteFilePath">The full path of the remote file.</param>
        /// <param name="outputFile">The output stream for the downloaded file. Must be writable.</param>
        public static void DownloadFile(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remoteFilePath,
            Stream outputFile)
        {
            EnsureLicensed(connectionInfo, credentials);

            outputFile.ThrowIfNull(nameof(outputFile), nameof(DownloadFile));

            var remotePath = ParseRemoteFilePath(remoteFilePath);

            // offload downloading a file into the isolated process
            // we cannot directly send a Stream over the inter-process bridge
            // so we must use the BinaryPayloadConsumer helper type
            ExecuteWithErrorHandling(connectionInfo, credentials, (x, y, keyData) =>
            {
                // Each download wraps the caller's stream in a new consumer. The stream itself is
                // neither disposed nor rewound before writing, so data is written from its current
                // position.
                DocSftpService.DownloadFile(x, y, keyData, remotePath.Path, new StreamSinkConsumer(outputFile));
                return true;
            }, (error, dt) => Messages.SftpFileDownloadFailed.Format(connectionInfo.Host, remotePath, dt));
            
            // The output stream is rewound only after a successful download, so the caller can
            // read it from the start. On failure, the exception propagates first and the position
            // is left wherever the download stopped.
            if (outputFile.CanSeek)
            {
                outputFile.Position = 0;
            }
        }

        /// <summary>
        /// Deletes a remote file.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <param name="remoteFilePath">The full path of the remote file.</param>
        public static void DeleteFile(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remoteFilePath)
        {
            EnsureLicensed(connectionInfo, credentials);

            var remotePath = ParseRemoteFilePath(remoteFilePath);
            
            ExecuteWithErrorHandling(connectionInfo, credentials, (x, y, keyData) =>
            {
                DocSftpService.DeleteFile(x, y, keyData, remotePath.Path);
                return true;
            }, (error, dt) => Messages.SftpDeleteFileFailed.Format(connectionInfo.Host, remotePath, dt));
        }

        /// <summary>
        /// Deletes a directory that is either empty or contains any amount of files or subdirectories, recursively.
        /// </summary>
        /// <remarks>
        /// Exactly what happens if the remote server has read-only files inside the directory is up to the SFTP server implementation.
        /// </remarks>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <param name="remoteDirectoryPath">The full path of the remote directory.</param>
        /// <param name="recursive">Whether to delete files and subdirectories inside a non-empty directory recursively. If false the operation will fail if the directory is non-empty.</param>
        public static void DeleteDirectory(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remoteDirectoryPath,
            bool recursive = false)
        {
            EnsureLicensed(connectionInfo, credentials);

            var remotePath = ParseRemoteFilePath(remoteDirectoryPath);

            ExecuteWithErrorHandling(connectionInfo, credentials, (x, y, keyData) =>
            {
                // The root flag is forwarded so the service can decide how to handle deleting the
                // root directory.
                DocSftpService.DeleteDirectory(x, y, keyData, remotePath.Path, remotePath.IsRoot, recursive);
                return true;
            }, (error, dt) => Messages.SftpDeleteDirectoryFailed.Format(connectionInfo.Host, remotePath, dt));
        }
        
        /// <summary>
        /// Creates a directory on the remote server.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <param name="remoteDirectoryPath">The full path to the directory.</param>
        public static void CreateDirectory(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remoteDirectoryPath)
        {
            EnsureLicensed(connectionInfo, credentials);

            var remotePath = ParseRemoteFilePath(remoteDirectoryPath);

            // Unlike UploadFile, this takes the ancestors of the directory path itself, and it
            // assumes GetAncestorPaths returns a non-null sequence.
            string[] ancestorPaths = remotePath.GetAncestorPaths().Select(static p => p.Path).ToArray();

            ExecuteWithErrorHandling(connectionInfo, credentials, (x, y, keyData) =>
            {
                DocSftpService.CreateDirectory(x, y, keyData, remotePath.Path, ancestorPaths);
                return true;
            }, (error, dt) => Messages.SftpCreateDirectoryFailed.Format(connectionInfo.Host, remotePath, dt));
        }

        /// <summary>
        /// Enumerates the files in a remote directory.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <param name="remotePath">The full path of the remote folder from which the files should be enumerated.</param>
        /// <param name="searchPattern">
        /// <para>The search pattern.</para>
        /// </param>
        /// <param name="recursive">
        /// <para>If <c>true</c> the directory tree below the specified <paramref name="remotePath"/> will be enumerated.</para>
        /// </param>
        /// <returns>
        /// The enumerated names of the files.
        /// </returns>
        public static DocStringCollection EnumerateFiles(DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remotePath,
            string searchPattern = "*",
            bool recursive = false)
        {
            return EnumerateObjectsProlog(connectionInfo,
                credentials,
                remotePath,
                DocSftpEntryType.Files,
                searchPattern,
                recursive
            );
        }
        
        /// <summary>
        /// Enumerates the directories below a directory.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <param name="remotePath">The full path of the folder from which the directories should be enumerated.</param>
        /// <param name="searchPattern">
        /// <para>The search pattern.</para>
        /// </param>
        /// <param name="recursive">
        /// <para>
        /// Not supported (has no meaning) when searching for folders inside a parent folder;
        /// only provided for convenience API consistency.
        /// </para>
        /// </param>
        /// <returns>
        /// The enumerated names of the directories as absolute paths.
        /// </returns>
        public static DocStringCollection EnumerateDirectories(DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remotePath,
            string searchPattern = "*",
            bool recursive = false)
        {
            return EnumerateObjectsProlog(
                connectionInfo,
                credentials,
                remotePath,
                DocSftpEntryType.Directories,
                searchPattern,
                recursive
            );

        }

        /// <summary>
        /// Gets the current working directory of the SFTP server.
        /// </summary>
        /// <param name="connectionInfo">The connection details of the SFTP server.</param>
        /// <param name="credentials">The credentials to use when connecting to the SFTP server.</param>
        /// <returns>The current working directory of the SFTP server.</returns>
        public static string GetWorkingDirectory(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials
        )
        {
            // GetWorkingDirectory has no path to parse, so ExecuteWithErrorHandling performs its
            // only licence and null check. Any failure is reported with the generic host/port
            // connection message.
            return ExecuteWithErrorHandling(connectionInfo, credentials, (x, y, keyData) => DocSftpService.GetWorkingDirectory(x, y, keyData), (error, dt) => Messages.SftpConnectionFailed.Format(connectionInfo.Host, connectionInfo.Port, dt));
        }
        #endregion

        #region private methods
        /// <summary>
        /// Common logic for the API EnumerateFiles and EnumerateDirectories.
        /// </summary>
        private static DocStringCollection EnumerateObjectsProlog(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            string remotePath,
            DocSftpEntryType fetchType,
            string searchPattern,
            bool recursive
        )
        {
            EnsureLicensed(connectionInfo, credentials);

            var remoteDirPath = ParseRemoteFilePath(remotePath);

            // A null pattern is treated the same as the default "*", so callers can pass null to
            // match everything.
            if (searchPattern == null)
            {
                searchPattern = "*";
            }
            
            var entries = ExecuteWithErrorHandling(
                connectionInfo,
                credentials,
                (c,cr, keyData) =>DocSftpService.EnumerateEntries(c,
                    cr,
                    keyData,
                    remoteDirPath.Path,
                    (SftpEntryKind)fetchType,
                    searchPattern,
                    recursive),
                (error, dt) =>
                {
                    // Directory listings and file listings use different messages. Both include
                    // the search pattern and the recursive flag, so the reported error reflects
                    // the values actually used.
                    if(fetchType.IsDirectories())
                        return Messages.SftpListDirectoriesFailed.Format
                        (
                            connectionInfo.Host, 
                            remoteDirPath, 
                            searchPattern, 
                            recursive, 
                            dt
                        );
                    
                    return Messages.SftpListFilesFailed.Format
                    (
                        connectionInfo.Host, 
                        remoteDirPath, 
                        searchPattern, 
                        recursive, 
                        dt
                    );
                }
            );

            // The service result is copied into a new DocStringCollection, which keeps the order
            // in which the service returned the entries.
            var result = new DocStringCollection();
            foreach (var path in entries)
            {
                result.Add(path);
            }

            return result;
        }

        /// <summary>
        /// A null connection info or null credentials are rejected before the licence check, so an
        /// argument error is reported ahead of a licensing error.
        /// </summary>
        private static void EnsureLicensed(DocSftpConnectionInfo connectionInfo, DocSftpCredentials credentials)
        {
            connectionInfo.ThrowIfNull(nameof(connectionInfo), nameof(EnsureLicensed));
            credentials.ThrowIfNull(nameof(credentials), nameof(EnsureLicensed));

            DocFullEditionFeature.Sftp.CheckLicense();
        }

        private static T ExecuteWithErrorHandling<T>(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            Func<SftpConnectionDto, SftpCredentialsDto, BinaryPayload, T> operation,
            Func<DocSftpOperationError, string, string> errorMessageFactory)
        {
            // Every public method except TestConnection checks the licence before parsing the
            // path, and this runs the same check again. As a result, null arguments and a missing
            // licence are reported before any path parsing or remote work starts.
            EnsureLicensed(connectionInfo, credentials);
            return ExecuteWithHandling(connectionInfo, credentials, operation, errorMessageFactory, null);
        }


        private static T ExecuteWithHandling<T>(
            DocSftpConnectionInfo connectionInfo,
            DocSftpCredentials credentials,
            Func<SftpConnectionDto, SftpCredentialsDto, BinaryPayload, T> operation,
            Func<DocSftpOperationError, string, string> errorMessageFactory,
            Func<DocSftpOperationError, string, string> connectErrorMessageFactory)
        {
            
            // The DTO conversion happens outside the try block. Any exception it throws reaches
            // the caller as-is and is not wrapped in a DocSftpOperationException.
            var connectionDto = connectionInfo.ToDto();
            var credentialsDto = credentials.ToDto();
            
            try
            {
                var privateKeyFileStream = credentials.GetPrivateKey();

                // When no private key stream is available, the operation receives null key data.
                // Operations must therefore accept a null third argument.
                if(privateKeyFileStream == null)
                    return operation(connectionDto, credentialsDto, null);
                
                // use from stream to avoid copies (just pass pointers to the original bytes)
                using var keyData = BinaryPayload.FromStream(privateKeyFileStream);
                // The key payload is disposed as soon as the operation returns or throws, so the
                // operation must not keep a reference to it.
                return operation(connectionDto, credentialsDto, keyData);
            }
            catch (SftpOperationException sftpOpException)
            {
                // SftpOperationException must stay the first catch. Any other exception falls
                // through to the generic handler and is always reported as ConnectionFailed, which
                // loses the original error code.
                throw GetDocSftpOperationException(sftpOpException, connectionInfo, errorMessageFactory, connectErrorMessageFactory);
            }
            catch (Exception e) 
            {
                // unhandled infrastructure exceptions
                // this should not really happen; this is more of a fallback
                var defaultErrorDescription = DocSftpOperationError.ConnectionFailed.ErrorAsString();
                // When a connect factory is supplied, it receives ConnectionFailed together with
                // the default description. Otherwise the generic connection message is built from
                // the host and port.
                throw new DocSftpOperationException(DocSftpOperationError.ConnectionFailed,
                    connectErrorMessageFactory != null ?
                    connectErrorMessageFactory(
                        DocSftpOperationError.ConnectionFailed,
                        defaultErrorDescription
                    ) :
                    Messages.SftpConnectionFailed.Format(connectionInfo.Host, connectionInfo.Port, defaultErrorDescription),
                    e);
            }
        }
        
        private static DocSftpOperationException GetDocSftpOperationException(
            SftpOperationException sftpOpException,
            DocSftpConnectionInfo connectionInfo,
            Func<DocSftpOperationError, string, string> errorMessageFactory,
            Func<DocSftpOperationError, string, string> connectErrorMessageFactory
        )
        {
            var errorCode = sftpOpException.ErrorCode;
            var defaultErrorDescription = errorCode.ErrorAsString();
            
            // The dedicated invalid-key message is used only when there is no connect factory. The
            // cause is attached only if a cause message exists, because an empty message yields no
            // inner exception.
            if (errorCode == DocSftpOperationError.InvalidPrivateKeyOrPassphrase && connectErrorMessageFactory == null)
            {
                return new DocSftpOperationException(errorCode,
                    Messages.SftpInvalidPrivateKeyOrPassphrase,
                    string.IsNullOrEmpty(sftpOpException.CauseMessage)
                        ? null
                        : new Exception(sftpOpException.CauseMessage));
            }

            // Errors raised while connecting use the connect message, or the generic host/port
            // message when no connect factory is given. Errors raised after connecting use the
            // operation-specific factory.
            var message = sftpOpException.AtConnect ?
                (
                    connectErrorMessageFactory != null ?
                    connectErrorMessageFactory(errorCode, defaultErrorDescription) :
                    // ReSharper disable once LocalizableElement
                    Messages.SftpConnectionFailed.Format(connectionInfo.Host, connectionInfo.Port, defaultErrorDescription)
                ) :
                errorMessageFactory(errorCode, defaultErrorDescription);
            
            Exception cause = null;
            // An inner cause is attached only when the error code has no default description. In
            // that case the socket error code takes precedence over the cause message; if neither
            // is set, the cause is an Exception with a null message.
            if (string.IsNullOrEmpty(defaultErrorDescription))
            {
                cause = sftpOpException.SocketErrorCode.HasValue
                    ? new SocketException(sftpOpException.SocketErrorCode.Value)
                    : new Exception(sftpOpException.CauseMessage);
            }

            return new DocSftpOperationException(errorCode, message, cause);
        }

        /// <summary>
        /// This is used for both file and directory paths. SftpPath.Create determines how relative,
        /// empty or root paths are interpreted.
        /// </summary>
        private static SftpPath ParseRemoteFilePath(string remoteDirectoryPath)
        {
            var directoryPath = remoteDirectoryPath;
            return SftpPath.Create(directoryPath);
        }

        #endregion
    }
}
