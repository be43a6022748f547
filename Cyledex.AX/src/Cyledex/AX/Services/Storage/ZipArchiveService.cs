using System.IO;
using System.Linq;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.AX.Services.Contracts.Storage.Compression;
using Cyledex.IsolatedServices.Buffers;
using ICSharpCode.SharpZipLib.Zip;
using ZipEncryptionMethod = Cyledex.AX.Services.Contracts.Storage.Compression.ZipEncryptionMethod;

namespace Cyledex.AX.Services.Storage
{
    /// <summary>
    /// Zip archives on SharpZipLib (which writes PKZip and AES-encrypted entries); runs in the
    /// Services domain. Entry names use '/' inside the archive.
    /// </summary>
    internal sealed class ZipArchiveService : IZipArchiveService
    {
        private static readonly int[] Levels = { 0, 1, 6, 9 };

        public void CreateArchive(ZipEntryMetadataDto[] entries, BinaryPayload[] contents, ZipCompressionLevel compressionLevel, string password,
            ZipEncryptionMethod encryptionMethod, string archiveComment, BinaryPayloadConsumer result)
        {
            using (var buffer = new MemoryStream())
            {
                using (var zip = new ZipOutputStream(buffer) { IsStreamOwner = false })
                {
                    zip.SetLevel(Levels[(int)compressionLevel]);
                    zip.SetComment(archiveComment ?? "");
                    if (!string.IsNullOrEmpty(password))
                        zip.Password = password;
                    for (int i = 0; i < entries.Length; i++)
                    {
                        string name = entries[i].RelativeName;
                        if (string.IsNullOrEmpty(name))
                            throw new ZipArchiveException(ZipArchiveErrorCode.InvalidEntryName, i, name, $"Entry {i} has no name.");
                        if (contents[i] == null)
                            throw new ZipArchiveException(ZipArchiveErrorCode.InvalidEntryContent, i, name, $"Entry {i} ({name}) has no content.");

                        var entry = new ZipEntry(ZipEntry.CleanName(name)) { DateTime = entries[i].CreatedDate };
                        if (!string.IsNullOrEmpty(password) && encryptionMethod != ZipEncryptionMethod.PkZip)
                            entry.AESKeySize = encryptionMethod == ZipEncryptionMethod.AES256 ? 256 : 128;
                        zip.PutNextEntry(entry);
                        contents[i].WriteTo(zip);
                        zip.CloseEntry();
                    }
                }

                buffer.Position = 0;
                result.LendFromStream(buffer);
            }
        }

        public ZipEntryMetadataDto[] ReadEntryMetadata(BinaryPayload archive)
        {
            using (var zip = new ZipFile(archive.OpenRead()))
                return zip.Cast<ZipEntry>().Where(e => e.IsFile).Select(Metadata).ToArray();
        }

        /// <summary>
        /// Returns null when the archive holds no such entry.
        /// </summary>
        public ZipEntryMetadataDto ExtractEntry(BinaryPayload archive, string fileName, BinaryPayloadConsumer content)
        {
            using (var zip = new ZipFile(archive.OpenRead()))
            {
                ZipEntry entry = zip.GetEntry(ZipEntry.CleanName(fileName));
                if (entry == null || !entry.IsFile)
                    return null;
                using (Stream stream = zip.GetInputStream(entry))
                    content.LendFromStream(stream);
                return Metadata(entry);
            }
        }

        private static ZipEntryMetadataDto Metadata(ZipEntry entry) =>
            new ZipEntryMetadataDto { RelativeName = entry.Name, CreatedDate = entry.DateTime };
    }
}
