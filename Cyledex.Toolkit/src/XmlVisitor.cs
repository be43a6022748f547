/*
 * Base for walkers over an XML element tree. VisitNode sends text and comments to their own hooks,
 * which do nothing here, ignores other node kinds, and dispatches elements by lower-cased local
 * name to virtual hooks. Most hooks default to visiting the children, so a subclass overrides only
 * what it needs and calls VisitChildren where it still wants recursion. Three names stop the walk
 * at that element, and the leaf and empty-element hooks do not descend.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

internal abstract class XmlVisitor
{
	protected XmlVisitor(XElement element)
	{
		SetRootElement(element);
	}

	public XElement GetRootElement()
	{
		return rootElement;
	}

	private void SetRootElement(XElement element)
	{
		rootElement = element;
	}

	/// <summary>
	/// Set only by the constructor; subclasses reach it through GetRootElement.
	/// </summary>
	XElement rootElement;

	protected virtual void VisitNode(XNode node)
	{
		switch (node.NodeType)
		{
			case XmlNodeType.Text:
				VisitText((XText) node);
				return;
			case XmlNodeType.Comment:
				VisitComment((XComment) node);
				return;
			case XmlNodeType.Element:
				break;
			default:
				return;
		}

		XElement element = (XElement) node;
		// Lower-cased before matching, so "P" reaches the same hook as "p".
		string name = element.Name.LocalName.ToLower();

		// These names skip the element together with its whole subtree; two of them are the names
		// XmlNormalizer removes before its walk.
		if (name == ResourceStrings2.DecodeString(1197459883)
			|| name == ResourceStrings2.DecodeString(1197347878)
			|| name == ResourceStrings2.DecodeString(1197347882))
		{
			return;
		}
		else if (name == ResourceStrings2.DecodeString(1197459878))
		{
			VisitWrapperElement(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197459901))
		{
			VisitInlineElement(element);
		}
		else if (name == "p")
		{
			VisitPlainElement(element);
		}
		else if (name == "a")
		{
			VisitEmptyElementA(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197348281))
		{
			VisitEmptyElementB(element);
		}
		else if (name == "b" || name == ResourceStrings2.DecodeString(1197459848))
		{
			VisitBlockElement(element);
		}
		else if (name == "i")
		{
			VisitListElement(element);
		}
		else if (name == "u")
		{
			VisitTableElement(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197344099))
		{
			VisitLeafElement(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197348900))
		{
			VisitRowElement(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197459858))
		{
			VisitCellElement(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197349056))
		{
			VisitParagraphElement(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197349078) || name == ResourceStrings2.DecodeString(1197349081))
		{
			VisitSectionElement(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197348911))
		{
			VisitNoteElement(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197459845))
		{
			VisitHeadingElement(element);
		}
		else if (name == ResourceStrings2.DecodeString(1197349067))
		{
			VisitQuoteElement(element);
		}
		else
		{
			VisitUnknownElement(element);
		}
	}

	/// <summary>
	/// Dispatches each direct child in document order through VisitNode, so an override of
	/// VisitNode sees every child.
	/// </summary>
	protected void VisitChildren(XElement element)
	{
		foreach (XNode child in element.Nodes())
		{
			VisitNode(child);
		}
	}

	/// <summary>
	/// Takes a ready-made element sequence; each item goes through the same dispatch that a child
	/// node would.
	/// </summary>
	protected void VisitChildren(IEnumerable<XElement> elements)
	{
		foreach (XNode child in elements)
		{
			VisitNode(child);
		}
	}

	protected virtual void VisitComment(XComment comment)
	{
	}

	protected virtual void VisitWrapperElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitUnknownElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitInlineElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitPlainElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitText(XText text)
	{
	}

	protected virtual void VisitEmptyElementA(XElement element)
	{
	}

	protected virtual void VisitEmptyElementB(XElement element)
	{
	}

	protected virtual void VisitBlockElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitListElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitTableElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitLeafElement(XElement element)
	{
	}

	protected virtual void VisitRowElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitCellElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitParagraphElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitSectionElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitHeadingElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitNoteElement(XElement element)
	{
		VisitChildren(element);
	}

	protected virtual void VisitQuoteElement(XElement element)
	{
		VisitChildren(element);
	}

	/// <summary>
	/// A non-element counts as preserved. For an element, the string annotation read through
	/// GetAnnotatedString must equal one of the listed values; any other value, null included,
	/// gives false.
	/// </summary>
	protected bool IsSpacePreserved(XNode node)
	{
		XElement element = node as XElement;
		if (element == null)
		{
			return true;
		}

		string value = XElementExtensions2.GetAnnotatedString(element, bm.cqz);
		return value == ResourceStrings2.DecodeString(1197459948)
			|| value == ResourceStrings2.DecodeString(1197459961)
			|| value == ResourceStrings2.DecodeString(1197459961)
			|| value == ResourceStrings2.DecodeString(1197459916);
	}
}
