namespace Cyledex.AX.Documents.Pdf.Properties
{
    using System.Xml.Linq;

    /// <summary>
    /// XMP vocabulary: namespaces, prefixes and element and attribute names used in XMP metadata packets.
    /// </summary>
    public static class DocPdfXmpVocabulary
    {
        /// <summary>XMP meta element fully qualified name {adobe:ns:meta/}xmpmeta.</summary>
        public static readonly XName XmpMetaElement = Namespace.X + "xmpmeta";

        /// <summary>
        /// Returns the canonical XML namespace prefix used in XMP packets for the given URI.
        /// </summary>
        /// <remarks>
        /// Prefixes follow the constants in <see cref="Prefix"/> (for example <c>dc</c>, <c>rdf</c>, <c>xmpMM</c>).
        /// Unknown namespaces return <c>ns</c>.
        /// </remarks>
        /// <param name="namespaceUri">XML namespace name, or <see langword="null" /> to return the fallback <c>ns</c> prefix.</param>
        public static string MatchPrefix(string? namespaceUri)
        {
            return namespaceUri switch
            {
                // Core XMP
                "adobe:ns:meta/" => Prefix.X,
                "http://www.w3.org/1999/02/22-rdf-syntax-ns#" => Prefix.Rdf,

                // Standard XMP schemas
                "http://purl.org/dc/elements/1.1/" => Prefix.Dc,
                "http://ns.adobe.com/xap/1.0/" => Prefix.Xmp,
                "http://ns.adobe.com/xap/1.0/mm/" => Prefix.XmpMM,
                "http://ns.adobe.com/xap/1.0/rights/" => Prefix.XmpRights,
                "http://ns.adobe.com/pdf/1.3/" => Prefix.Pdf,
                "http://ns.adobe.com/pdfx/1.3/" => Prefix.Pdfx,
                "http://ns.adobe.com/xap/1.0/t/pg/" => Prefix.XmpTPg,
                "http://ns.adobe.com/xap/1.0/bj/" => Prefix.XmpBJ,
                "http://ns.adobe.com/xap/1.0/g/" => Prefix.XmpG,
                "http://ns.adobe.com/xap/1.0/g/img/" => Prefix.XmpGImg,
                "http://ns.adobe.com/xmp/note/" => Prefix.XmpNote,

                // PDF/A and PDF/UA
                "http://www.aiim.org/pdfa/ns/id/" => Prefix.PdfAId,
                "http://www.aiim.org/pdfua/ns/id/" => Prefix.PdfUAId,

                // PDF/A schema extensions
                "http://www.aiim.org/pdfa/ns/extension/" => Prefix.PdfAExtension,
                "http://www.aiim.org/pdfa/ns/field#" => Prefix.PdfAField,
                "http://www.aiim.org/pdfa/ns/schema#" => Prefix.PdfASchema,
                "http://www.aiim.org/pdfa/ns/property#" => Prefix.PdfAProperty,
                "http://www.aiim.org/pdfa/ns/type#" => Prefix.PdfAType,

                // XMP resource events and refs
                "http://ns.adobe.com/xap/1.0/sType/ResourceEvent#" => Prefix.StEvt,
                "http://ns.adobe.com/xap/1.0/sType/ResourceRef#" => Prefix.StRef,

                // Fallback
                _ => "ns",
            };
        }

        /// <summary>
        /// Returns the canonical XML namespace prefix used in XMP packets for the given URI.
        /// </summary>
        /// <remarks>
        /// Prefixes follow the constants in <see cref="Prefix"/> (for example <c>dc</c>, <c>rdf</c>, <c>xmpMM</c>).
        /// Unknown namespaces return <c>ns</c>.
        /// </remarks>
        /// <param name="namespace">XML namespace, or <see langword="null" /> to return the fallback <c>ns</c> prefix.</param>
        public static string MatchPrefix(XNamespace? @namespace) => MatchPrefix(@namespace?.NamespaceName);

