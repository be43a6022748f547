/*
 * Base for walkers over a Document tree. VisitNode sends each node to a virtual method chosen by
 * its kind, and sends elements further by lowercased name through a fixed table of indexes. Most
 * default visit methods just recurse through VisitChildren, so a subclass overrides only the cases
 * it handles and calls VisitChildren where it still wants to descend. By default, text, comments
 * and the index-6 element are dead ends, and indexes 0 to 2 are skipped with their whole subtree.
 * IsInlineNode and IsInlineContent classify nodes against a second name set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Walks the nodes of a <see cref="Document"/> and dispatches each of them to an overridable visit method
/// </summary>
internal abstract class NodeWriterBase
{
    #region Constructors

    /// <summary>
    /// Creates a new Document and fills it from stream before any visiting.
    /// </summary>
    protected NodeWriterBase(Stream stream)
    {
        SetDocument(new Document());
        GetDocument().Load(stream);
    }

    protected NodeWriterBase(Document aDocument)
    {
        SetDocument(aDocument);
    }
    #endregion

    #region Fields

    private Document _document;

    /// <summary>
    /// Element names counted as inline. They are checked with the default case-sensitive comparer
    /// and without lowercasing, so a name matches only with the exact case stored here.
    /// </summary>
    private static readonly HashSet<string> inlineElements = new HashSet<string>
    {
        StringResources.GetString(-1953173984),
        StringResources.GetString(-1953173928),
        StringResources.GetString(-1953173934),
        StringResources.GetString(-1953173942),
        StringResources.GetString(-1953173950),
        StringResources.GetString(-1953173890),
        StringResources.GetString(-1953173911),
        StringResources.GetString(-1953173918),
        StringResources.GetString(-1953173872),
        StringResources.GetString(-1953173875),
        StringResources.GetString(-1953173882),
        StringResources.GetString(-1953173840),
        StringResources.GetString(-1953173845),
        StringResources.GetString(-1953173851),
        StringResources.GetString(-1953173808),
        StringResources.GetString(-1953173811),
        StringResources.GetString(-1953173817),
        StringResources.GetString(-1953173761),
        StringResources.GetString(-1953208951),
        StringResources.GetString(-1953225777),
        StringResources.GetString(-1953173783),
        StringResources.GetString(-1953173789),
        StringResources.GetString(-1953173730),
        StringResources.GetString(-1953225827),
        StringResources.GetString(-1953173738),
        StringResources.GetString(-1953226555),
        StringResources.GetString(-1953226497),
        StringResources.GetString(-1953173757),
        StringResources.GetString(-1953223636),
        StringResources.GetString(-1953173698),
        StringResources.GetString(-1953173718),
        StringResources.GetString(-1953173671)
    };

    /// <summary>
    /// Maps element names to the case numbers in VisitNode; the capacity of 17 equals the entry
    /// count. Lookups lowercase the name first, so a key containing uppercase could never match.
    /// </summary>
    private static readonly Dictionary<string, int> elementIndexes = new Dictionary<string, int>(17)
    {
        { StringResources.GetString(-1953173674), 0 },
        { StringResources.GetString(-1953225827), 1 },
        { StringResources.GetString(-1953206844), 2 },
        { StringResources.GetString(-1953173693), 3 },
        { StringResources.GetString(-1953173636), 4 },
        { StringResources.GetString(-1953209400), 5 },
        { StringResources.GetString(-1953208951), 6 },
        { StringResources.GetString(-1953173984), 7 },
        { StringResources.GetString(-1953173851), 8 },
        { StringResources.GetString(-1953173934), 9 },
        { StringResources.GetString(-1953173942), 10 },
        { StringResources.GetString(-1953210696), 11 },
        { StringResources.GetString(-1953210780), 12 },
        { StringResources.GetString(-1953210730), 13 },
        { StringResources.GetString(-1953210751), 14 },
        { StringResources.GetString(-1953173655), 15 },
        { StringResources.GetString(-1953210771), 16 }
    };

    #endregion

    #region Properties

    public Document GetDocument()
    {
        return _document;
    }

    private void SetDocument(Document aDocument)
    {
        _document = aDocument;
    }

    #endregion

    #region Methods

    protected virtual void VisitNode(HtmlNode aNode)
    {
        switch (aNode.Type)
        {
            case XmlNodeKind.Comment:
                VisitComment((ErrorMessageException)(object)aNode);
                return;
            case XmlNodeKind.Document:
                VisitDocument(aNode);
                return;
            case XmlNodeKind.Text:
                VisitText((HtmlTextNode)(object)aNode);
                return;
            case XmlNodeKind.Element:
                int elementIndex;
                // Lowercases with the current culture before lookup, so Foo, FOO and foo all
                // dispatch alike; names not in the table fall through to VisitElement.
                if (elementIndexes.TryGetValue(aNode.Name.ToLower(), out elementIndex))
                {
                    switch (elementIndex)
                    {
                        // Indexes 0 to 2 return at once, so neither the node nor its descendants
                        // are visited.
                        case 0:
                        case 1:
                        case 2:
                            return;
                        // Indexes 3 and 4 go to VisitDocument, which by default just visits the
                        // children.
                        case 3:
                        case 4:
                            VisitDocument(aNode);
                            return;
                        case 5:
                            VisitElement5(aNode);
                            return;
                        case 6:
                            VisitElement6(aNode);
                            return;
                        // Indexes 7 and 8 share one handler.
                        case 7:
                        case 8:
                            VisitElement7(aNode);
                            return;
                        case 9:
                            VisitElement9(aNode);
                            return;
                        case 10:
                            VisitElement10(aNode);
                            return;
                        case 11:
                            VisitElement11(aNode);
                            return;
                        case 12:
                            VisitElement12(aNode);
                            return;
                        case 13:
                            VisitElement13(aNode);
                            return;
                        case 14:
                            VisitElement14(aNode);
                            return;
                        case 15:
                            VisitElement15(aNode);
                            return;
                        case 16:
                            VisitElement16(aNode);
                            return;
                    }
                }
                // Also reached for any index without a case, though every value from 0 to 16 has
                // one.
                VisitElement(aNode);
                return;
            default:
                // Node kinds other than comment, document, text and element throw.
                throw new Exception(String.Format(StringResources.GetString(-1953173664), aNode.Type));
        }
    }

    protected void VisitChildren(HtmlNode aNode)
    {
        if (aNode.ChildNodes.Count == 0)
            return;

        //we should iterate over elements that are children of input node, not vice versa, because
        // there is possibility that node renderer will remove nodes being iterated, thus breaking 
        // the realtime enumerator. So, we first collect all nodes that should be iterated into an array:
        foreach (HtmlNode childNode in ((IEnumerable<HtmlNode>)aNode.ChildNodes).ToArray())
        {
            // The array is a snapshot, so a child removed during an earlier sibling's visit is
            // still visited, and children added during the loop are not.
            VisitNode(childNode);
        }
    }

    /// <summary>
    /// Empty by default, so comments produce nothing unless this is overridden.
    /// </summary>
    protected virtual void VisitComment(ErrorMessageException aNode)
    {
    }

    /// <summary>
    /// Used for the document node and for element indexes 3 and 4.
    /// </summary>
    protected virtual void VisitDocument(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    /// <summary>
    /// Fallback for elements whose lowercased name is not in elementIndexes; it descends into the
    /// children.
    /// </summary>
    protected virtual void VisitElement(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    protected virtual void VisitElement5(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    /// <summary>
    /// Text is ignored by default.
    /// </summary>
    protected virtual void VisitText(HtmlTextNode aNode)
    {
    }

    /// <summary>
    /// Unlike the other element handlers, this does not call VisitChildren, so by default the
    /// node's subtree is skipped.
    /// </summary>
    protected virtual void VisitElement6(HtmlNode aNode)
    {
    }

    protected virtual void VisitElement7(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    protected virtual void VisitElement9(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    protected virtual void VisitElement10(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    protected virtual void VisitElement11(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    protected virtual void VisitElement12(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    protected virtual void VisitElement13(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    protected virtual void VisitElement15(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    protected virtual void VisitElement14(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    protected virtual void VisitElement16(HtmlNode aNode)
    {
        VisitChildren(aNode);
    }

    /// <summary>
    /// Text nodes always count as inline; elements count only when their name is in inlineElements
    /// with the same case.
    /// </summary>
    protected bool IsInlineNode(HtmlNode aNode)
    {
        if (aNode.Type == XmlNodeKind.Text)
            return true;
        return inlineElements.Contains(aNode.Name);
    }

    /// <summary>
    /// Applies the same test as IsInlineNode.
    /// </summary>
    protected bool IsInlineContent(HtmlNode aNode)
    {
        if (aNode.Type == XmlNodeKind.Text)
            return true;
        return inlineElements.Contains(aNode.Name);
    }

    #endregion
}
