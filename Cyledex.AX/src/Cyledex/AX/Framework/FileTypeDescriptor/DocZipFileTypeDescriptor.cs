/*
 * Works out the kind of a ZIP-based document. If the base signature check matches, the stream is
 * opened as a read-only archive, and the map is searched for an entry path found in it. The map is
 * searched in its enumeration order, and the file type of the first path found is returned. If no
 * known path is found, the descriptor's own file type is returned, and a failed signature check
 * gives Unknown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Cyledex.AX.Framework.FileTypeDescriptor
{
    public class DocZipFileTypeDescriptor : DocFileTypeDescriptor
    {
        private readonly Dictionary<string, DocFileType> _fileExtensionsMap;

        public DocZipFileTypeDescriptor(DocFileType fileType, byte[] signature, int offset, int headerLength)
            : base(fileType, signature, offset, headerLength)
        {
            // Keys are archive entry paths, compared ignoring case, and both fdseq names give Xps.
            _fileExtensionsMap = new Dictionary<string, DocFileType>()
            {
                { "word/document.xml", DocFileType.Docx},
                { "ppt/presentation.xml", DocFileType.Pptx},
                { "visio/document.xml", DocFileType.Vsdx},
                { "xl/workbook.xml", DocFileType.Xlsx},
                { "FixedDocSeq.fdseq", DocFileType.Xps},
                { "FixedDocumentSequence.fdseq", DocFileType.Xps},
            };
        }

        public override DocFileType DetectFormat(Stream stream)
        {
            if (IsMatch(stream))
            {
                // Passing true leaves the caller's stream open after the archive is disposed.
                using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
                {
                    foreach (var pair in _fileExtensionsMap)
                    {
                        if (archive.Entries.Any(x =>
                                x.FullName.Equals(pair.Key, StringComparison.OrdinalIgnoreCase)))
                        {
                            return pair.Value;
                        }
                    }
                }

                return FileType;
            }

            return DocFileType.Unknown;
        }
    }
}
