/*
 * Decides which template engine generation produced a DOCX/DOTX package by opening it as a
 * read-only zip archive and inspecting the root element of its XML parts. DetectSeekable runs two
 * lazy passes through FindHeader: first over the customXml item parts, then over every other .xml
 * part. Each pass stops at the first part that ReadHeader recognises. ReadHeader reads only the
 * root element's attributes and returns null for parts that are unrecognised or unreadable, so one
 * bad part does not stop the search. Detect turns a DocEngineTypeDetectionException into Unknown,
 * and the only shared state is the static regex and reader settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using Cyledex.AX.Framework.ToolkitEngine;
using Cyledex.AX.Services.Documents;

namespace Cyledex.AX.Reporting
{
    /// <summary>
    /// Determines which template engine generation produced a DOCX / DOTX template by reading
    /// the root element and attributes of the XML parts in the package.
    /// </summary>
    internal static partial class TemplateEngineVersionDetector
    {
        /// <summary>
        /// A V1 header is a ProjectData root in this namespace. Both the local name and the
        /// namespace must match exactly, using ordinal comparison.
        /// </summary>
        private const string ModelDataV1Namespace = "http://Cyledex.org/ProjectData.xml";
        private const string ModelDataV1RootName = "ProjectData";

        private const string ModelDataV2Namespace = "http://schemas.cyledex.com/templates/model-data";
        private const string ModelDataV2RootName = "Template";

        /// <summary>
        /// Only the product-version attribute name differs between generations. V1 uses
        /// ProductVersion and V2 uses ModifiedProductVersion, while the remaining attributes are
        /// read from either root.
        /// </summary>
        private const string AttrProductVersionV1 = "ProductVersion";

        private const string AttrProductVersionV2 = "ModifiedProductVersion";
        private const string AttrMinProductVersion = "MinProductVersion";
        private const string AttrLegacyCompatibility = "LegacyCompatibilityProductVersion";
        private const string AttrRevisionId = "RevisionId";

        /// <summary>
        /// Anchored at both ends, so "customXml/item3.xml" matches but "customXml/itemProps3.xml"
        /// and "customXml/_rels/item3.xml.rels" do not. It is case-insensitive, so
        /// "CustomXml/Item1.XML" also matches.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex CustomXmlDataPartName =
            new System.Text.RegularExpressions.Regex(
                @"^customXml/item\d+\.xml$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);

        /// <summary>
        /// A DTD in any part makes the reader throw XmlException, which IsMalformedInput maps to
        /// "not recognised". CloseInput is false because ReadHeader disposes the entry stream in
        /// its own using block.
        /// </summary>
        private static readonly XmlReaderSettings ReaderSettings = new XmlReaderSettings
        {
            DtdProcessing = DtdProcessing.Prohibit,
            IgnoreComments = true,
            IgnoreWhitespace = true,
            IgnoreProcessingInstructions = true,
            CloseInput = false
        };

        /// <summary>
        /// Returns the detected <see cref="TemplateEngineVersionInfo"/>, or
        /// <see cref="TemplateEngineVersionInfo.Unknown"/> when detection fails.
        /// </summary>
        public static TemplateEngineVersionInfo Detect(Stream template)
        {
            // Only DocEngineTypeDetectionException is converted to Unknown; any other exception
            // from DetectOrThrow reaches the caller.
            try
            {
                return DetectOrThrow(template);
            }
            catch (DocEngineTypeDetectionException)
            {
                return TemplateEngineVersionInfo.Unknown;
            }
        }

        private static TemplateEngineVersionInfo DetectSeekable(Stream template)
        {
            // leaveOpen keeps the caller's stream open after the archive is disposed, so the
            // caller still owns it.
            using (ZipArchive archive = new ZipArchive(template, ZipArchiveMode.Read, leaveOpen: true))
            {
                // The customXml data parts are scanned first, then all other XML parts.
                var detectedVersionInfo = FindHeader(archive.Entries.Where(IsCustomXmlDataPart));
                // Returning here gives a header found in a customXml data part precedence over any
                // header elsewhere in the package.
                if (detectedVersionInfo != null)
                {
                    return detectedVersionInfo;
                }

                // The second pass skips the customXml data parts already read and any entry not
                // ending in ".xml", such as ".rels" files. When nothing is found, it returns
                // Unknown rather than null.
                return FindHeader(
                        archive.Entries.Where(entry => IsXmlPart(entry) &&
                        !IsCustomXmlDataPart(entry))) ??
                        TemplateEngineVersionInfo.Unknown;
            }
        }

        private static TemplateEngineVersionInfo FindHeader(IEnumerable<ZipArchiveEntry> parts)
        {
            // Select is lazy, so FirstOrDefault stops opening entries at the first non-null
            // header; parts after it in archive order are never read.
            return parts
                .Select(ReadHeader)
                .FirstOrDefault(info => info != null);
        }

        private static bool IsCustomXmlDataPart(ZipArchiveEntry entry)
        {
            return CustomXmlDataPartName.IsMatch(entry.FullName);
        }

        private static bool IsXmlPart(ZipArchiveEntry entry)
        {
            return entry.FullName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsMalformedInput(Exception exception)
        {
            // These are the failures a corrupt entry or bad XML produces, such as bad deflate data
            // or malformed or DTD-bearing XML. Any other exception type still propagates out of
            // ReadHeader.
            return exception is InvalidDataException
                || exception is IOException
                || exception is XmlException
                || exception is NotSupportedException;
        }

        private static TemplateEngineVersionInfo ReadHeader(ZipArchiveEntry entry)
        {
            try
            {
                using (Stream stream = entry.Open())
                using (XmlReader reader = XmlReader.Create(stream, ReaderSettings))
                {
                    // MoveToContent skips the declaration and lands on the root element. Anything
                    // else found there means the part has no header.
                    if (reader.MoveToContent() != XmlNodeType.Element)
                    {
                        return null;
                    }

                    bool v1 = reader.LocalName == ModelDataV1RootName && reader.NamespaceURI == ModelDataV1Namespace;
                    bool v2 = reader.LocalName == ModelDataV2RootName && reader.NamespaceURI == ModelDataV2Namespace;
                    if (!v1 && !v2)
                    {
                        return null;
                    }

                    // ParseVersion yields null for a missing, blank or unparsable attribute, so
                    // productVersion and minProductVersion may both be null.
                    System.Version productVersion = ParseVersion(reader.GetAttribute(v1 ? AttrProductVersionV1 : AttrProductVersionV2));
                    System.Version minProductVersion = ParseVersion(reader.GetAttribute(AttrMinProductVersion));
                    // Only the attribute's presence counts, so even
                    // LegacyCompatibilityProductVersion="" marks the template as next-gen.
                    bool hasLegacyCompatibility = reader.GetAttribute(AttrLegacyCompatibility) != null;
                    string revisionId = reader.GetAttribute(AttrRevisionId);

                    // A V2 header is next-gen only through the legacy attribute. A V1 header is
                    // also next-gen when its ProductVersion is missing, unparsable or below
                    // NextGenFloor; for example, a V1 root with no ProductVersion gives isNextGen
                    // true.
                    bool isNextGen = hasLegacyCompatibility ||
                                     (v1 && (productVersion == null || productVersion < TemplateEngineVersionInfo.NextGenFloor));

                    return TemplateEngineVersionInfo.FromHeader(
                        productVersion,
                        minProductVersion,
                        isNextGen,
                        revisionId,
                        v2);
                }
            }
            catch (Exception ex) when (IsMalformedInput(ex))
            {
                // A part that cannot be read is treated as not recognised.
                return null;
            }
        }

        private static System.Version ParseVersion(string value)
        {
            // Null, empty and whitespace-only values all give null.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // Version.TryParse needs two to four numeric components. So "7.3.1" parses, while "7"
            // or "7.x" give null instead of throwing.
            return System.Version.TryParse(value, out var parsed) ? parsed : null;
        }
    }
}