        /// <summary>
        /// XML namespaces for XMP schemas.
        /// </summary>
        public static class Namespace
        {
            /// <summary>XMP meta element namespace.</summary>
            public static readonly XNamespace X = "adobe:ns:meta/";

            /// <summary>RDF namespace.</summary>
            public static readonly XNamespace Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";

            /// <summary>Dublin Core elements namespace.</summary>
            public static readonly XNamespace Dc = "http://purl.org/dc/elements/1.1/";

            /// <summary>XMP basic schema namespace.</summary>
            public static readonly XNamespace Xmp = "http://ns.adobe.com/xap/1.0/";

            /// <summary>XMP media management schema namespace.</summary>
            public static readonly XNamespace XmpMM = "http://ns.adobe.com/xap/1.0/mm/";

            /// <summary>XMP rights management schema namespace.</summary>
            public static readonly XNamespace XmpRights = "http://ns.adobe.com/xap/1.0/rights/";

            /// <summary>Adobe PDF schema namespace for general PDF metadata.</summary>
            public static readonly XNamespace Pdf = "http://ns.adobe.com/pdf/1.3/";

            /// <summary>Adobe PDF/X namespace.</summary>
            public static readonly XNamespace Pdfx = "http://ns.adobe.com/pdfx/1.3/";

            /// <summary>XMP paged-text schema namespace.</summary>
            public static readonly XNamespace XmpTPg = "http://ns.adobe.com/xap/1.0/t/pg/";

            /// <summary>XMP job management schema namespace.</summary>
            public static readonly XNamespace XmpBJ = "http://ns.adobe.com/xap/1.0/bj/";

            /// <summary>XMP graphics schema namespace.</summary>
            public static readonly XNamespace XmpG = "http://ns.adobe.com/xap/1.0/g/";

            /// <summary>XMP graphics image schema namespace.</summary>
            public static readonly XNamespace XmpGImg = "http://ns.adobe.com/xap/1.0/g/img/";

            /// <summary>XMP notes schema namespace.</summary>
            public static readonly XNamespace XmpNote = "http://ns.adobe.com/xmp/note/";

            /// <summary>PDF/A identification schema namespace.</summary>
            public static readonly XNamespace PdfAId = "http://www.aiim.org/pdfa/ns/id/";

            /// <summary>PDF/UA identification schema namespace.</summary>
            public static readonly XNamespace PdfUAId = "http://www.aiim.org/pdfua/ns/id/";

            /// <summary>PDF/A extension schema namespace.</summary>
            public static readonly XNamespace PdfAExtension = "http://www.aiim.org/pdfa/ns/extension/";

            /// <summary>PDF/A extension field namespace.</summary>
            public static readonly XNamespace PdfAField = "http://www.aiim.org/pdfa/ns/field#";

            /// <summary>PDF/A extension schema namespace.</summary>
            public static readonly XNamespace PdfASchema = "http://www.aiim.org/pdfa/ns/schema#";

            /// <summary>PDF/A extension property namespace.</summary>
            public static readonly XNamespace PdfAProperty = "http://www.aiim.org/pdfa/ns/property#";

            /// <summary>PDF/A extension value type namespace.</summary>
            public static readonly XNamespace PdfAType = "http://www.aiim.org/pdfa/ns/type#";

            /// <summary>XMP resource event namespace.</summary>
            public static readonly XNamespace StEvt = "http://ns.adobe.com/xap/1.0/sType/ResourceEvent#";

            /// <summary>XMP resource reference namespace.</summary>
            public static readonly XNamespace StRef = "http://ns.adobe.com/xap/1.0/sType/ResourceRef#";
        }

