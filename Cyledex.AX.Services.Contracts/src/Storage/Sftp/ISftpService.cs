using Cyledex.IsolatedServices;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.IsolatedServices.Client;

namespace Cyledex.AX.Services.Contracts.Storage.Sftp
{
    /// <summary>
    /// SFTP operations; every call connects with the given connection and credentials. The private
    /// key, when the credentials use one, travels as its own payload.
    /// </summary>
    [ServiceContract(ServiceLifetime.Singleton)]
    internal interface ISftpService
    {
        void TestConnection(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey);
        bool FileExists(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath);
        bool DirectoryExists(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath);
        void UploadFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath, BinaryPayload content, string parentDirectoryPath, string[] parentAncestorPaths, bool createMissingDirectories, bool overwrite);
        void DownloadFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath, BinaryPayloadConsumer content);
        void DeleteFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath);
        void DeleteDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath, bool isRoot, bool recursive);
        void CreateDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath, string[] ancestorPaths);
        string[] EnumerateEntries(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remotePath, SftpEntryKind entryKind, string searchPattern, bool recursive);
        string GetWorkingDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey);
    }

    [Serializable]
    internal sealed class SftpConnectionDto
    {
        public string Host { get; init; }
        public int Port { get; init; }
        public int ConnectionTimeoutSeconds { get; init; }
        public int OperationTimeoutSeconds { get; init; }
        public SftpProxyDto Proxy { get; init; }
    }

    [Serializable]
    internal sealed class SftpProxyDto
    {
        public string Host { get; init; }
        public int Port { get; init; }
        public SftpProxyKind Kind { get; init; }
        public string Username { get; init; }
        public string Password { get; init; }
    }

    [Serializable]
    internal sealed class SftpCredentialsDto
    {
        public SftpCredentialsKind Kind { get; init; }
        public string Username { get; init; }
        public string Password { get; init; }
        public string Passphrase { get; init; }
    }

    internal enum SftpProxyKind
    {
        Http,
        Socks4,
        Socks5
    }

    internal enum SftpCredentialsKind
    {
        Password,
        PrivateKey
    }

    [Flags]
    internal enum SftpEntryKind
    {
        Directories = 1,
        Files = 2
    }

    /// <summary>
    /// Caller-side proxy: each member forwards one call to the portal through the call gate.
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    [ServiceFacade(typeof(ISftpService), typeof(SftpServicePortal), false)]
    internal sealed class SftpServiceFacade : ISftpService
    {
        private readonly SftpServicePortal _portal;
        private readonly IsolatedCallGate _callGate;

        private SftpServiceFacade(SftpServicePortal portal, IsolatedCallGate callGate)
        {
            _portal = portal;
            _callGate = callGate;
        }

        [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
        public static SftpServiceFacade Create(object portal, IsolatedCallGate callGate) => new SftpServiceFacade((SftpServicePortal)portal, callGate);

        public void TestConnection(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey) =>
            _callGate.Invoke(() => _portal.TestConnection(connection, credentials, privateKey));

        public bool FileExists(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath) =>
            _callGate.Invoke(() => _portal.FileExists(connection, credentials, privateKey, remoteFilePath));

        public bool DirectoryExists(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath) =>
            _callGate.Invoke(() => _portal.DirectoryExists(connection, credentials, privateKey, remoteDirectoryPath));

        public void UploadFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath, BinaryPayload content, string parentDirectoryPath, string[] parentAncestorPaths, bool createMissingDirectories, bool overwrite) =>
            _callGate.Invoke(() => _portal.UploadFile(connection, credentials, privateKey, remoteFilePath, content, parentDirectoryPath, parentAncestorPaths, createMissingDirectories, overwrite));

        public void DownloadFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath, BinaryPayloadConsumer content) =>
            _callGate.Invoke(() => _portal.DownloadFile(connection, credentials, privateKey, remoteFilePath, content));

        public void DeleteFile(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteFilePath) =>
            _callGate.Invoke(() => _portal.DeleteFile(connection, credentials, privateKey, remoteFilePath));

        public void DeleteDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath, bool isRoot, bool recursive) =>
            _callGate.Invoke(() => _portal.DeleteDirectory(connection, credentials, privateKey, remoteDirectoryPath, isRoot, recursive));

        public void CreateDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remoteDirectoryPath, string[] ancestorPaths) =>
            _callGate.Invoke(() => _portal.CreateDirectory(connection, credentials, privateKey, remoteDirectoryPath, ancestorPaths));

        public string[] EnumerateEntries(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey, string remotePath, SftpEntryKind entryKind, string searchPattern, bool recursive) =>
            _callGate.Invoke(() => _portal.EnumerateEntries(connection, credentials, privateKey, remotePath, entryKind, searchPattern, recursive));

        public string GetWorkingDirectory(SftpConnectionDto connection, SftpCredentialsDto credentials, BinaryPayload privateKey) =>
            _callGate.Invoke(() => _portal.GetWorkingDirectory(connection, credentials, privateKey));
    }
}
