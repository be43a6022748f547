/*
 * Reads template settings from a custom XML part of the Word package and writes them back after
 * generation. Create finds the part whose root element is in the settings namespace and parses it.
 * InitializeFromDocument then fills the generator's data sources and element definitions, keeping
 * a map from each definition key to the XML element it came from. The lookup methods read
 * attributes through that map. SaveDocument removes unresolved definitions from the parsed XML and
 * replaces the part. Alongside sit the XML names for report content, an exception holding an
 * encoding, and an HTML comment node whose text can be overridden.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using DocumentFormat.OpenXml.Packaging;
using Cyledex.Documents.Reporting;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;
// ErrorMessageException is HtmlAgilityPack's comment node (Cyledex.Documents.Reporting holds copies of that library): joined to the package.
using HtmlNode = HtmlAgilityPack.HtmlNode;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;

/// <summary>
/// Each name joins the shared namespace with a local name from StringResources.
/// </summary>
internal static class ReportXmlNames
{
    /// <summary>
    /// Static field initialisers run in text order, so this must stay above the names built from
    /// it.
    /// </summary>
    public static XNamespace ReportNamespace = StringResources.GetString(-1953140110);

    public static XName ItemName = ReportNamespace + StringResources.GetString(-1953140054);
    public static XName ValueName = ReportNamespace + StringResources.GetString(-1953208934);
    public static XName KindName = ReportNamespace + StringResources.GetString(-1953208730);
    public static XName ScopeName = ReportNamespace + StringResources.GetString(-1953206907);
    public static XName SourceName = ReportNamespace + StringResources.GetString(-1953206844);
    public static XName TargetName = ReportNamespace + StringResources.GetString(-1953187593);
    public static XName IdName = ReportNamespace + StringResources.GetString(-1953140008);
    public static XName LabelName = ReportNamespace + StringResources.GetString(-1953140011);
}

/// <summary>
/// Exception carrying an encoding.
/// </summary>
internal sealed class EncodingException : Exception
{
    /// <summary>
    /// Set only by the constructor and returned unchanged by GetEncoding.
    /// </summary>
    private Encoding encoding;

    internal EncodingException(Encoding encoding)
    {
        this.encoding = encoding;
    }

    /// <summary>
    /// Gets the encoding.
    /// </summary>
    internal Encoding GetEncoding()
    {
        return this.encoding;
    }
}

/// <summary>
/// An HTML comment node whose text can be replaced; until a replacement is set, reads fall through
/// to the parsed node.
/// </summary>
internal sealed class ErrorMessageException : HtmlNode
{
    /// <summary>
    /// Null means not overridden. Any non-null value, even an empty string, is returned instead of
    /// the base content, and setting null restores the base content.
    /// </summary>
    private string comment;

    /// <summary>
    /// Creates the node as a Comment type at the given line of the owning document.
    /// </summary>
    internal ErrorMessageException(HtmlDocument document, int lineNumber)
        : base(HtmlAgilityPack.HtmlNodeType.Comment, document, lineNumber)
    {
    }

    /// <summary>
    /// Gives the same result as the InnerHtml getter.
    /// </summary>
    public string GetMessage()
    {
        if (this.comment == null)
            return base.InnerHtml;
        return this.comment;
    }

    public void SetMessage(string value)
    {
        this.comment = value;
    }

    public override string InnerHtml
    {
        get
        {
            if (this.comment == null)
                return base.InnerHtml;
            return this.comment;
        }
        // Writes only the override field and leaves the base node's content as parsed.
        set { this.comment = value; }
    }

    public override string OuterHtml
    {
        get
        {
            if (this.comment == null)
                return base.OuterHtml;
            // Once an override exists, the base OuterHtml is ignored and the text is wrapped
            // between two resource strings.
            return StringResources.GetString(-1953211357) + this.comment + StringResources.GetString(-1953211300);
        }
    }
}

/// <summary>
/// Performs the template load and saves the settings using the custom xml file.
/// </summary>
internal sealed class CustomXmlPartManager
{
    /// <summary>
    /// Parsed copy of the settings part; removals made in SaveDocument happen here and are written
    /// back on save.
    /// </summary>
    private XmlDocument xmlDocument;
    private CustomXmlPart customXmlPart;
    private DocumentGenerator generator;
    /// <summary>
    /// Filled in InitializeFromDocument under the same keys as the generator's elementDefinitions,
    /// so both collections stay aligned.
    /// </summary>
    private Dictionary<string, XmlElement> definitionElements = new Dictionary<string, XmlElement>();
    private Dictionary<string, XmlElement> expressionElements = new Dictionary<string, XmlElement>();

    /// <summary>
    /// Instances come only from Create, which sets the generator first because loading and
    /// initialisation read it.
    /// </summary>
    private CustomXmlPartManager()
    {
    }

    /// <summary>
    /// Gets the document generator for the settings.
    /// </summary>
    public DocumentGenerator GetGenerator()
    {
        return this.generator;
    }

    private void SetGenerator(DocumentGenerator value)
    {
        this.generator = value;
    }

    /// <summary>
    /// Callers must check for null: it is returned when no settings part exists (an error is logged
    /// here) or when InitializeFromDocument fails (it logs its own error).
    /// </summary>
    public static CustomXmlPartManager Create(DocumentGenerator generator)
    {
        CustomXmlPartManager res = new CustomXmlPartManager();
        res.SetGenerator(generator);

        // Get the custom xml parts of the main document.
        res.xmlDocument = res.LoadDocument();
        if (res.xmlDocument == null)
        {
            generator.AddMessage(Severity.Error, StringResources.GetString(-1953189654));
            return null;
        }
        if (!res.InitializeFromDocument())
            return null;

        return res;
    }

    /// <summary>
    /// Gets the custom part which defines the template.
    /// </summary>
    public CustomXmlPart FindCustomXmlPart()
    {
        // Parts are checked in package order, and the first whose root element uses the settings
        // namespace wins; only the start of each part is read.
        foreach (CustomXmlPart part in this.GetGenerator().document.MainDocumentPart.CustomXmlParts)
        {
            using (XmlTextReader reader = new XmlTextReader(part.GetStream(FileMode.Open, FileAccess.Read)))
            {
                // A null resolver stops external entities and DTDs from being fetched while
                // reading.
                reader.XmlResolver = null;
                // MoveToContent skips the declaration, comments and whitespace, so NamespaceURI is
                // that of the root element.
                reader.MoveToContent();
                bool isWordGenerator = reader.NamespaceURI.Equals(StringResources.GetString(-1953189572));
                reader.Close();
                if (isWordGenerator)
                    return part;
            }
        }
        return null;
    }

    /// <summary>
    /// Remove the custom xml part which defines the template.
    /// </summary>
    public void DeleteCustomXmlPart()
    {
        this.GetGenerator().document.MainDocumentPart.DeletePart(FindCustomXmlPart());
    }

    /// <summary>
    /// Loads the document.
    /// </summary>
    private XmlDocument LoadDocument()
    {
        this.customXmlPart = FindCustomXmlPart();
        if (this.customXmlPart != null)
        {
            XmlDocument res = new XmlDocument();
            // As in FindCustomXmlPart, external resources are not resolved while loading.
            res.XmlResolver = null;
            res.Load(this.customXmlPart.GetStream(FileMode.Open, FileAccess.Read));
            return res;
        }
        return null;
    }

    /// <summary>
    /// Saves the document.
    /// </summary>
    public void SaveDocument()
    {
        // Remove the unused elements.
        foreach (ElementDefinitionBase eld in this.GetGenerator().elementDefinitions.Values)
        {
            // Definitions never resolved during generation lose their XML element, so the saved
            // part keeps only resolved ones. The indexer throws KeyNotFoundException for a key not
            // registered during initialisation.
            if (!eld.IsResolved())
            {
                XmlElement elem = definitionElements[eld.GetKey()];
                elem.ParentNode.RemoveChild(elem);
            }
        }

        // Save the document.
        DeleteCustomXmlPart();
        // The old part is removed first, then the edited XML goes into a new part. The stream is
        // rewound because Save leaves it at the end and FeedData reads from the current position.
        using (MemoryStream strm = new MemoryStream())
        {
            this.xmlDocument.Save(strm);
            strm.Position = 0;

            CustomXmlPart part = this.GetGenerator().document.MainDocumentPart.AddCustomXmlPart(CustomXmlPartType.CustomXml);
            part.FeedData(strm);
        }
    }

    /// <summary>
    /// Initializes the Settings from the custom xml file.
    /// </summary>
    private bool InitializeFromDocument()
    {
        // Binds a prefix to the settings namespace so the root XPath can match namespaced
        // elements.
        XmlNamespaceManager manager = new XmlNamespaceManager(this.xmlDocument.NameTable);
        manager.AddNamespace(StringResources.GetString(-1953184323), StringResources.GetString(-1953189572));
        XmlNode rootElement = this.xmlDocument.SelectSingleNode(StringResources.GetString(-1953189559), manager);
        // A missing root is the only case that returns false; later missing sections log errors
        // but still return true.
        if (rootElement == null)
        {
            this.GetGenerator().AddMessage(Severity.Error, StringResources.GetString(-1953189507));
            return false;
        }

        ProcessingMode language;
        string av = XmlValueReader.GetAttribute(rootElement, StringResources.GetString(-1953189425));
        // An absent or empty value means Word. Otherwise Int32.Parse throws on non-numeric text,
        // and the cast has no range check. For example, "" gives Word, which makes the report
        // classic.
        if (String.IsNullOrEmpty(av))
            language = ProcessingMode.Word;
        else
            language = (ProcessingMode)Int32.Parse(av);

        this.GetGenerator().SetIsClassicReport(language == ProcessingMode.Word);

        XmlNodeList dsNodes = rootElement.SelectNodes(StringResources.GetString(-1953189377));
        if (dsNodes != null)
        {
            foreach (XmlNode node in dsNodes)
            {
                Cyledex.Documents.Reporting.Model.Data.DataSourceBase ds = DataSourceFactory.CreateSourceFromXml(node);
                bool isDefault = XmlValueReader.BooleanAttribute(XmlValueReader.GetAttribute(node, StringResources.GetString(-1953189350)));
                // A source flagged as default replaces any earlier default. Other sources are
                // keyed by Name, and Dictionary.Add throws ArgumentException on a repeated name.
                if (isDefault)
                    this.GetGenerator().SetDefaultDataSource(ds);
                else
                    this.GetGenerator().NamedDataSources.Add(ds.Name, ds);
            }
            
            // A classic report with no default source gets a DotNetObject source so generation has
            // one, and an error is still logged.
            if (this.GetGenerator().DefaultDataSource == null && this.GetGenerator().GetIsClassicReport())
            {
                this.GetGenerator().SetDefaultDataSource(DataSourceFactory.CreateSource(DataKind.DotNetObject));
                this.GetGenerator().AddMessage(Severity.Error, StringResources.GetString(-1953189366));
            }
        }
        else
            this.GetGenerator().AddMessage(Severity.Error, StringResources.GetString(-1953189230));

        XmlNodeList defNodes = rootElement.SelectNodes(StringResources.GetString(-1953189111));
        if (defNodes != null)
        {
            foreach (XmlElement eDef in defNodes)
            {
                ElementDefinitionBase eld = ElementDefinitionBase.CreateFromXml(this.GetGenerator(), eDef);
                // A repeated key throws ArgumentException here, before definitionElements is
                // updated.
                this.GetGenerator().elementDefinitions.Add(eld.GetKey(), eld);
                this.definitionElements.Add(eld.GetKey(), eDef);
            }

            // Linking runs as a second pass after all definitions are registered, so a child is
            // found whatever its document order.
            foreach (ElementDefinitionBase eld in this.GetGenerator().elementDefinitions.Values)
                eld.LinkChildren();
        }
        else
            this.GetGenerator().AddMessage(Severity.Error, StringResources.GetString(-1953189058));

        return true;
    }

    /// <summary>
    /// An unknown tag logs a formatted error and returns null instead of throwing.
    /// </summary>
    internal XmlElement GetElement(string tag)
    {
        XmlElement res;
        if (!this.definitionElements.TryGetValue(tag, out res))
        {
            this.GetGenerator().AddMessage(Severity.Error, String.Format(StringResources.GetString(-1953188943), tag));
            return null;
        }
        else 
            return res;
    }

    public XmlElement GetElementNode(string tag, string elementName)
    {
        XmlElement res;
        if (!this.definitionElements.TryGetValue(tag, out res))
        {
            this.GetGenerator().AddMessage(Severity.Error, String.Format(StringResources.GetString(-1953188943), tag));
            return null;
        }
        else
        {
            // elementName is an XPath relative to the definition element; no match gives null, and
            // a match that is not an element makes the cast throw.
            return (XmlElement)res.SelectSingleNode(elementName);
        }
    }

    /// <summary>
    /// Both out values stay null when false is returned, that is, when the tag or child element is
    /// not found.
    /// </summary>
    public bool TryGetAttributes(out string dataKind, out string expression, string tag, string elementName)
    {
        dataKind = null;
        expression = null;
        XmlElement elem = GetElementNode(tag, elementName);
        if (elem == null)
            return false;
        dataKind = XmlValueReader.GetAttribute(elem, StringResources.GetString(-1953183438));
        expression = XmlValueReader.GetAttribute(elem, StringResources.GetString(-1953183455));
        return true;
    }

    public string GetAttribute(string tag, string attributeName)
    {
        // Same as GetAttributeValue with throwIfMissing set to true.
        return GetAttributeValue(tag, attributeName, true);
    }

    public string GetAttributeValue(string tag, string attributeName, bool throwIfMissing)
    {
        XmlElement elem;
        if (!this.definitionElements.TryGetValue(tag, out elem))
        {
            this.GetGenerator().AddMessage(Severity.Error, String.Format(StringResources.GetString(-1953188943), tag));
            return null;
        }
        // An unknown tag logs an error and returns null whatever throwIfMissing is; the flag is
        // passed on to XmlValueReader only for a known element.
        return XmlValueReader.GetAttribute(elem, attributeName, throwIfMissing);
    }
}