        /// <summary>
        /// These are the usual short prefixes, one per member of Namespace, with the same member
        /// names, and MatchPrefix returns exactly these strings. Keep the three in step. They are
        /// declared const, so the compiler copies each value into every assembly that uses it.
        /// Changing one here only takes effect in other assemblies after they are rebuilt. Case is
        /// part of the prefix: "xmpMM" and "xmpmm" are different prefixes. The value of a prefix
        /// never changes which namespace an XName belongs to. It only controls the text written
        /// before the colon when an xmlns declaration with that prefix is in scope.
        /// </summary>
        public static class Prefix
        {
            /// <summary>XMP meta element namespace.</summary>
            public const string X = "x";

            /// <summary>RDF namespace.</summary>
            public const string Rdf = "rdf";

            /// <summary>Dublin Core elements namespace.</summary>
            public const string Dc = "dc";

            /// <summary>XMP basic schema namespace.</summary>
            public const string Xmp = "xmp";

            /// <summary>XMP media management schema namespace.</summary>
            public const string XmpMM = "xmpMM";

            /// <summary>XMP rights management schema namespace.</summary>
            public const string XmpRights = "xmpRights";

            /// <summary>Adobe PDF schema namespace for general PDF metadata.</summary>
            public const string Pdf = "pdf";

            /// <summary>Adobe PDF/X namespace.</summary>
            public const string Pdfx = "pdfx";

            /// <summary>XMP paged-text schema namespace.</summary>
            public const string XmpTPg = "xmpTPg";

            /// <summary>XMP job management schema namespace.</summary>
            public const string XmpBJ = "xmpBJ";

            /// <summary>XMP graphics schema namespace.</summary>
            public const string XmpG = "xmpG";

            /// <summary>XMP graphics image schema namespace.</summary>
            public const string XmpGImg = "xmpGImg";

            /// <summary>XMP notes schema namespace.</summary>
            public const string XmpNote = "xmpNote";

            /// <summary>PDF/A identification schema namespace.</summary>
            public const string PdfAId = "pdfaid";

            /// <summary>PDF/UA identification schema namespace.</summary>
            public const string PdfUAId = "pdfuaid";

            /// <summary>PDF/A extension schema namespace.</summary>
            public const string PdfAExtension = "pdfaExtension";

            /// <summary>PDF/A extension field namespace.</summary>
            public const string PdfAField = "pdfaField";

            /// <summary>PDF/A extension schema namespace.</summary>
            public const string PdfASchema = "pdfaSchema";

            /// <summary>PDF/A extension property namespace.</summary>
            public const string PdfAProperty = "pdfaProperty";

            /// <summary>PDF/A extension value type namespace.</summary>
            public const string PdfAType = "pdfaType";

            /// <summary>XMP resource event namespace.</summary>
            public const string StEvt = "stEvt";

            /// <summary>XMP resource reference namespace.</summary>
            public const string StRef = "stRef";
        }

        /// <summary>
        /// XNamespace.Xmlns + "x" is the attribute name written out as xmlns:x. Adding it with the
        /// namespace URI as its value, for example new XAttribute(X, Namespace.X.NamespaceName),
        /// makes LINQ to XML write elements in that namespace as x:xmpmeta. If no declaration is in
        /// scope for a namespace, LINQ to XML makes up a prefix of its own when it saves the
        /// document. Only the x and rdf declarations are predefined here. For other schemas,
        /// declarations can be built the same way from the Prefix constant that MatchPrefix
        /// returns.
        /// </summary>
        public static class XmlNsAttributes
        {
            /// <summary>The XML x namespace attribute.</summary>
            public static readonly XName X = XNamespace.Xmlns + "x";

            /// <summary>The XML rdf namespace attribute.</summary>
            public static readonly XName Rdf = XNamespace.Xmlns + "rdf";
        }

