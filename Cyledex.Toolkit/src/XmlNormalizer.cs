/*
 * Normalises whitespace in an XML tree in place. Normalize first strips all comments and every
 * element bearing either of two local names, then walks the tree with the inherited dispatch,
 * rewriting each element's direct text children when it reaches that element. Each regex match is
 * replaced with one separator string or dropped, depending on which named group matched and
 * whether the neighbouring content, found by searching outwards through siblings and ancestors,
 * already begins or ends with whitespace or a separator element.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

internal sealed class XmlNormalizer: XmlVisitor
{
	public XmlNormalizer(XElement element):
			base(element)
	{
	}

	static readonly Regex spaceLineBreakSpaceRegEx= new Regex(
			ResourceStrings2.DecodeString(1197347937), RegexOptions.Compiled);

	public void Normalize()
	{
		// Removal runs before the walk so that boundary searches never treat comments or removed
		// elements as neighbours.
		RemoveComments();
		RemoveSkippedElements();

		VisitNode(GetRootElement());
	}

	protected override void VisitNode(XNode node)
	{
		XElement element= node as XElement;
		if (element != null)
		{
			HandleSpaceLineBreakSpace(element);
		}

		// A non-root node that is no longer attached to the tree is skipped; the root is exempt
		// because it may have no parent.
		if (node != GetRootElement() && node.Parent == null)
		{
			return;
		}

		base.VisitNode(node);
	}

	private void RemoveComments()
	{
		GetRootElement().DescendantNodes().OfType<XComment>().ToList().ForEach(comment => comment.Remove());
	}

	private void RemoveSkippedElements()
	{
		GetRootElement().Descendants().Where(element => element.Name.LocalName == ResourceStrings2.DecodeString(1197347882) || element.Name.LocalName == ResourceStrings2.DecodeString(1197347878)).ToList().ForEach(element => element.Remove());
	}

	private void HandleSpaceLineBreakSpace(XElement element)
	{
		// ToArray takes a snapshot because emptied text nodes are removed during the loop.
		foreach (XNode node in element.Nodes().ToArray())
		{
			XText text= node as XText;
			if (text != null)
			{
				MatchEvaluator substituteLineBreak =
					match =>
					{
						Group space1Group= match.Groups[ResourceStrings2.DecodeString(1197347891)];
						if (space1Group.Success)
						{
							// If this match is the whole text node, it is dropped when either side
							// already has a separator; otherwise it is dropped only when a
							// separator comes before it. In every other case it becomes the
							// separator string.
							return text.Value == space1Group.Value
								? PrecededBySeparator(text) || FollowedBySeparator(text)
										? string.Empty
										: ResourceStrings2.DecodeString(1197405521)
								: PrecededBySeparator(text)
										? string.Empty
										: ResourceStrings2.DecodeString(1197405521);
						}

						Group lineBreakGroup= match.Groups[ResourceStrings2.DecodeString(1197347840)];
						if (lineBreakGroup.Success)
						{
							return ResourceStrings2.DecodeString(1197405521);
						}

						// Dropped only when the following content starts with a separator; a match
						// in which no group succeeded is kept unchanged.
						Group space2Group= match.Groups[ResourceStrings2.DecodeString(1197347859)];
						return space2Group.Success
							? FollowedBySeparator(text)
									? string.Empty
									: ResourceStrings2.DecodeString(1197405521)
							: match.Value;
					};

				text.Value= spaceLineBreakSpaceRegEx.Replace(text.Value, substituteLineBreak);
				if (text.Value == string.Empty)
				{
					text.Remove();
				}
			}
		}
	}

	private bool PrecededBySeparator(XText textNode)
	{
		return FindBoundaryInAncestors(textNode, false) == BoundaryState.Separator;
	}

	private bool FollowedBySeparator(XText textNode)
	{
		return FindBoundaryInAncestors(textNode, true) == BoundaryState.Separator;
	}

	/// <summary>
	/// At each level this searches the siblings in the given direction and then moves up to the
	/// parent; running out of ancestors counts as a separator, so edge whitespace at the very start
	/// or end of the tree is dropped.
	/// </summary>
	private BoundaryState FindBoundaryInAncestors(XNode xNode, bool nextNotPrev)
	{
		for (; xNode != null; xNode= xNode.Parent)
		{
			XNode siblingNode= nextNotPrev
					? xNode.NextNode
					: xNode.PreviousNode;

			if (siblingNode != null)
			{
				BoundaryState result= FindBoundaryInSiblingNodes(siblingNode, nextNotPrev);
				if (result != BoundaryState.Undetermined)
				{
					return result;
				}
			}
		}

		return BoundaryState.Separator;
	}

	private BoundaryState FindBoundaryInSiblingNodes(XNode siblingNode, bool nextNotPrev)
	{
		while (siblingNode != null)
		{
			BoundaryState result= FindBoundaryInSiblingChildNodes(siblingNode, nextNotPrev);
			if (result != BoundaryState.Undetermined)
			{
				return result;
			}

			siblingNode= nextNotPrev
				   ? siblingNode.NextNode
				   : siblingNode.PreviousNode;
		}

		return BoundaryState.Undetermined;
	}

	/// <summary>
	/// Follows the first-child chain (forward) or the last-child chain (backward), where the
	/// nearest character on that side lies, and stops at the first non-element.
	/// </summary>
	private BoundaryState FindBoundaryInSiblingChildNodes(XNode preceedingNode, bool nextNotPrev)
	{
		while (preceedingNode != null)
		{
			BoundaryState result= FindBoundaryInNode(preceedingNode, nextNotPrev);
			if (result != BoundaryState.Undetermined)
			{
				return result;
			}

			if (preceedingNode is XElement)
			{
				preceedingNode= nextNotPrev
					? ((XElement) preceedingNode).FirstNode
					: ((XElement) preceedingNode).LastNode;
			}
			else
			{
				break;
			}
		}

		return BoundaryState.Undetermined;
	}

	/// <summary>
	/// Non-empty text decides by its edge character: whitespace gives Separator, anything else
	/// gives Content. An element without preserved space, or one with the listed name, is a
	/// Separator; everything else is Undetermined, so the search goes on.
	/// </summary>
	private BoundaryState FindBoundaryInNode(XNode xNode, bool nextNotPrev)
	{
		if (xNode is XText textNode)
		{
			if (textNode.Value.Length > 0)
			{
				return nextNotPrev
				? char.IsWhiteSpace(textNode.Value[0])
				   ? BoundaryState.Separator
				   : BoundaryState.Content
				: char.IsWhiteSpace(textNode.Value[textNode.Value.Length - 1])
				   ? BoundaryState.Separator
				   : BoundaryState.Content;
			}

			return BoundaryState.Undetermined;
		}

		if (xNode is XElement element)
		{
			if (!IsSpacePreserved(element))
			{
				return BoundaryState.Separator;
			}

			if (element.Name.LocalName.Equals(ResourceStrings2.DecodeString(1197348281)))
			{
				return BoundaryState.Separator;
			}

			return BoundaryState.Undetermined;
		}

		return BoundaryState.Undetermined;
	}

	private enum BoundaryState
	{
		Separator,
		Undetermined,
		Content
	}
}
