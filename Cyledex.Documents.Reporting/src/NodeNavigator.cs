/*
 * Lets System.Xml.XPath query the Document tree by implementing XPathNavigator over it. A position
 * is the current HtmlNode plus an attribute index, where -1 means the node itself. The Move
 * methods change the position or return false without changing it when the target does not exist.
 * Constructors either load a Document through one of its Load overloads or take an existing one;
 * Init then puts the cursor on the document element. Clones share the Document and the name table
 * but keep their own position.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.XPath;

/// <summary>
/// XPathNavigator implementation for the <see cref="Document"/> DOM
/// </summary>
internal sealed class NodeNavigator : XPathNavigator
{
    #region Fields

    /// <summary>
    /// Index into element.Attributes when the cursor is on an attribute, or -1 when it is on
    /// element itself.
    /// </summary>
    private int attributeIx;
    private HtmlNode element;
    /// <summary>
    /// Checked at run time by Trace. Clones start with it false, because the copy constructor does
    /// not copy it.
    /// </summary>
    internal bool traceEnabled;
    /// <summary>
    /// Starts as an empty Document. The constructor taking a Document replaces it, and the copy
    /// constructor shares the original's.
    /// </summary>
    private readonly Document part = new Document();
    /// <summary>
    /// Source of the name, prefix, namespace and base URI strings that the properties return;
    /// clones share it.
    /// </summary>
    private readonly NameTableAdapter whitespaceXmlNameTable = new NameTableAdapter();

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Navigates an empty Document, positioned on its document element.
    /// </summary>
    internal NodeNavigator()
    {
        Init();
    }

    internal NodeNavigator(Document document, HtmlNode element)
    {
        // The node must be non-null and belong to document, or the constructor throws before
        // taking either.
        if (element == null)
        {
            throw new ArgumentNullException(StringResources.GetString(-1953222964));
        }

        if (element.OwnerDocument != document)
        {
            throw new ArgumentException(Document.DocumentDoesNotOwnNode);
        }

        this.part = document;
        // Init runs before element is assigned because it moves the cursor to the document element
        // and resets the attribute index; in the other order the given node would be overwritten.
        this.Init();
        this.element = element;
    }

    /// <summary>
    /// Used by Clone. It copies the position and shares the document and name table, so moving the
    /// copy never moves the original.
    /// </summary>
    private NodeNavigator(NodeNavigator original)
    {
        if (original == null)
        {
            throw new ArgumentNullException(StringResources.GetString(-1953222919));
        }

        this.part = original.part;
        this.element = original.element;
        this.attributeIx = original.attributeIx;
        this.whitespaceXmlNameTable = original.whitespaceXmlNameTable;
    }

    public NodeNavigator(Stream stream)
    {
        // Each loading constructor calls Load first and Init second, so the cursor lands on the
        // loaded content's document element.
        this.part.Load(stream);
        this.Init();
    }

    public NodeNavigator(Stream stream, bool detectEncoding)
    {
        this.part.Load(stream, detectEncoding);
        this.Init();
    }

    public NodeNavigator(Stream stream, Encoding encoding)
    {
        this.part.Load(stream, encoding);
        this.Init();
    }

    public NodeNavigator(Stream stream, Encoding encoding, bool detectEncoding)
    {
        this.part.Load(stream, encoding, detectEncoding);
        this.Init();
    }

    public NodeNavigator(Stream stream, Encoding encoding, bool detectEncoding, int bufferSize)
    {
        this.part.Load(stream, encoding, detectEncoding, bufferSize);
        this.Init();
    }

    public NodeNavigator(TextReader reader)
    {
        this.part.Load(reader);
        this.Init();
    }

    public NodeNavigator(string path)
    {
        this.part.Load(path);
        this.Init();
    }

    public NodeNavigator(string path, bool detectEncoding)
    {
        this.part.Load(path, detectEncoding);
        this.Init();
    }

    public NodeNavigator(string path, Encoding encoding)
    {
        this.part.Load(path, encoding);
        this.Init();
    }

    public NodeNavigator(string path, Encoding encoding, bool detectEncoding)
    {
        this.part.Load(path, encoding, detectEncoding);
        this.Init();
    }

    public NodeNavigator(string path, Encoding encoding, bool detectEncoding, int bufferSize)
    {
        this.part.Load(path, encoding, detectEncoding, bufferSize);
        this.Init();
    }

    #endregion Constructors

    #region Properties

    public override string BaseURI
    {
        get { return whitespaceXmlNameTable.GetOrAdd(String.Empty); }
    }

    public Document GetDocument()
    {
        return this.part;
    }

    public HtmlNode GetCurrent()
    {
        return element;
    }

    public override bool HasAttributes
    {
        get { return element.Attributes.Count > 0; }
    }

    public override bool HasChildren
    {
        get { return element.ChildNodes.Count > 0; }
    }

    public override bool IsEmptyElement
    {
        get { return !HasChildren; }
    }

    public override string LocalName
    {
        get
        {
            // Reads the attribute's name when attributeIx is set, otherwise the node's name; both
            // pass through the name table.
            return this.attributeIx == -1
                        ? this.whitespaceXmlNameTable.GetOrAdd(element.Name)
                        : this.whitespaceXmlNameTable.GetOrAdd(element.Attributes[this.attributeIx].Name);
        }
    }

    public override string Name
    {
        get { return this.whitespaceXmlNameTable.GetOrAdd(this.element.Name); }
    }

    public override string NamespaceURI
    {
        get { return this.whitespaceXmlNameTable.GetOrAdd(String.Empty); }
    }

    public override System.Xml.XmlNameTable NameTable
    {
        get { return this.whitespaceXmlNameTable; }
    }

    public override XPathNodeType NodeType
    {
        get
        {
            // Maps the node kind to an XPath kind. An element with a selected attribute reports
            // Attribute, and any other kind throws NotImplementedException with the kind appended
            // to a resource message.
            switch (element.Type)
            {
                case XmlNodeKind.Comment:
                    return XPathNodeType.Comment;
                case XmlNodeKind.Document:
                    return XPathNodeType.Root;
                case XmlNodeKind.Text:
                    return XPathNodeType.Text;
                case XmlNodeKind.Element:
                    return this.attributeIx == -1 ? XPathNodeType.Element : XPathNodeType.Attribute;
                default:
                    throw new NotImplementedException(StringResources.GetString(-1953222926) + element.Type);
            }
        }
    }

    public override string Prefix
    {
        get { return this.whitespaceXmlNameTable.GetOrAdd(String.Empty); }
    }

    public override string Value
    {
        get
        {
            switch (element.Type)
            {
                case XmlNodeKind.Comment:
                    // A comment node's value is its message text.
                    return ((ErrorMessageException)(object)element).GetMessage();
                case XmlNodeKind.Text:
                    return ((HtmlTextNode)(object)element).Data;
                case XmlNodeKind.Element:
                    // An element's value is the concatenated text of its descendant text nodes.
                    if (this.attributeIx != -1)
                    {
                        return this.element.Attributes[this.attributeIx].Value;
                    }

                    StringBuilder text = new StringBuilder();
                    // Walks a clone so this navigator stays put, and false excludes the element
                    // itself. Text is joined in document order: an element holding "a", then a
                    // child holding "b", yields "ab".
                    foreach (XPathNavigator textNode in this.Clone().SelectDescendants(XPathNodeType.Text, false))
                    {
                        text.Append(textNode.Value);
                    }

                    return text.ToString();
                case XmlNodeKind.Document:
                    return String.Empty;
                default:
                    throw new NotImplementedException(StringResources.GetString(-1953222926) + element.Type);
            }
        }
    }

    public override string XmlLang
    {
        get { return this.whitespaceXmlNameTable.GetOrAdd(String.Empty); }
    }

    #endregion Properties

    #region Methods

    public override XPathNavigator Clone()
    {
        return new NodeNavigator(this);
    }

    /// <summary>
    /// Looks the attribute up by local name only, ignoring namespaceUri, and returns null when it
    /// is absent.
    /// </summary>
    public override string GetAttribute(string localName, string namespaceUri)
    {
        HtmlAttribute attribute = this.element.Attributes.GetAttributeOrNull(localName);
        return attribute == null ? null : attribute.Value;
    }

    public override string GetNamespace(string name)
    {
        return String.Empty;
    }

    /// <summary>
    /// Compares only the node reference, not attributeIx; a navigator of any other type is never at
    /// the same position.
    /// </summary>
    public override bool IsSamePosition(XPathNavigator other)
    {
        NodeNavigator otherAsX = other as NodeNavigator;
        if (otherAsX == null)
        {
            return false;
        }

        return Object.ReferenceEquals(otherAsX.element, this.element);
    }

    public override bool MoveTo(XPathNavigator other)
    {
        NodeNavigator otherAsX = other as NodeNavigator;
        if (otherAsX == null)
        {
            return false;
        }

        // Positions can only be copied between navigators over the same Document instance.
        if (Object.ReferenceEquals(otherAsX.part, this.part))
        {
            this.element = otherAsX.element;
            this.attributeIx = otherAsX.attributeIx;
            return true;
        }

        return false;
    }

    public override bool MoveToAttribute(string localName, string namespaceURI)
    {
        // Matches by name only; namespaceURI is ignored.
        int attrIndex = this.element.Attributes.IndexOf(localName);
        if (attrIndex == -1)
        {
            return false;
        }

        this.attributeIx = attrIndex;
        return true;
    }

    /// <summary>
    /// Goes to the parent's first child. The document root has no parent, so the move fails there.
    /// </summary>
    public override bool MoveToFirst()
    {
        if (this.element.ParentNode == null)
        {
            return false;
        }

        if (this.element.ParentNode.FirstChild == null)
        {
            return false;
        }

        this.element = this.element.ParentNode.FirstChild;
        return true;
    }

    public override bool MoveToFirstAttribute()
    {
        if (!HasAttributes)
        {
            return false;
        }

        this.attributeIx = 0;
        return true;
    }

    public override bool MoveToFirstChild()
    {
        if (!element.HasChildNodes)
        {
            return false;
        }

        this.element = element.ChildNodes[0];
        return true;
    }

    public override bool MoveToFirstNamespace(XPathNamespaceScope namespaceScope)
    {
        //no namespaces in our DOM
        return false;
    }

    public override bool MoveToId(string id)
    {
        // The lookup is delegated to Document.GetNodeById, and a miss leaves the cursor unchanged.
        HtmlNode node = this.part.GetNodeById(id);
        if (node == null)
        {
            return false;
        }

        this.element = node;
        return true;
    }

    public override bool MoveToNamespace(string name)
    {
        //no namespaces in our DOM
        return false;
    }

    public override bool MoveToNext()
    {
        if (this.element.NextSibling == null)
        {
            return false;
        }

        this.element = this.element.NextSibling;
        return true;
    }

    public override bool MoveToNextAttribute()
    {
        // With 3 attributes, index 1 advances to 2 and index 2 returns false. From -1 the test -1
        // >= 2 fails, so the cursor steps onto attribute 0. With no attributes, -1 >= -1 holds and
        // the method returns false.
        if (this.attributeIx >= element.Attributes.Count - 1)
        {
            return false;
        }

        this.attributeIx++;
        return true;
    }

    public override bool MoveToNextNamespace(XPathNamespaceScope namespaceScope)
    {
        //no namespaces in our DOM
        return false;
    }

    public override bool MoveToParent()
    {
        if (this.element.ParentNode == null)
        {
            return false;
        }

        this.element = this.element.ParentNode;
        return true;
    }

    public override bool MoveToPrevious()
    {
        if (this.element.PreviousSibling == null)
        {
            return false;
        }

        this.element = this.element.PreviousSibling;
        return true;
    }

    public override void MoveToRoot()
    {
        // Moves to the document element, the same node Init starts from.
        this.element = this.part.DocumentElement;
    }

    /// <summary>
    /// Calls are removed at compile time unless TRACE is defined where they are made. At run time
    /// traceEnabled must also be set.
    /// </summary>
    [System.Diagnostics.Conditional("TRACE")]
    internal void Trace(object message)
    {
        if (!traceEnabled)
        {
            return;
        }

        // Frame 1 is the caller, so the log names the navigator method that asked for the trace.
        var stackTrace = new System.Diagnostics.StackFrame(1, true);
        string methodName = stackTrace.GetMethod().Name;
        string nodeName = element == null ? StringResources.GetString(-1953222909) : element.Name;
        // A missing node gives a placeholder resource string, a comment gives its message, a
        // document gives nothing and text gives its data. An element gives the OuterHTML of a
        // shallow clone, so its children are left out of the log.
        string value = element == null ? StringResources.GetString(-1953222909) : element.Type == XmlNodeKind.Comment
            ? ((ErrorMessageException)(object)element).GetMessage()
            : element.Type == XmlNodeKind.Document
                ? String.Empty
                : element.Type == XmlNodeKind.Text
                    ? ((HtmlTextNode)(object)element).Data
                    : element.CloneNode(false).OuterHTML;

        Tracer.Write(
            String.Format(StringResources.GetString(-1953222850), this.GetHashCode(), nodeName, this.attributeIx, value, message),
            StringResources.GetString(-1953222830) + methodName);
    }

    /// <summary>
    /// Puts the cursor on the document element with no attribute selected; constructors call it
    /// after the document is in place.
    /// </summary>
    private void Init()
    {
        this.element = this.part.DocumentElement;
        this.attributeIx = -1;
    }

    #endregion Methods
}
