using System;
using System.IO;
using System.Text;
using Cyledex.AX.Storage.Azure.FileShare;
using Cyledex.Stubs.AzureFiles;
using Xunit;

namespace Cyledex.AX.Tests.Storage;

/// <summary>
/// Azure file shares against the Azure Files replacement on loopback (Azurite has no file service),
/// through the host's own storage account, which needs no licence.
/// </summary>
[Collection("Azure")]
public class FileShareTests : LoopbackTest
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "files-" + Guid.NewGuid().ToString("N"));
    private readonly AzureFilesServer _server;
    private readonly string _share = "s" + Guid.NewGuid().ToString("N");

    public FileShareTests()
    {
        Directory.CreateDirectory(_folder);
        _server = new AzureFilesServer(_folder);
        Environment.SetEnvironmentVariable("CYLEDEX_AX_INTERNAL_STORAGE_CONNECTION_STRING", AzuriteConnectionString.Substring(0, AzuriteConnectionString.IndexOf("BlobEndpoint")) +
            $"FileEndpoint=http://127.0.0.1:{_server.Port}/devstoreaccount1");
    }

    public override void Dispose()
    {
        _server.Dispose();
        Directory.Delete(_folder, true);
        Environment.SetEnvironmentVariable("CYLEDEX_AX_INTERNAL_STORAGE_CONNECTION_STRING", null);
        base.Dispose();
    }

    [Fact]
    public void A_file_is_uploaded_into_new_folders_downloaded_shared_and_deleted()
    {
        Assert.True(FileShareHelper.CreateFileShare(_share, null));
        FileShareHelper.UploadFile(_share, "reports/2024/invoice.txt", new MemoryStream(Encoding.UTF8.GetBytes("invoice 42")), null);

        Assert.True(FileShareHelper.DirectoryExists(_share, "reports/2024", null));
        Assert.True(FileShareHelper.FileExists(_share, "reports/2024/invoice.txt", null));
        using (var reader = new StreamReader(FileShareHelper.DownloadFileContent(_share, "reports/2024/invoice.txt", null)))
            Assert.Equal("invoice 42", reader.ReadToEnd());
        Assert.Contains("sig=", FileShareHelper.GetFileDownloadUrl(_share, "reports/2024/invoice.txt", TimeSpan.FromHours(1), null));

        Assert.True(FileShareHelper.DeleteFile(_share, "reports/2024/invoice.txt", null));
        Assert.False(FileShareHelper.FileExists(_share, "reports/2024/invoice.txt", null));
        FileShareHelper.DeleteFileShare(_share, null);
        Assert.False(FileShareHelper.FileShareExists(_share, null));
    }

    [Fact]
    public void A_missing_file_downloads_as_null_and_a_missing_folder_is_not_created_unless_asked()
    {
        FileShareHelper.CreateFileShare(_share, null);

        Assert.Null(FileShareHelper.DownloadFileContent(_share, "none.txt", null));
        var missing = Assert.Throws<Exception>(() => FileShareHelper.UploadFile(_share, "new/a.txt", new MemoryStream(new byte[1]), null, false));
        Assert.StartsWith("Azure file upload missing folder structure problem", missing.Message);
    }
}
