using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.AX.Services.Contracts.Storage.Sftp;
using Cyledex.AX.Storage.Sftp;
using Cyledex.IsolatedServices.Buffers;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Cyledex.AX.Services.Storage
{
    /// <summary>
    /// SFTP on SSH.NET; runs in the Services domain. Each call opens its own session and reports
    /// failures as <see cref="SftpOperationException"/>.
    /// </summary>
    internal sealed class SftpService : ISftpService
    {
        public void TestConnection(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey) =>
            Run(connection, credentials, privateKey, client => true);

        public bool FileExists(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath) =>
            Run(connection, credentials, privateKey, client => client.Exists(remoteFilePath) && !client.GetAttributes(remoteFilePath).IsDirectory);

        public bool DirectoryExists(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath) =>
            Run(connection, credentials, privateKey, client => IsDirectory(client, remoteDirectoryPath));

        public void UploadFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath, BinaryPayload content,
            string parentDirectoryPath, string[] parentAncestorPaths, bool createMissingDirectories, bool overwrite) =>
            Run(connection, credentials, privateKey, client =>
            {
                if (parentDirectoryPath != null && !IsDirectory(client, parentDirectoryPath))
                {
                    if (!createMissingDirectories)
                        throw Failure(DocSftpOperationError.DirectoryNotFound, parentDirectoryPath);
                    CreateMissing(client, parentAncestorPaths);
                }

                if (!overwrite && client.Exists(remoteFilePath))
                    throw Failure(DocSftpOperationError.FileAlreadyExists, remoteFilePath);
                using (Stream stream = content.OpenRead())
                    client.UploadFile(stream, remoteFilePath, overwrite);
                return true;
            });

        public void DownloadFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath, BinaryPayloadConsumer content) =>
            Run(connection, credentials, privateKey, client =>
            {
                using (var buffer = new MemoryStream())
                {
                    client.DownloadFile(remoteFilePath, buffer);
                    buffer.Position = 0;
                    content.LendFromStream(buffer);
                }
                return true;
            }, DocSftpOperationError.FileNotFound);

        public void DeleteFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath) =>
            Run(connection, credentials, privateKey, client =>
            {
                client.DeleteFile(remoteFilePath);
                return true;
            }, DocSftpOperationError.FileNotFound);

        public void DeleteDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath, bool isRoot, bool recursive) =>
            Run(connection, credentials, privateKey, client =>
            {
                if (isRoot)
                    throw Failure(DocSftpOperationError.DeleteRootDirectoryNotAllowed, remoteDirectoryPath);
                if (!IsDirectory(client, remoteDirectoryPath))
                    throw Failure(DocSftpOperationError.DirectoryNotFound, remoteDirectoryPath);
                if (!recursive && Entries(client, remoteDirectoryPath).Any())
                    throw Failure(DocSftpOperationError.DirectoryNotEmpty, remoteDirectoryPath);
                Delete(client, remoteDirectoryPath);
                return true;
            });

        public void CreateDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath, string[] ancestorPaths) =>
            Run(connection, credentials, privateKey, client =>
            {
                CreateMissing(client, ancestorPaths);
                return true;
            });

        public string[] EnumerateEntries(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remotePath, SftpEntryKind entryKind, string searchPattern, bool recursive) =>
            Run(connection, credentials, privateKey, client =>
            {
                var pattern = new Regex("^" + Regex.Escape(searchPattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$");
                var result = new List<string>();
                var folders = new Queue<string>(new[] { remotePath });
                while (folders.Count > 0)
                {
                    foreach (var entry in Entries(client, folders.Dequeue()))
                    {
                        if (recursive && entry.IsDirectory)
                            folders.Enqueue(entry.FullName);
                        if ((entry.IsDirectory ? SftpEntryKind.Directories : SftpEntryKind.Files) == entryKind && pattern.IsMatch(entry.Name))
                            result.Add(entry.FullName);
                    }
                }

                return result.ToArray();
            }, DocSftpOperationError.DirectoryNotFound);

        public string GetWorkingDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey) =>
            Run(connection, credentials, privateKey, client => client.WorkingDirectory);

        private static bool IsDirectory(SftpClient client, string path) => client.Exists(path) && client.GetAttributes(path).IsDirectory;

        private static IEnumerable<Renci.SshNet.Sftp.ISftpFile> Entries(SftpClient client, string path) =>
            client.ListDirectory(path).Where(e => e.Name != "." && e.Name != "..");

        private static void CreateMissing(SftpClient client, IEnumerable<string> paths)
        {
            foreach (string path in paths.Where(p => !client.Exists(p)))
                client.CreateDirectory(path);
        }

        private static void Delete(SftpClient client, string directory)
        {
            foreach (var entry in Entries(client, directory).ToList())
            {
                if (entry.IsDirectory)
                    Delete(client, entry.FullName);
                else
                    client.DeleteFile(entry.FullName);
            }

            client.DeleteDirectory(directory);
        }

        private static SftpOperationException Failure(DocSftpOperationError error, string cause, bool atConnect = false, int? socketError = null) =>
            new SftpOperationException(error, atConnect, socketError, cause);

        /// <summary>
        /// Connects, runs the operation and disconnects. A missing path is reported as
        /// <paramref name="notFound"/>.
        /// </summary>
        private static T Run<T>(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, Func<SftpClient, T> operation,
            DocSftpOperationError notFound = DocSftpOperationError.InvalidPath)
        {
            SftpClient client;
            try
            {
                client = new SftpClient(ConnectionInfo(connection, credentials, privateKey)) { OperationTimeout = TimeSpan.FromSeconds(connection.OperationTimeoutSeconds) };
                client.Connect();
            }
            catch (SshAuthenticationException e)
            {
                throw Failure(DocSftpOperationError.AuthenticationFailed, e.Message, true);
            }
            catch (ProxyException e)
            {
                throw Failure(DocSftpOperationError.InvalidProxy, e.Message, true);
            }
            catch (SocketException e)
            {
                throw Failure(DocSftpOperationError.ConnectionFailed, e.Message, true, (int)e.SocketErrorCode);
            }
            catch (SshException e) when (credentials.Kind == SftpCredentialsKind.PrivateKey && !(e is SshConnectionException || e is SshOperationTimeoutException))
            {
                throw Failure(DocSftpOperationError.InvalidPrivateKeyOrPassphrase, e.Message, true);
            }
            catch (Exception e) when (e is SshException || e is IOException)
            {
                throw Failure(DocSftpOperationError.ConnectionFailed, e.Message, true);
            }

            using (client)
            {
                try
                {
                    return operation(client);
                }
                catch (SftpPathNotFoundException e)
                {
                    throw Failure(notFound, e.Message);
                }
                catch (SftpPermissionDeniedException e)
                {
                    throw Failure(DocSftpOperationError.PermissionDenied, e.Message);
                }
                catch (SshException e) when (!(e is SshConnectionException))
                {
                    throw Failure(DocSftpOperationError.InvalidPath, e.Message);
                }
            }
        }

        private static ConnectionInfo ConnectionInfo(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey)
        {
            AuthenticationMethod authentication = credentials.Kind == SftpCredentialsKind.Password
                ? new PasswordAuthenticationMethod(credentials.Username, credentials.Password)
                : new PrivateKeyAuthenticationMethod(credentials.Username, new PrivateKeyFile(privateKey.OpenRead(), credentials.Passphrase));
            SftpProxyDto proxy = connection.Proxy;
            var info = proxy == null
                ? new ConnectionInfo(connection.Host, connection.Port, credentials.Username, authentication)
                : new ConnectionInfo(connection.Host, connection.Port, credentials.Username, (ProxyTypes)Enum.Parse(typeof(ProxyTypes), proxy.Kind.ToString()), proxy.Host, proxy.Port, proxy.Username, proxy.Password, authentication);
            info.Timeout = TimeSpan.FromSeconds(connection.ConnectionTimeoutSeconds);
            return info;
        }
    }
}
