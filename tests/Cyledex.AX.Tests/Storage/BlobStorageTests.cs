using System;
using System.IO;
using System.Text;
using Cyledex.AX.Licensing;
using Cyledex.AX.Storage.Azure.BlobStorage;
using Xunit;

namespace Cyledex.AX.Tests.Storage;

/// <summary>
/// Blob storage against Azurite. The host's own storage account needs no licence, so the jobs run
/// through it (the setting the host stand-in reads); any other account is refused without a licence.
/// </summary>
[Collection("Azure")]
public class BlobStorageTests : LoopbackTest
{
    private readonly string _container = "c" + Guid.NewGuid().ToString("N");

    public BlobStorageTests() =>
        Environment.SetEnvironmentVariable("CYLEDEX_AX_INTERNAL_STORAGE_CONNECTION_STRING", AzuriteConnectionString);

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("CYLEDEX_AX_INTERNAL_STORAGE_CONNECTION_STRING", null);
        base.Dispose();
    }

    [Fact]
    public void A_blob_is_uploaded_listed_downloaded_and_deleted()
    {
        Assert.True(BlobStorageHelper.CreateContainer(_container));
        BlobStorageHelper.UploadBlob(_container, "reports/invoice.txt", new MemoryStream(Encoding.UTF8.GetBytes("invoice 42")));

        Assert.Equal(new[] { "reports/invoice.txt" }, BlobStorageHelper.GetBlobNameList(_container));
        Assert.Contains(_container, BlobStorageHelper.GetContainerNameList("c"));
        using (var reader = new StreamReader(BlobStorageHelper.DownloadBlobContent(_container, "reports/invoice.txt")))
            Assert.Equal("invoice 42", reader.ReadToEnd());

        Assert.True(BlobStorageHelper.DeleteBlob(_container, "reports/invoice.txt"));
        Assert.False(BlobStorageHelper.BlobExists(_container, "reports/invoice.txt"));
        BlobStorageHelper.DeleteContainer(_container);
        Assert.False(BlobStorageHelper.ContainerExists(_container));
    }

    [Fact]
    public void A_missing_blob_downloads_as_null_and_a_missing_container_is_named_in_the_error()
    {
        BlobStorageHelper.CreateContainer(_container);

        Assert.Null(BlobStorageHelper.DownloadBlobContent(_container, "missing.pdf"));
        var missing = Assert.Throws<Exception>(() => BlobStorageHelper.GetBlobNameList("no" + _container));
        Assert.StartsWith("Azure blob storage blob container missing", missing.Message);
        BlobStorageHelper.DeleteContainer(_container);
    }

    [Fact]
    public void Another_storage_account_is_refused_without_a_licence()
    {
        Assert.Throws<DocFullEditionFeatureException>(() =>
            BlobStorageHelper.ContainerExists(_container, AzuriteConnectionString.Replace("http;", "https;")));
    }
}
