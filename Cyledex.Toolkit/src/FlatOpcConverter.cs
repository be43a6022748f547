/*
 * Converts between an OPC package file and one flat XML document whose elements are in the pkg
 * namespace, in both directions. Reading opens the package and turns each part into a pkg:part
 * element: XML parts are embedded as parsed XML and all other parts become base64 text. A mime
 * processing instruction chosen from the file extension is placed before the root. WritePackage
 * reverses this in two passes: it writes every non-relationship part first, then rebuilds
 * relationships from the .rels parts, because part relationships need their source part to exist
 * already.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

internal static class FlatOpcConverter
{
    /// <summary>
    /// Builds one pkg:part element named by the part URI, choosing XML embedding or base64 text
    /// from the content type alone.
    /// </summary>
    private static XElement ToXElement(PackagePart part)
    {
        XNamespace pkg = "http://schemas.microsoft.com/office/2006/xmlPackage";
        // Any content type ending in "xml" (such as "application/xml" or one ending "+xml") is
        // parsed with XElement.Load, so such a part must hold well-formed XML or loading throws.
        if (part.ContentType.EndsWith("xml"))
        {
            using (Stream stream = part.GetStream())
            using (StreamReader streamReader = new StreamReader(stream))
            using (XmlReader xmlReader = XmlReader.Create(streamReader))
            {
                return new XElement(pkg + "part",
                    new XAttribute(pkg + "name", part.Uri),
                    new XAttribute(pkg + "contentType", part.ContentType),
                    new XElement(pkg + "xmlData",
                        XElement.Load(xmlReader)));
            }
        }
        else
        {
            using (Stream stream = part.GetStream())
            using (BinaryReader binaryReader = new BinaryReader(stream))
            {
                int len = (int)binaryReader.BaseStream.Length;

                // The base64 text is grouped by index / 76 into 76-character lines, each followed
                // by Environment.NewLine. For example, 200 characters give lines of 76, 76 and 48
                // characters, with a newline after the last one too; an empty part gives an empty
                // string.
                var dataString = Convert.ToBase64String(binaryReader.ReadBytes(len))
                    .Select((c, i) => new { Character = c, Index = i })
                    .GroupBy(x => x.Index / 76)
                    .Aggregate(new StringBuilder(), 
                        (sb, segment) => sb
                            .Append(segment.Aggregate(new StringBuilder(), (sb2, item) => sb2.Append(item.Character), sb2 =>sb2.ToString()))
                            .Append(Environment.NewLine), sb => sb.ToString());
                
                // Binary parts are always marked with compression "store", whatever compression
                // the package used.
                return new XElement(pkg + "part",
                    new XAttribute(pkg + "name", part.Uri),
                    new XAttribute(pkg + "contentType", part.ContentType),
                    new XAttribute(pkg + "compression", "store"),
                    new XElement(pkg + "binaryData", dataString ));
            }
        }
    }

    /// <summary>
    /// The checks run in this order: macro-enabled document, then document, then macro-enabled
    /// template. Any other extension returns null, and XDocument skips null content, so no
    /// processing instruction is emitted.
    /// </summary>
    private static XProcessingInstruction MimeProcessingInstruction(string fileName)
    {
        var fileInfo = new FileInfo(fileName);
        if (WordFileExtensions.IsMacroEnabledDocument(fileInfo.Extension))
        {
            return new XProcessingInstruction("mime", "application/vnd.ms-word.document.macroEnabled.12");
        }
        if (WordFileExtensions.IsDocument(fileInfo.Extension))
        {
            return new XProcessingInstruction("mime", "application/vnd.ms-word.document.12");
        }
        if (WordFileExtensions.IsMacroEnabledTemplate(fileInfo.Extension))
        {
            return new XProcessingInstruction("mime", "application/vnd.ms-word.template.macroEnabled.12");
        }
        return null;
    }
    

    /// <summary>
    /// The part query is enumerated by the XElement constructor while the package is still open;
    /// this matters because every part stream is read during that enumeration. The result is the
    /// same tree ToXDocument builds, converted to XmlDocument.
    /// </summary>
    public static XmlDocument ToXmlDocument(string fileName)
    {
        using (var package = Package.Open(fileName))
        {
            XNamespace pkg = "http://schemas.microsoft.com/office/2006/xmlPackage";
            return XDocumentToXmlDocument(new XDocument(
                new XDeclaration("1.0", "UTF-8", "yes"),
                MimeProcessingInstruction(fileName),
                new XElement(pkg + "package",
                    new XAttribute(XNamespace.Xmlns + "pkg", pkg.ToString()) ,
                    from part in package.GetParts()
                    select ToXElement(part))));
        }
    }

    /// <summary>
    /// Returns the flat tree directly. Like the other readers, it finishes reading all part streams
    /// before the package is disposed.
    /// </summary>
    public static XDocument ToXDocument(string fileName)
    {
        using (var package = Package.Open(fileName))
        {
            XNamespace pkg = "http://schemas.microsoft.com/office/2006/xmlPackage";
            return new XDocument(
                new XDeclaration("1.0", "UTF-8", "yes"),
                MimeProcessingInstruction(fileName),
                new XElement(pkg + "package",
                    new XAttribute(XNamespace.Xmlns + "pkg", pkg.ToString()) ,
                    from part in package.GetParts()
                    select ToXElement(part)));
        }
    }

    /// <summary>
    /// XDocument.ToString omits the XML declaration and indents the output. Splitting on
    /// Environment.NewLine keeps empty entries, and the base64 lines inside binaryData are split
    /// into separate entries as well.
    /// </summary>
    public static string[] ToLines(string fileName)
    {
        using (var package = Package.Open(fileName))
        {
            XNamespace pkg = "http://schemas.microsoft.com/office/2006/xmlPackage";
            var list = new XDocument(
                new XDeclaration("1.0", "UTF-8", "yes"),
                MimeProcessingInstruction(fileName),
                new XElement(pkg + "package",
                    new XAttribute(XNamespace.Xmlns + "pkg", pkg.ToString()) ,
                    from part in package.GetParts()
                    select ToXElement(part))).ToString().Split(new string[] {Environment.NewLine}, StringSplitOptions.None);
            return list;
        }
    }

    /// <summary>
    /// Loading through CreateReader does not carry the XDocument declaration into the XmlDocument,
    /// so an equivalent declaration is created and inserted as the first child.
    /// </summary>
    private static XmlDocument XDocumentToXmlDocument(XDocument xDocument)
    {
        using (var xmlReader = xDocument.CreateReader())
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.Load(xmlReader);
            if (xDocument.Declaration != null)
            {
                var xmldecl = xmlDocument.CreateXmlDeclaration(xDocument.Declaration.Version, xDocument.Declaration.Encoding, xDocument.Declaration.Standalone);
                xmlDocument.InsertBefore(xmldecl, xmlDocument.FirstChild);
            }
            return xmlDocument;
        }
    }

    /// <summary>
    /// Private extension used only by the XmlDocument overload of WritePackage. WriteTo copies the
    /// nodes, and the declaration is copied separately onto XDocument.Declaration.
    /// </summary>
    private static XDocument ToXDocument(this XmlDocument xmlDocument)
    {
        var xDocument = new XDocument();
        using (var xmlWriter = xDocument.CreateWriter())
        {
            xmlDocument.WriteTo(xmlWriter);
        }
        var xmlDecl = xmlDocument.ChildNodes.OfType<XmlDeclaration>().FirstOrDefault();
        if (xmlDecl != null) xDocument.Declaration = new XDeclaration(xmlDecl.Version, xmlDecl.Encoding, xmlDecl.Standalone);
        return xDocument;
    }

    /// <summary>
    /// Both this overload and the string overload convert their input and hand it to the XDocument
    /// overload, which does all the writing.
    /// </summary>
    public static void WritePackage(XmlDocument xmlDocument, string fileName)
    {
        WritePackage(xmlDocument.ToXDocument(), fileName);
    }

    public static void WritePackage(string flatOpcDocumentString, string fileName)
    {
        WritePackage(XDocument.Parse(flatOpcDocumentString), fileName);
    }

    /// <summary>
    /// Expects the root to hold pkg:part elements shaped like the ones ToXElement produces; every
    /// part element must carry a contentType attribute.
    /// </summary>
    public static void WritePackage(XDocument flatOpcDocument, string fileName)
    {
        XNamespace pkg = "http://schemas.microsoft.com/office/2006/xmlPackage";
        XNamespace relsNameSpace = "http://schemas.openxmlformats.org/package/2006/relationships";

        // FileMode.Create replaces any existing file at fileName.
        using (var package = Package.Open(fileName, FileMode.Create))
        {
            // Pass one recreates every non-relationship part. Relationship parts are skipped here
            // because the package writes its .rels parts itself from the CreateRelationship calls
            // made in pass two.
            foreach (var element in flatOpcDocument.Root.Elements().Where(e => (string) e.Attribute(pkg + "contentType") != "application/vnd.openxmlformats-package.relationships+xml"))
            {
                var partName = (string)element.Attribute(pkg + "name");
                var ct = (string)element.Attribute(pkg + "contentType");
                // Uses the same "xml" suffix rule as ToXElement, so a part read as XML is written
                // back as XML.
                if (ct.EndsWith("xml"))
                {
                    using (var stream = package.CreatePart(new Uri(partName, UriKind.Relative), ct, CompressionOption.SuperFast).GetStream(FileMode.Create))
                    using (XmlWriter xmlWriter = XmlWriter.Create(stream))
                    {
                        // Only the first child element of xmlData is written; any further children
                        // are ignored.
                        element.Element(pkg + "xmlData").Elements().First().WriteTo(xmlWriter);
                    }
                }
                else
                {
                    using (var stream = package.CreatePart(new Uri(partName, UriKind.Relative), ct, CompressionOption.SuperFast).GetStream(FileMode.Create))
                    using (var binaryWriter = new BinaryWriter(stream))
                    {
                        // The line breaks added at every 76 characters are stripped before
                        // decoding the base64 text back to the original bytes.
                        char[] base64Chars = ((string) element.Element(pkg + "binaryData")).Where(a => a != '\r' && a != '\n').ToArray();
                        byte[] bytes = Convert.FromBase64CharArray(base64Chars, 0, base64Chars.Length);
                        binaryWriter.Write(bytes);    
                    }
                }
            }

            // Pass two runs after all parts exist, so GetPart can find each source part named by a
            // .rels file.
            foreach (var element in flatOpcDocument.Root.Elements())
            {
                var partName = (string)element.Attribute(pkg + "name");

                if ((string)element.Attribute(pkg + "contentType") != "application/vnd.openxmlformats-package.relationships+xml") continue;


                // "/_rels/.rels" holds package-level relationships, which are attached to the
                // package rather than to a part.
                if (partName == "/_rels/.rels")
                {
                    foreach (var relationshipElement in element.Descendants(relsNameSpace + "Relationship"))
                    {
                        var id = (string)relationshipElement.Attribute(XName.Get("Id"));
                        var relType = (string)relationshipElement.Attribute(XName.Get("Type"));
                        var target = (string)relationshipElement.Attribute(XName.Get("Target"));
                        // Only TargetMode "External" gives an absolute external target; a missing
                        // attribute or any other value gives a relative internal target.
                        if ((string)relationshipElement.Attribute(XName.Get("TargetMode")) == "External")
                        {
                            package.CreateRelationship(new Uri(target, UriKind.Absolute), TargetMode.External, relType, id);
                        }
                        else
                        {
                            package.CreateRelationship(new Uri(target, UriKind.Relative), TargetMode.Internal, relType, id);
                        }
                    }
                }
                else
                {
                    // The source part is derived from the .rels name. For
                    // "/word/_rels/document.xml.rels": sourcePart is "/word", file is
                    // "/document.xml.rels", id is "/document.xml", so GetPart looks up
                    // "/word/document.xml".
                    var sourcePart = partName.Substring(0, partName.IndexOf("/_rels/", StringComparison.Ordinal));
                    var file = partName.Substring(partName.LastIndexOf('/'));
                    var id = file.Substring(0, file.IndexOf(".rels", StringComparison.Ordinal));
                    // Package.GetPart throws if no part with that URI was created in pass one.
                    var part = package.GetPart(new Uri(sourcePart + id, UriKind.Relative));
                    foreach (var relationshipElement in element.Descendants(relsNameSpace + "Relationship"))
                    {
                        var sid = (string)relationshipElement.Attribute(XName.Get("Id"));
                        var relType = (string)relationshipElement.Attribute(XName.Get("Type"));
                        var target = (string)relationshipElement.Attribute(XName.Get("Target"));
                        if ((string)relationshipElement.Attribute(XName.Get("TargetMode")) == "External")
                        {
                            part.CreateRelationship(new Uri(target, UriKind.Absolute), TargetMode.External, relType, sid);
                        }
                        else
                        {
                            part.CreateRelationship(new Uri(target, UriKind.Relative), TargetMode.Internal, relType, sid);
                        }
                    }
                }
            }
        }
    }
}