        /// <summary>
        /// The xmptk attribute is in the x namespace, so its name has to be built from Namespace.X.
        /// An unqualified "xmptk" would be a different attribute that readers looking for x:xmptk
        /// do not find. Writing it as x:xmptk needs the xmlns:x declaration to be in scope.
        /// </summary>
        public static class XAttributes
        {
            /// <summary>The <c>x</c>:<c>xmptk</c> attribute.</summary>
            public static readonly XName Xmptk = Namespace.X + "xmptk";
        }

        /// <summary>
        /// XNamespace.Xml is the predefined xml namespace. Its prefix is fixed by the XML standard
        /// and never needs an xmlns declaration, so xml:lang can be written on any element without
        /// one.
        /// </summary>
        public static class XmlAttributes
        {
            /// <summary>The xml <c>lang</c> attribute.</summary>
            public static readonly XName Lang = XNamespace.Xml + "lang";
        }

        /// <summary>
        /// RDF attribute names are case-sensitive and mix their casing: "ID" is all capitals, while
        /// "nodeID" and "parseType" are camel case. Each one has to be looked up and written in the
        /// rdf namespace. An unqualified "about" is a different XName and does not match rdf:about.
        /// </summary>
        public static class RdfAttributes
        {
            /// <summary>The <c>rdf:ID</c> attribute.</summary>
            public static readonly XName Id = Namespace.Rdf + "ID";

            /// <summary>The <c>rdf:nodeID</c> attribute. This is an alternative to <c>rdf:ID</c> that can be used when no URI is available to identify the node.</summary>
            public static readonly XName NodeID = Namespace.Rdf + "nodeID";

            /// <summary>The <c>rdf:about</c> attribute.</summary>
            public static readonly XName About = Namespace.Rdf + "about";

            /// <summary>The <c>rdf:parseType</c> attribute.</summary>
            public static readonly XName ParseType = Namespace.Rdf + "parseType";

            /// <summary>The <c>rdf:resource</c> attribute.</summary>
            public static readonly XName Resource = Namespace.Rdf + "resource";

            /// <summary>The <c>rdf:datatype</c> attribute.</summary>
            public static readonly XName Datatype = Namespace.Rdf + "datatype";
        }

        /// <summary>
        /// RDF element names are case-sensitive. The root is "RDF" in capitals, while the list item
        /// is "li" in lower case. Each name is built from Namespace.Rdf so that it compares equal
        /// to elements parsed from an existing packet.
        /// </summary>
        public static class RdfElements
        {
            /// <summary>The <c>rdf:RDF</c> element.</summary>
            public static readonly XName RDF = Namespace.Rdf + "RDF";

            /// <summary>The <c>rdf:Description</c> element.</summary>
            public static readonly XName Description = Namespace.Rdf + "Description";

            /// <summary>The <c>rdf:Seq</c> element.</summary>
            public static readonly XName Seq = Namespace.Rdf + "Seq";

            /// <summary>The <c>rdf:Bag</c> element.</summary>
            public static readonly XName Bag = Namespace.Rdf + "Bag";

            /// <summary>The <c>rdf:Alt</c> element.</summary>
            public static readonly XName Alt = Namespace.Rdf + "Alt";

            /// <summary>The <c>rdf:li</c> element.</summary>
            public static readonly XName Li = Namespace.Rdf + "li";
        }

        /// <summary>
        /// Dublin Core elements.
        /// </summary>
        public static class DcElements
        {
            /// <summary>The <c>dc:title</c> element.</summary>
            public static readonly XName Title = Namespace.Dc + "title";

            /// <summary>The <c>dc:creator</c> element.</summary>
            public static readonly XName Creator = Namespace.Dc + "creator";

            /// <summary>The <c>dc:subject</c> element.</summary>
            public static readonly XName Subject = Namespace.Dc + "subject";

            /// <summary>The <c>dc:description</c> element.</summary>
            public static readonly XName Description = Namespace.Dc + "description";

            /// <summary>The <c>dc:publisher</c> element.</summary>
            public static readonly XName Publisher = Namespace.Dc + "publisher";

