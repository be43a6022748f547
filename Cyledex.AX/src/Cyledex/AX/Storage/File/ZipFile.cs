/*
 * Creates, lists and extracts ZIP archives by delegating to an IZipArchiveService resolved from
 * Bootstrapper on each call. Create validates entries locally, splits them into parallel metadata
 * and content lists, and streams the archive into the caller's output stream. GetFileNames and
 * GetFile wrap a ZIP stream as a payload and turn the service's metadata back into ZipFileEntry
 * objects. Service errors are mapped to the same messages the local checks use.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Cyledex.AX.CompositionRoot;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Services.Contracts.Payloads;
using Cyledex.AX.Services.Contracts.Storage.Compression;
using Cyledex.IsolatedServices.Buffers;
using LocalizedMessages = Cyledex.AX.ResourceFiles.Localization.Messages;

#nullable enable
namespace Cyledex.AX.Storage.File
{
    public class ZipFile
    {
        [SuppressMessage("ReSharper", "StringLiteralTypo")]
        public static void Create(Stream outputZipStream,
            ZipFileEntryCollection zipFileEntries,
            ZipFileCompressionLevel compressionLevel = ZipFileCompressionLevel.Best,
            string? password = null,
            ZipFileEncryptionMethod encryptionAlgorithm = ZipFileEncryptionMethod.AES256,
            string? zipFileComment = null)
        {
            outputZipStream.ThrowIfNull(nameof(outputZipStream));
            zipFileEntries.ThrowIfNull(nameof(zipFileEntries));
            
            if (zipFileEntries.Count == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(zipFileEntries), LocalizedMessages.ZipFileMissingZipEntries);
            }

            // The names were already normalized by the ZipFileEntry setter, so "/docs/a.txt" and
            // "docs\\a.txt" collide, while "A.txt" and "a.txt" do not because the comparison is
            // case-sensitive. This runs before the per-entry loop, so two null-named entries are
            // reported as duplicates.
            if (zipFileEntries.GroupBy(e => e.RelativeName).Any(g => g.Count() > 1))
            {
                throw new ArgumentOutOfRangeException(nameof(zipFileEntries), LocalizedMessages.ZipFileDuplicateZipEntries);
            }

            // Reported indexes are zero-based; an entry at i = 2 with no content reports index 2
            // and its name.
            for (int i = 0; i < zipFileEntries.Count; i++)
            {
                if (string.IsNullOrEmpty(zipFileEntries[i].RelativeName))
                {
                    throw new Exception(string.Format(LocalizedMessages.ZipFileMissingZipEntryName, i));
                }

                if (zipFileEntries[i].Content == null)
                {
                    throw new Exception(string.Format(LocalizedMessages.ZipFileMissingZipEntryContent, i, zipFileEntries[i].RelativeName));
                }
            }

            // Both lists come from the same enumeration order, so the i-th metadata record
            // describes the i-th content stream.
            var zipEntriesMetadata = zipFileEntries.Select(e => new ZipEntryMetadataDto
                {RelativeName = e.RelativeName, CreatedDate = e.CreatedDate}).ToArray();

            var zipEntryStreams = zipFileEntries.Select(e => e.Content).ToList();

            try
            {
                // Each content stream is wrapped as a BinaryPayload, and the payloads are handed
                // to the callback that builds the archive.
                BinaryPayloadHelper.UsePayloads(zipEntryStreams,
                    s => BinaryPayload.FromStream(s),
                    binaryPayloads =>
                    {
                        var archiveService = Bootstrapper.GetService<IZipArchiveService>();
                        // The enum casts convert by numeric value, so each caller-facing enum
                        // member must share its underlying value with the matching service enum
                        // member.
                        archiveService.CreateArchive(zipEntriesMetadata, binaryPayloads,
                            (ZipCompressionLevel)compressionLevel, password,
                            (ZipEncryptionMethod)encryptionAlgorithm, zipFileComment,
                            new StreamSinkConsumer(outputZipStream));
                    });
            }
            catch (ZipArchiveException ex)
            {
                throw TranslateException(ex);
            }
        }
        
        public static ZipFileEntryCollection GetFileNames(Stream zipStream)
        {
            zipStream.ThrowIfNull(nameof(zipStream));
            ZipEntryMetadataDto[] entriesMetadata;
            try
            {
                using var zipStreamPayload = BinaryPayload.FromStream(zipStream);
                entriesMetadata = Bootstrapper.GetService<IZipArchiveService>().ReadEntryMetadata(zipStreamPayload);
            }
            catch (ZipArchiveException ex)
            {
                throw TranslateException(ex);
            }
            ZipFileEntryCollection zipEntries = new ZipFileEntryCollection();
            // Returned entries have null Content. The archive's CreatedDate overwrites the
            // constructor's DateTime.Now, and names pass through the setter, so forward slashes
            // become backslashes.
            foreach (ZipEntryMetadataDto metadata in entriesMetadata)
            {
                zipEntries.Add(new ZipFileEntry
                {
                    RelativeName = metadata.RelativeName,
                    CreatedDate = metadata.CreatedDate
                });
            }
            return zipEntries;
        }

        public static ZipFileEntry? GetFile(Stream zipStream, string fileName)
        {
            zipStream.ThrowIfNull(nameof(zipStream));
            fileName.ThrowIfNull(nameof(fileName));
            // The extracted entry is collected in memory, so the returned Content holds the whole
            // entry as bytes.
            var consumer = new BufferingConsumer();
            ZipEntryMetadataDto? zipEntryMetadataDto;
            try
            {
                using var zipStreamPayload = BinaryPayload.FromStream(zipStream);
                zipEntryMetadataDto =
                    Bootstrapper.GetService<IZipArchiveService>().ExtractEntry(zipStreamPayload, fileName, consumer);
            }
            catch (ZipArchiveException ex)
            {
                throw TranslateException(ex);
            }
            if (zipEntryMetadataDto == null)
                return null;
            return new ZipFileEntry
            {
                RelativeName = zipEntryMetadataDto.RelativeName,
                CreatedDate = zipEntryMetadataDto.CreatedDate,
                Content = new MemoryStream(consumer.Result ?? Array.Empty<byte>()) { Position = 0 }
            };
        }

        /// <summary>
        /// Returns instead of throwing, so callers write throw TranslateException(ex). The two
        /// entry-validation codes reuse Create's own messages, and any other code becomes
        /// InvalidDataException carrying the service's message.
        /// </summary>
        private static Exception TranslateException(ZipArchiveException dxZipArchiveException)
        {
            switch (dxZipArchiveException.ErrorCode)
            {
                case ZipArchiveErrorCode.InvalidEntryName:
                    return new Exception(string.Format(LocalizedMessages.ZipFileMissingZipEntryName,
                        dxZipArchiveException.EntryIndex));
                case ZipArchiveErrorCode.InvalidEntryContent:
                    return new Exception(string.Format(LocalizedMessages.ZipFileMissingZipEntryContent,
                        dxZipArchiveException.EntryIndex, dxZipArchiveException.EntryName));
                default:
                    return new InvalidDataException(dxZipArchiveException.Message);
            }
        }
    }
}
