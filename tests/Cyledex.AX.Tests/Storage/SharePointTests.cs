using System;
using System.IO;
using System.Linq;
using System.Text;
using Cyledex.AX.Licensing;
using Cyledex.AX.Storage.SharePoint;
using Cyledex.AX.Storage.SharePoint.Common;
using Cyledex.AX.Storage.SharePoint.Credentials;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Cyledex.AX.Storage.SharePoint.Model;
using Microsoft.SharePoint.Client;
using Xunit;

namespace Cyledex.AX.Tests.Storage;

/// <summary>
/// The SharePoint proxy on the CSOM replacement, whose site is a local folder and which takes only the
/// access token it is set up with.
/// </summary>
public class SharePointTests : LoopbackTest
{
    private const string Host = "https://contoso.sharepoint.com";
    private const string Token = "sp-access-token";
    private readonly string _root = Path.Combine(Path.GetTempPath(), "sp-" + Guid.NewGuid().ToString("N"));
    private readonly DocSharePointProxy _proxy;

    public SharePointTests()
    {
        Environment.SetEnvironmentVariable("CYLEDEX_SHAREPOINT_ROOT", _root);
        Environment.SetEnvironmentVariable("CYLEDEX_SHAREPOINT_TOKEN", Token);
        Directory.CreateDirectory(Path.Combine(_root, "contoso.sharepoint.com", "sites", "ax", "Documents"));
        LocalSharePoint.AddField(Host + "/sites/ax", "Documents", "Customer", FieldType.Text);
        _proxy = new DocSharePointProxy(Host, "sites/ax", new DocSharePointAccessTokenCredentials(Token));
    }

    public override void Dispose()
    {
        _proxy.Dispose();
        Directory.Delete(_root, true);
        Environment.SetEnvironmentVariable("CYLEDEX_SHAREPOINT_ROOT", null);
        Environment.SetEnvironmentVariable("CYLEDEX_SHAREPOINT_TOKEN", null);
        base.Dispose();
    }

    private static MemoryStream Text(string text) => new MemoryStream(Encoding.UTF8.GetBytes(text));

    [Fact]
    public void A_file_is_uploaded_into_folders_it_creates()
    {
        DocSharePointFile file = _proxy.UploadFile("Documents/2024/Invoices", "invoice.txt", Text("invoice 42"),
            new DocSharePointFileUploadOptions { CreateNonExistingFolders = true });

        Assert.Equal("/sites/ax/Documents/2024/Invoices/invoice.txt", file.ServerRelativeUrl);
        Assert.True(_proxy.FileExists("Documents/2024/Invoices/invoice.txt"));
        Assert.True(_proxy.FolderExists("Documents/2024"));
        Assert.Equal(new[] { "2024" }, _proxy.GetFolderFolders("Documents").Items.Select(i => i.Name));
        Assert.Equal("invoice 42", System.IO.File.ReadAllText(Path.Combine(_root, "contoso.sharepoint.com", "sites", "ax", "Documents", "2024", "Invoices", "invoice.txt")));
    }

    [Fact]
    public void Uploading_again_keeps_the_former_version_which_can_be_read_and_restored()
    {
        _proxy.UploadFile("Documents", "terms.txt", Text("first"));
        _proxy.UploadFile("Documents", "terms.txt", Text("second"), new DocSharePointFileUploadOptions { OverwriteIfExists = true });

        DocSharePointFile file = _proxy.GetFile("Documents/terms.txt", readVersionHistory: true);
        Assert.Equal("2.0", file.Version);
        Assert.Equal(new[] { "1.0" }, file.Versions.Select(v => v.VersionLabel));
        var former = new MemoryStream();
        _proxy.DownloadFileVersion("Documents/terms.txt", "1.0", former);
        Assert.Equal("first", Encoding.UTF8.GetString(former.ToArray()));

        DocSharePointFile restored = _proxy.RestoreVersion("Documents/terms.txt", "1.0");
        Assert.Equal("first", System.IO.File.ReadAllText(Path.Combine(_root, "contoso.sharepoint.com", "sites", "ax", "Documents", "terms.txt")));
        Assert.Equal("2.0", restored.Version);
    }

    [Fact]
    public void A_file_is_downloaded_with_the_token_and_refused_with_another()
    {
        _proxy.UploadFile("Documents", "O'Brien.txt", Text("order of O'Brien"));

        var content = new MemoryStream();
        _proxy.DownloadFile("Documents/O'Brien.txt", content);
        Assert.Equal("order of O'Brien", Encoding.UTF8.GetString(content.ToArray()));

        using (var stranger = new DocSharePointProxy(Host, "sites/ax", new DocSharePointAccessTokenCredentials("other")))
            Assert.Contains("(401) Unauthorized", Assert.Throws<DocSharePointException>(() => stranger.DownloadFile("Documents/O'Brien.txt", new MemoryStream())).Message);
    }

