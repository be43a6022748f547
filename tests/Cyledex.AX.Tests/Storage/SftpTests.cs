using System;
using System.IO;
using System.Linq;
using System.Text;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Licensing;
using Cyledex.AX.Services.Contracts.Storage.Sftp;
using Cyledex.AX.Storage.Sftp;
using Cyledex.AX.Storage.Sftp.Exceptions;
using Cyledex.IsolatedServices.Buffers;
using Cyledex.AX.Services.Contracts.Payloads;
using Xunit;

namespace Cyledex.AX.Tests.Storage;

/// <summary>
/// SFTP against the OpenSSH server .ci/run starts on loopback with a test user. The connection test
/// needs no licence; the file operations are refused without one, so their jobs run through the
/// service behind the check, with the connection the helper builds.
/// </summary>
public class SftpTests : LoopbackTest
{
    private static readonly DocSftpConnectionInfo Server =
        new DocSftpConnectionInfo(Setting("CYLEDEX_TEST_SFTP_HOST", "127.0.0.1"), int.Parse(Setting("CYLEDEX_TEST_SFTP_PORT", "2222")));

    private static DocSftpPasswordCredentials User(string password = null) =>
        new DocSftpPasswordCredentials(Setting("CYLEDEX_TEST_SFTP_USER", "cyledex"), password ?? Setting("CYLEDEX_TEST_SFTP_PASSWORD", "cyledex-sftp"));

    private readonly string _folder = "ax-" + Guid.NewGuid().ToString("N");

    [Fact]
    public void The_connection_test_passes_and_a_wrong_password_fails_authentication()
    {
        SftpHelper.TestConnection(Server, User());

        var failed = Assert.Throws<DocSftpOperationException>(() => SftpHelper.TestConnection(Server, User("wrong")));
        Assert.Equal(DocSftpOperationError.AuthenticationFailed, failed.OperationError);
    }

    [Fact]
    public void Files_are_uploaded_listed_downloaded_and_deleted()
    {
        ISftpService sftp = Bootstrapper.GetService<ISftpService>();
        SftpConnectionDto connection = Server.ToDto();
        SftpCredentialsDto user = User().ToDto();
        string file = _folder + "/2024/invoice.txt";

        sftp.UploadFile(connection, user, null, file, BinaryPayload.FromBytes(Encoding.UTF8.GetBytes("invoice 42")), _folder + "/2024", new[] { _folder, _folder + "/2024" }, true, true);
        Assert.True(sftp.FileExists(connection, user, null, file));
        Assert.Equal(new[] { file }, sftp.EnumerateEntries(connection, user, null, _folder, SftpEntryKind.Files, "*.txt", true).Select(p => p.Substring(p.IndexOf(_folder))));
        var content = new BufferingConsumer();
        sftp.DownloadFile(connection, user, null, file, content);
        Assert.Equal("invoice 42", Encoding.UTF8.GetString(content.Result));

        var notEmpty = Assert.Throws<SftpOperationException>(() => sftp.DeleteDirectory(connection, user, null, _folder, false, false));
        Assert.Equal(DocSftpOperationError.DirectoryNotEmpty, notEmpty.ErrorCode);
        sftp.DeleteFile(connection, user, null, file);
        sftp.DeleteDirectory(connection, user, null, _folder, false, true);
        Assert.False(sftp.DirectoryExists(connection, user, null, _folder));
    }

    [Fact]
    public void A_missing_folder_is_created_only_when_asked_and_a_missing_file_is_reported()
    {
        ISftpService sftp = Bootstrapper.GetService<ISftpService>();
        SftpConnectionDto connection = Server.ToDto();
        SftpCredentialsDto user = User().ToDto();

        var noFolder = Assert.Throws<SftpOperationException>(() => sftp.UploadFile(connection, user, null, _folder + "/a.txt", BinaryPayload.FromBytes(new byte[1]), _folder, new[] { _folder }, false, true));
        Assert.Equal(DocSftpOperationError.DirectoryNotFound, noFolder.ErrorCode);
        sftp.CreateDirectory(connection, user, null, _folder + "/sub", new[] { _folder, _folder + "/sub" });
        Assert.True(sftp.DirectoryExists(connection, user, null, _folder + "/sub"));
        var noFile = Assert.Throws<SftpOperationException>(() => sftp.DownloadFile(connection, user, null, _folder + "/none.txt", new BufferingConsumer()));
        Assert.Equal(DocSftpOperationError.FileNotFound, noFile.ErrorCode);
        sftp.DeleteDirectory(connection, user, null, _folder, false, true);
    }

    [Fact]
    public void File_operations_are_refused_without_a_licence()
    {
        Assert.Throws<DocFullEditionFeatureException>(() => SftpHelper.UploadFile(Server, User(), "a.txt", new MemoryStream(new byte[1])));
    }
}