            /// <summary>The <c>dc:contributor</c> element.</summary>
            public static readonly XName Contributor = Namespace.Dc + "contributor";

            /// <summary>The <c>dc:type</c> element.</summary>
            public static readonly XName Type = Namespace.Dc + "type";

            /// <summary>The <c>dc:format</c> element.</summary>
            public static readonly XName Format = Namespace.Dc + "format";

            /// <summary>The <c>dc:identifier</c> element.</summary>
            public static readonly XName Identifier = Namespace.Dc + "identifier";

            /// <summary>The <c>dc:language</c> element.</summary>
            public static readonly XName Language = Namespace.Dc + "language";

            /// <summary>The <c>dc:coverage</c> element.</summary>
            public static readonly XName Coverage = Namespace.Dc + "coverage";

            /// <summary>The <c>dc:rights</c> element.</summary>
            public static readonly XName Rights = Namespace.Dc + "rights";

            /// <summary>The <c>dc:date</c> element.</summary>
            public static readonly XName Date = Namespace.Dc + "date";
        }

        /// <summary>
        /// PDF (Adobe PDF schema) elements.
        /// </summary>
        public static class PdfElements
        {
            /// <summary>The <c>pdf:Producer</c> element.</summary>
            public static readonly XName Producer = Namespace.Pdf + "Producer";

            /// <summary>The <c>pdf:Keywords</c> element.</summary>
            public static readonly XName Keywords = Namespace.Pdf + "Keywords";

            /// <summary>The <c>pdf:PDFVersion</c> element.</summary>
            public static readonly XName PDFVersion = Namespace.Pdf + "PDFVersion";

            /// <summary>The <c>pdf:Trapped</c> element.</summary>
            public static readonly XName Trapped = Namespace.Pdf + "Trapped";
        }

        /// <summary>
        /// <c>xmp:*</c> elements.
        /// </summary>
        public static class XmpElements
        {
            /// <summary>The <c>xmp:CreateDate</c> element.</summary>
            public static readonly XName CreateDate = Namespace.Xmp + "CreateDate";

            /// <summary>The <c>xmp:ModifyDate</c> element.</summary>
            public static readonly XName ModifyDate = Namespace.Xmp + "ModifyDate";

            /// <summary>The <c>xmp:MetadataDate</c> element.</summary>
            public static readonly XName MetadataDate = Namespace.Xmp + "MetadataDate";

            /// <summary>The <c>xmp:CreatorTool</c> element.</summary>
            public static readonly XName CreatorTool = Namespace.Xmp + "CreatorTool";

            /// <summary>The <c>xmp:Label</c> element.</summary>
            public static readonly XName Label = Namespace.Xmp + "Label";

            /// <summary>The <c>xmp:Rating</c> element.</summary>
            public static readonly XName Rating = Namespace.Xmp + "Rating";

            /// <summary>The <c>xmp:BaseURL</c> element.</summary>
            public static readonly XName BaseURL = Namespace.Xmp + "BaseURL";

            /// <summary>The <c>xmp:Identifier</c> element.</summary>
            public static readonly XName Identifier = Namespace.Xmp + "Identifier";

            /// <summary>The <c>xmp:Nickname</c> element.</summary>
            public static readonly XName Nickname = Namespace.Xmp + "Nickname";

            /// <summary>The <c>xmp:Thumbnails</c> element.</summary>
            public static readonly XName Thumbnails = Namespace.Xmp + "Thumbnails";
        }

        /// <summary>
        /// <c>xmpMM:*</c> elements (XMP media management).
        /// </summary>
        public static class XmpMMElements
        {
            /// <summary>The <c>xmpMM:DocumentID</c> element.</summary>
            public static readonly XName DocumentID = Namespace.XmpMM + "DocumentID";

            /// <summary>The <c>xmpMM:InstanceID</c> element.</summary>
            public static readonly XName InstanceID = Namespace.XmpMM + "InstanceID";