    [Fact]
    public void Column_values_are_read_with_the_file_and_writing_them_needs_a_licence()
    {
        _proxy.UploadFile("Documents", "order.txt", Text("order"));
        using (var context = new ClientContext(Host + "/sites/ax"))
        {
            context.ExecutingWebRequest += (s, e) => e.WebRequestExecutor.RequestHeaders["Authorization"] = "Bearer " + Token;
            Microsoft.SharePoint.Client.File order = context.Web.GetFileByServerRelativeUrl("/sites/ax/Documents/order.txt");
            ListItem item = order.ListItemAllFields;
            order.CheckOut();
            item["Customer"] = "Contoso";
            item.Update();
            order.CheckIn("", CheckinType.OverwriteCheckIn);
            context.ExecuteQuery();
        }

        DocSharePointFile file = _proxy.GetFile("Documents/order.txt", readMetadata: true);
        Assert.Equal("Contoso", file.Fields["Customer"].ValueAsString);

        var columns = new DocSharePointColumnCollection { file.Fields["Customer"].ToUpdateColumn() };
        Assert.Throws<DocFullEditionFeatureException>(() => _proxy.UpdateFileMetadata("Documents/order.txt", columns));
    }

    [Fact]
    public void A_missing_version_is_reported_as_not_found()
    {
        _proxy.UploadFile("Documents", "terms.txt", Text("first"));

        Assert.Throws<DocSharePointNotFoundException>(() => _proxy.DownloadFileVersion("Documents/terms.txt", "9.0", new MemoryStream()));
    }

    [Fact]
    public void A_recursive_search_finds_items_below_a_path_with_a_leading_slash()
    {
        _proxy.UploadFile("Documents/2024", "invoice.txt", Text("invoice"), new DocSharePointFileUploadOptions { CreateNonExistingFolders = true });

        DocSharePointFolderItemResult found = _proxy.GetFolderItems("/Documents", new DocSharePointFolderSearchOptions { Recursive = true });

        Assert.Contains("invoice.txt", found.Items.Select(i => i.Name));
    }

    [Fact]
    public void A_site_is_found_by_a_title_with_a_space()
    {
        Directory.CreateDirectory(Path.Combine(_root, "contoso.sharepoint.com", "sites", "Sales Team"));
        using (var sales = new DocSharePointProxy(Host, "sites/Sales Team", new DocSharePointAccessTokenCredentials(Token)))
        {
            DocSharePointSiteResult found = sales.FindSites(new DocSharePointSiteSearchOptions { Query = "Sales Team", SearchFields = DocSharePointSiteSearchField.Title });

            Assert.Equal(new[] { "Sales Team" }, found.Sites.Select(s => s.Title));
        }
    }

    [Fact]
    public void An_empty_column_is_filled_from_its_typed_value()
    {
        _proxy.UploadFile("Documents", "order.txt", Text("order"));
        DocSharePointFieldValue customer = _proxy.GetFile("Documents/order.txt", readMetadata: true).Fields["Customer"];

        customer.ValueAsString = "Contoso";

        Assert.Equal("Contoso", customer.ToUpdateColumn().TextValue);
    }

    [Fact]
    public void Text_set_on_a_lookup_column_is_the_value_written()
    {
        LocalSharePoint.AddField(Host + "/sites/ax", "Documents", "Project", FieldType.Lookup);
        _proxy.UploadFile("Documents", "order.txt", Text("order"));
        DocSharePointColumn project = _proxy.GetFile("Documents/order.txt", readMetadata: true).Fields["Project"].ToUpdateColumn();

        project.SetTextValue("7");

        Assert.Equal("7", project.GetValue());
    }

    [Fact]
    public void An_absolute_url_on_a_root_site_gives_its_server_relative_path()
    {
        Assert.Equal("/Documents/order.txt", DocSharePointUrlHelper.GetServerRelativePath(Host, Host + "/Documents/order.txt"));
    }

    [Fact]
    public void The_root_folder_of_a_root_site_is_read()
    {
        using (var root = new DocSharePointProxy(Host, "", new DocSharePointAccessTokenCredentials(Token)))
            Assert.Equal("/", root.GetFolder("/").ServerRelativeUrl);
    }

    [Fact]
    public void A_missing_file_and_a_wrong_token_are_reported()
    {
        Assert.False(_proxy.FileExists("Documents/none.txt"));
        Assert.Throws<DocSharePointNotFoundException>(() => _proxy.DeleteFile("Documents/none.txt"));

        using (var stranger = new DocSharePointProxy(Host, "sites/ax", new DocSharePointAccessTokenCredentials("other")))
            Assert.Throws<DocSharePointUnauthorizedAccessException>(() => stranger.TestConnection());
    }
}
