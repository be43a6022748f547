/*
 * Parses TrueType font files and TrueType collections into RecordSource faces. Each face that
 * passes ContainsValidDocumentSmallCapsFont is appended to a caller-supplied list, and the method
 * returns how many were added. One FontFile is created per file or byte array and handed to every
 * face parsed from it, so faces can later fetch the raw data through Bytes. The file-path,
 * byte-array and stream-validation entry points each wrap the data in a BinaryDataReader. They
 * then pass through one error-handling method into one parsing method that branches on the first
 * four-byte tag.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Cyledex.Toolkit.Fonts
{
    /// <summary>
    /// Represents a TrueType (.ttf) or OpenType (.otf) font file.
    /// </summary>
    [ComVisible(true)]
    public class FontFile
    {
        internal const UInt32 TrueTypeVersionTag = 0x00010000;
        internal const UInt32 OTTO = 0x4F54544F; //taken from https://docs.microsoft.com/en-us/typography/opentype/spec/otff#organization-of-an-opentype-font
        internal const UInt32 TrueTypeCollectionTag = 0x74746366; //"ttcf"

        /// <summary>
        /// The constructors set either _sourceFilePath or _bytes; Bytes fills _bytes from the path
        /// on first use.
        /// </summary>
        private FontSourceBase _sourceFontSource;
        private string _sourceFilePath;
        private byte[] _bytes;

        internal FontFile(string sourceFilePath, FontSourceBase sourceFontSource)
        {
            _sourceFilePath = sourceFilePath;
            _sourceFontSource = sourceFontSource;
        }

        internal FontFile(byte[] bytes, FontSourceBase sourceFontSource)
        {
            _bytes = bytes;
            _sourceFontSource = sourceFontSource;
        }

        /// <summary>
        /// Gets the source from which the font file has been loaded.
        /// </summary>
        public FontSourceBase SourceFontSource
        {
            get { return _sourceFontSource; }
        }

        internal string SourceFilePath
        {
            get { return _sourceFilePath; }
        }
        
        /// <summary>
        /// Returns the preloaded array or, for path-based files, reads the whole file once and
        /// caches it, so later calls return the same array. It throws when there are neither bytes
        /// nor a path, and wraps read errors with the path.
        /// </summary>
        internal byte[] Bytes
        {
            get
            {
                if (_bytes == null)
                {
                    if (String.IsNullOrEmpty(_sourceFilePath))
                    {
                        throw new Exception("Font file doesn't have neither pre-loaded content, nor is from local resource");
                    }

                    //Lazy load
                    try
                    {
                        _bytes = File.ReadAllBytes(_sourceFilePath);
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Error while reading font file '" + _sourceFilePath + "': " + e.Message, e);
                    }
                }

                return _bytes;
            }
        }

        /// <summary>
        /// Determines if a given stream represents a valid font file.
        /// </summary>
        /// <param name="fontFileStream">A <see cref="Stream"/> to check if it is a valid font file.</param>
        /// <returns>True if the <see cref="Stream"/> represents a valid font file; otherwise, false.</returns>
        public static bool IsValidFontFile(Stream fontFileStream)
        {
            // An empty stream is rejected before any read is attempted.
            if (fontFileStream.Length == 0)
            {
                return false;
            }

            BinaryDataReader reader = new BinaryDataReader(fontFileStream);
            List<RecordSource> typefaces = new List<RecordSource>();

            // Passing a null FontFile makes the error wrapper return 0 instead of throwing, so
            // malformed data yields false. The collected faces are discarded and only the count
            // matters: the result is true when at least one face qualifies.
            return CreateAllTypefaces(typefaces, (FontFile)null, reader) > 0;
        }

        internal static int CreateAllTypefaces(List<RecordSource> openTypeFontFaces, string sourceFilePath, FontSourceBase sourceFontSource)
        {
            // The FontFile keeps only the path, so the faces added here read the file again
            // through Bytes when they need its contents. The stream below is closed as soon as
            // parsing returns.
            FontFile fontFile = new FontFile(sourceFilePath, sourceFontSource);
            using (FileStream fileStream = File.OpenRead(sourceFilePath))
            {
                BinaryDataReader reader = new BinaryDataReader(fileStream);
                return CreateAllTypefaces(openTypeFontFaces, fontFile, reader);
            }
        }

        internal static int CreateAllTypefaces(List<RecordSource> openTypeFontFaces, byte[] sourceFileBytes, FontSourceBase sourceFontSource)
        {
            FontFile fontFile = new FontFile(sourceFileBytes, sourceFontSource);
            // If sourceFileBytes is null, Bytes throws here, before the wrapping error handler is
            // reached.
            MemoryStream memoryStream = new MemoryStream(fontFile.Bytes);

            try
            {
                BinaryDataReader reader = new BinaryDataReader(memoryStream);
                return CreateAllTypefaces(openTypeFontFaces, fontFile, reader);
            }
            finally
            {
                memoryStream.Dispose();
            }
        }
        
        private static int CreateAllTypefaces(List<RecordSource> openTypeFontFaces, FontFile fontFile, BinaryDataReader reader)
        {
            try
            {
                return CreateAllTypefaces_Implementation(openTypeFontFaces, fontFile, reader);
            }
            catch (Exception e)
            {
                // A null fontFile comes only from IsValidFontFile, where any parse failure means
                // the data is not a usable font and is reported as 0.
                if (fontFile == null)
                {
                    return 0;
                }

                // Otherwise the error is rethrown naming the file path when there is one, or else
                // the source's type name, with the original kept as the inner exception.
                string sourceInformation = "an instance of '" + fontFile.SourceFontSource.GetType().Name + "'";
                if (!String.IsNullOrEmpty(fontFile.SourceFilePath))
                {
                    sourceInformation = "a font file from '" + fontFile.SourceFilePath + "'";
                }

                throw new Exception(
                    "Exception occurred while reading the typeface(s) from " + sourceInformation +
                    ". For more information see the inner exception.", e);
            }
        }

        private static int CreateAllTypefaces_Implementation(List<RecordSource> openTypeFontFaces, FontFile fontFile, BinaryDataReader reader)
        {
            // The first four bytes decide the layout: a collection header, a single TrueType font,
            // or anything else, which adds nothing and returns 0.
            uint tag = reader.ReadUInt32();
            if (tag == TrueTypeCollectionTag)
            {
                // TrueType collection.
                reader.Skip(4);
                // The four bytes skipped just above are the collection's version field. The font
                // count follows, then one 32-bit offset per font; for a two-font collection the
                // offsets occupy bytes 12 to 19.
                uint numFonts = reader.ReadUInt32();
                // All offsets are read before the first Seek, because the offset table lies
                // contiguously right after the count.
                List<int> offsets = new List<int>();
                for (int n = 0; n < numFonts; n++)
                {
                    offsets.Add(reader.ReadInt32());
                }

                int count = 0;
                for (int n = 0; n < numFonts; n++)
                {
                    reader.Seek(offsets[n]);
                    RecordSource face = new RecordSource(fontFile);
                    face.Read(reader);
                    // Faces that fail this check are parsed but neither added nor counted, so
                    // count can be less than numFonts.
                    if (face.ContainsValidDocumentSmallCapsFont())
                    {
                        openTypeFontFaces.Add(face);
                        count++;
                    }
                }

                return count;
            }
            else if (tag == TrueTypeVersionTag)
            {
                // Straight TrueType file.
                reader.Seek(0);
                // The reader was rewound to byte 0 just above, so the face is read from the start
                // of the file, including the tag already consumed.
                RecordSource face = new RecordSource(fontFile);
                face.Read(reader);
                if (face.ContainsValidDocumentSmallCapsFont())
                {
                    openTypeFontFaces.Add(face);
                    return 1;
                }

                return 0;
            }

            return 0;
        }

        /// <summary>
        /// Creates an instance of the <see cref="FontFile" /> from the specified collection of bytes.
        /// </summary>
        /// <param name="bytes">Collection of bytes representing the content of a font file.</param>
        /// <returns>Initialized instance of <see cref="FontFile"/>.</returns>
        internal static FontFile FromBytes(byte[] bytes)
        {
            // No font source is attached, so SourceFontSource on the result is null.
            return new FontFile(bytes, null);
        }
    }
}