            /// <summary>The <c>xmpMM:VersionID</c> element.</summary>
            public static readonly XName VersionID = Namespace.XmpMM + "VersionID";

            /// <summary>The <c>xmpMM:RenditionClass</c> element.</summary>
            public static readonly XName RenditionClass = Namespace.XmpMM + "RenditionClass";

            /// <summary>The <c>xmpMM:History</c> element.</summary>
            public static readonly XName History = Namespace.XmpMM + "History";

            /// <summary>The <c>xmpMM:OriginalDocumentID</c> element.</summary>
            public static readonly XName OriginalDocumentID = Namespace.XmpMM + "OriginalDocumentID";

            /// <summary>The <c>xmpMM:DerivedFrom</c> element.</summary>
            public static readonly XName DerivedFrom = Namespace.XmpMM + "DerivedFrom";

            /// <summary>The <c>xmpMM:Ingredients</c> element.</summary>
            public static readonly XName Ingredients = Namespace.XmpMM + "Ingredients";

            /// <summary>The <c>xmpMM:ManagedFrom</c> element.</summary>
            public static readonly XName ManagedFrom = Namespace.XmpMM + "ManagedFrom";

            /// <summary>The <c>xmpMM:Manager</c> element.</summary>
            public static readonly XName Manager = Namespace.XmpMM + "Manager";

            /// <summary>The <c>xmpMM:ManagerVariant</c> element.</summary>
            public static readonly XName ManagerVariant = Namespace.XmpMM + "ManagerVariant";

            /// <summary>The <c>xmpMM:ManageTo</c> element.</summary>
            public static readonly XName ManageTo = Namespace.XmpMM + "ManageTo";

            /// <summary>The <c>xmpMM:ManageUI</c> element.</summary>
            public static readonly XName ManageUI = Namespace.XmpMM + "ManageUI";

            /// <summary>The <c>xmpMM:Versions</c> element.</summary>
            public static readonly XName Versions = Namespace.XmpMM + "Versions";

            /// <summary>The <c>xmpMM:LastURL</c> element.</summary>
            public static readonly XName LastURL = Namespace.XmpMM + "LastURL";

            /// <summary>The <c>xmpMM:RenditionParams</c> element.</summary>
            public static readonly XName RenditionParams = Namespace.XmpMM + "RenditionParams";
        }

        /// <summary>
        /// <c>xmpRights:*</c> elements (XMP rights management).
        /// </summary>
        public static class XmpRightsElements
        {
            /// <summary>The <c>xmpRights:Marked</c> element.</summary>
            public static readonly XName Marked = Namespace.XmpRights + "Marked";

            /// <summary>The <c>xmpRights:Owner</c> element.</summary>
            public static readonly XName Owner = Namespace.XmpRights + "Owner";

            /// <summary>The <c>xmpRights:WebStatement</c> element.</summary>
            public static readonly XName WebStatement = Namespace.XmpRights + "WebStatement";

            /// <summary>The <c>xmpRights:UsageTerms</c> element.</summary>
            public static readonly XName UsageTerms = Namespace.XmpRights + "UsageTerms";

            /// <summary>The <c>xmpRights:Certificate</c> element.</summary>
            public static readonly XName Certificate = Namespace.XmpRights + "Certificate";
        }

        /// <summary>
        /// <c>xmpTPg:*</c> elements (paged-text schema for page count and colorant metadata).
        /// </summary>
        public static class XmpTPgElements
        {
            /// <summary>The <c>xmpTPg:NPages</c> element.</summary>
            public static readonly XName NPages = Namespace.XmpTPg + "NPages";

            /// <summary>The <c>xmpTPg:Fonts</c> element.</summary>
            public static readonly XName Fonts = Namespace.XmpTPg + "Fonts";

            /// <summary>The <c>xmpTPg:PlateNames</c> element.</summary>
            public static readonly XName PlateNames = Namespace.XmpTPg + "PlateNames";
        }

