using System;
using System.IO;
using System.Linq;
using System.Text;
using Cyledex.AX.Storage.File;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;
using ZipFile = Cyledex.AX.Storage.File.ZipFile;

namespace Cyledex.AX.Tests.Storage;

public class ZipFileTests
{
    private static ZipFileEntryCollection Entries() => new ZipFileEntryCollection
    {
        new ZipFileEntry { RelativeName = "/invoices/1.txt", Content = new MemoryStream(Encoding.UTF8.GetBytes("first")) },
        new ZipFileEntry { RelativeName = "summary.txt", Content = new MemoryStream(Encoding.UTF8.GetBytes("second")) }
    };

    [Fact]
    public void An_archive_is_created_and_its_names_and_files_read_back()
    {
        var archive = new MemoryStream();
        ZipFile.Create(archive, Entries(), ZipFileCompressionLevel.Best, zipFileComment: "two files");

        byte[] zip = archive.ToArray();
        Assert.Equal(new[] { @"invoices\1.txt", "summary.txt" }, ZipFile.GetFileNames(new MemoryStream(zip)).Select(e => e.RelativeName));
        ZipFileEntry file = ZipFile.GetFile(new MemoryStream(zip), @"invoices\1.txt");
        Assert.Equal("first", new StreamReader(file.Content).ReadToEnd());
        Assert.Null(ZipFile.GetFile(new MemoryStream(zip), "other.txt"));
    }

    [Fact]
    public void A_password_encrypts_every_entry_with_aes_256()
    {
        var archive = new MemoryStream();
        ZipFile.Create(archive, Entries(), password: "s3cret");

        archive.Position = 0;
        using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(archive) { Password = "s3cret" })
        {
            Assert.All(zip.Cast<ZipEntry>(), e => Assert.Equal(256, e.AESKeySize));
            Assert.Equal("second", new StreamReader(zip.GetInputStream(zip.GetEntry("summary.txt"))).ReadToEnd());
        }
    }

    [Fact]
    public void Entries_without_a_name_or_twice_the_same_name_are_refused()
    {
        var unnamed = Entries();
        unnamed[1].RelativeName = "";
        Assert.Equal("Zip file missing zip entry name: 1.", Assert.Throws<Exception>(() => ZipFile.Create(new MemoryStream(), unnamed)).Message);

        var twice = Entries();
        twice[1].RelativeName = "invoices/1.txt";
        Assert.Throws<ArgumentOutOfRangeException>(() => ZipFile.Create(new MemoryStream(), twice));
    }
}