        /// <summary>
        /// <c>xmpBJ:*</c> elements (XMP job management schema).
        /// </summary>
        public static class XmpBJElements
        {
            /// <summary>The <c>xmpBJ:JobRef</c> element.</summary>
            public static readonly XName JobRef = Namespace.XmpBJ + "JobRef";
        }

        /// <summary>
        /// PDF/A-related elements.
        /// </summary>
        public static class PdfAIdElements
        {
            /// <summary><c>pdfaid:part</c> element.</summary>
            public static readonly XName Part = Namespace.PdfAId + "part";

            /// <summary><c>pdfaid:conformance</c> element.</summary>
            public static readonly XName Conformance = Namespace.PdfAId + "conformance";
        }

        /// <summary>
        /// PDF/UA identification schema elements.
        /// </summary>
        public static class PdfUAIdElements
        {
            /// <summary><c>pdfuaid:part</c> element — PDF/UA part number (for example <c>1</c> or <c>2</c>).</summary>
            public static readonly XName Part = Namespace.PdfUAId + "part";
        }

        /// <summary>
        /// PDF/A extension schema declaration elements.
        /// </summary>
        public static class PdfAExtensionElements
        {
            /// <summary>The <c>pdfaExtension:schemas</c> element.</summary>
            public static readonly XName Schemas = Namespace.PdfAExtension + "schemas";
        }

        /// <summary>
        /// PDF/A value type field descriptor elements.
        /// </summary>
        public static class PdfAFieldElements
        {
            /// <summary>The <c>pdfaField:name</c> element.</summary>
            public static readonly XName Name = Namespace.PdfAField + "name";

            /// <summary>The <c>pdfaField:valueType</c> element.</summary>
            public static readonly XName ValueType = Namespace.PdfAField + "valueType";

            /// <summary>The <c>pdfaField:description</c> element.</summary>
            public static readonly XName Description = Namespace.PdfAField + "description";
        }

        /// <summary>
        /// PDF/A schema descriptor elements.
        /// </summary>
        public static class PdfASchemaElements
        {
            /// <summary>The <c>pdfaSchema:schema</c> element.</summary>
            public static readonly XName Schema = Namespace.PdfASchema + "schema";

            /// <summary>The <c>pdfaSchema:namespaceURI</c> element.</summary>
            public static readonly XName NamespaceURI = Namespace.PdfASchema + "namespaceURI";

            /// <summary>The <c>pdfaSchema:prefix</c> element.</summary>
            public static readonly XName Prefix = Namespace.PdfASchema + "prefix";

            /// <summary>The <c>pdfaSchema:property</c> element.</summary>
            public static readonly XName Property = Namespace.PdfASchema + "property";

            /// <summary>The <c>pdfaSchema:valueType</c> element.</summary>
            public static readonly XName ValueType = Namespace.PdfASchema + "valueType";
        }

        /// <summary>
        /// PDF/A property descriptor elements.
        /// </summary>
        public static class PdfAPropertyElements
        {
            /// <summary>The <c>pdfaProperty:name</c> element.</summary>
            public static readonly XName Name = Namespace.PdfAProperty + "name";

            /// <summary>The <c>pdfaProperty:valueType</c> element.</summary>
            public static readonly XName ValueType = Namespace.PdfAProperty + "valueType";

            /// <summary>The <c>pdfaProperty:category</c> element.</summary>
            public static readonly XName Category = Namespace.PdfAProperty + "category";

            /// <summary>The <c>pdfaProperty:description</c> element.</summary>
            public static readonly XName Description = Namespace.PdfAProperty + "description";
        }

        /// <summary>
        /// PDF/A value type descriptor elements.
        /// </summary>
        public static class PdfATypeElements
        {
            /// <summary>The <c>pdfaType:type</c> element.</summary>
            public static readonly XName Type = Namespace.PdfAType + "type";

            /// <summary>The <c>pdfaType:namespaceURI</c> element.</summary>
            public static readonly XName NamespaceURI = Namespace.PdfAType + "namespaceURI";

            /// <summary>The <c>pdfaType:prefix</c> element.</summary>
            public static readonly XName Prefix = Namespace.PdfAType + "prefix";

            /// <summary>The <c>pdfaType:description</c> element.</summary>
            public static readonly XName Description = Namespace.PdfAType + "description";

            /// <summary>The <c>pdfaType:field</c> element.</summary>
            public static readonly XName Field = Namespace.PdfAType + "field";
        }

        /// <summary>
        /// XMP resource event schema elements.
        /// </summary>
        public static class StEvtElements
        {
            /// <summary>The <c>stEvt:action</c> element.</summary>
            public static readonly XName Action = Namespace.StEvt + "action";

            /// <summary>The <c>stEvt:instanceID</c> element.</summary>
            public static readonly XName InstanceID = Namespace.StEvt + "instanceID";

            /// <summary>The <c>stEvt:when</c> element.</summary>
            public static readonly XName When = Namespace.StEvt + "when";

            /// <summary>The <c>stEvt:softwareAgent</c> element.</summary>
            public static readonly XName SoftwareAgent = Namespace.StEvt + "softwareAgent";

            /// <summary>The <c>stEvt:changed</c> element.</summary>
            public static readonly XName Changed = Namespace.StEvt + "changed";
        }

        /// <summary>
        /// XMP resource reference schema elements.
        /// </summary>
        public static class StRefElements
        {
            /// <summary>The <c>stRef:documentID</c> element.</summary>
            public static readonly XName DocumentID = Namespace.StRef + "documentID";

            /// <summary>The <c>stRef:versionID</c> element.</summary>
            public static readonly XName VersionID = Namespace.StRef + "versionID";

            /// <summary>The <c>stRef:renditionClass</c> element.</summary>
            public static readonly XName RenditionClass = Namespace.StRef + "renditionClass";

            /// <summary>The <c>stRef:renditionParams</c> element.</summary>
            public static readonly XName RenditionParams = Namespace.StRef + "renditionParams";

            /// <summary>The <c>stRef:manager</c> element.</summary>
            public static readonly XName Manager = Namespace.StRef + "manager";

            /// <summary>The <c>stRef:manageTo</c> element.</summary>
            public static readonly XName ManageTo = Namespace.StRef + "manageTo";

            /// <summary>The <c>stRef:manageUI</c> element.</summary>
            public static readonly XName ManageUI = Namespace.StRef + "manageUI";

            /// <summary>The <c>stRef:managerVariant</c> element.</summary>
            public static readonly XName ManagerVariant = Namespace.StRef + "managerVariant";

            /// <summary>The <c>stRef:alternatePaths</c> element.</summary>
            public static readonly XName AlternatePaths = Namespace.StRef + "alternatePaths";

            /// <summary>The <c>stRef:fromPart</c> element.</summary>
            public static readonly XName FromPart = Namespace.StRef + "fromPart";

            /// <summary>The <c>stRef:toPart</c> element.</summary>
            public static readonly XName ToPart = Namespace.StRef + "toPart";

            /// <summary>The <c>stRef:partMapping</c> element.</summary>
            public static readonly XName PartMapping = Namespace.StRef + "partMapping";

            /// <summary>The <c>stRef:maskMarkers</c> element.</summary>
            public static readonly XName MaskMarkers = Namespace.StRef + "maskMarkers";
        }

        /// <summary>
        /// XMP notes schema elements.
        /// </summary>
        public static class XmpNoteElements
        {
            /// <summary>The <c>xmpNote:HasExtendedXMP</c> element.</summary>
            public static readonly XName HasExtendedXMP = Namespace.XmpNote + "HasExtendedXMP";
        }
    }
}
