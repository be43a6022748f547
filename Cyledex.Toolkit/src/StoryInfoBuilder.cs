/*
 * Walks a Word document's main body and records, as a tree of StoryInfo and ElementInfo nodes,
 * where the template's registered content controls appear. Build runs a single pass in which
 * ProcessElement recurses through the XML. Registered SDTs become ElementInfo nodes, and composite
 * ones are nested through containerStack. Section properties and note references pull header,
 * footer, footnote and endnote parts into child stories of the body. processedElementIds is shared
 * across all stories, so each registered id is recorded once, at its first occurrence in walk
 * order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Cyledex.Toolkit.Reporting.Model;
using Cyledex.Toolkit.Reporting.Word.Model;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

internal sealed class StoryInfoBuilder
{
	private Template template;
	private WordprocessingDocument document;
	private HashSet<string> processedElementIds;
	private StoryInfo storyInfo;
	/// <summary>
	/// sectionIndex, endnoteIndex and footnoteIndex count occurrences in walk order, starting from
	/// zero. Each count becomes the index of the side story created for that occurrence.
	/// </summary>
	private int sectionIndex;
	private int endnoteIndex;
	private int footnoteIndex;
	/// <summary>
	/// Holds the composite elements currently open during the walk, innermost on top. Its depth
	/// tells GetAnchorPosition how far to descend.
	/// </summary>
	private Stack<ElementInfo> containerStack = new Stack<ElementInfo>();

	private StoryInfoBuilder(WordprocessingDocument document, Template template)
	{
		this.template = template;
		this.document = document;
		processedElementIds = new HashSet<string>();
		storyInfo = StoryInfo.Get(BodyStoryIdentifier.Instance);
	}

	public static StoryInfo Build(WordprocessingDocument document, Template template)
	{
		StoryInfoBuilder builder = new StoryInfoBuilder(document, template);
		builder.Run();
		return builder.storyInfo;
	}

	private void Run()
	{
		if (document?.MainDocumentPart?.RootElement == null)
		{
			throw new Exception(ResourceStrings2.DecodeString(1197215490));
		}
		ProcessChildren(document.MainDocumentPart.RootElement, storyInfo);
	}

	private void ProcessSectionProperties(SectionProperties sectionProperties)
	{
		// The anchor is computed once before the loop, so every header and footer of this section
		// shares the same body position. A reference with no Type attribute falls through to the
		// Default kind.
		int currentSection = sectionIndex;
		StoryAnchorPosition anchorPosition = GetAnchorPosition();
		foreach (HeaderFooterReferenceType reference in sectionProperties.Elements<HeaderFooterReferenceType>())
		{
			SideStoryIdentifier identifier;
			if (reference is HeaderReference)
			{
				if (reference.Type != null && reference.Type.Value == HeaderFooterValues.Even)
				{
					identifier = new SideStoryIdentifier(StoryType.HeaderEvenPages, currentSection);
				}
				else if (reference.Type != null && reference.Type.Value == HeaderFooterValues.First)
				{
					identifier = new SideStoryIdentifier(StoryType.HeaderFirstPage, currentSection);
				}
				else
				{
					identifier = new SideStoryIdentifier(StoryType.HeaderDefault, currentSection);
				}
			}
			else if (reference is FooterReference)
			{
				if (reference.Type != null && reference.Type.Value == HeaderFooterValues.Even)
				{
					identifier = new SideStoryIdentifier(StoryType.FooterEvenPages, currentSection);
				}
				else if (reference.Type != null && reference.Type.Value == HeaderFooterValues.First)
				{
					identifier = new SideStoryIdentifier(StoryType.FooterFirstPage, currentSection);
				}
				else
				{
					identifier = new SideStoryIdentifier(StoryType.FooterDefault, currentSection);
				}
			}
			else
			{
				EnumValue<HeaderFooterValues> type = reference?.Type;
				throw new Exception(string.Format(ResourceStrings2.DecodeString(1197215565), reference.GetType(), type != null ? type.InnerText : string.Empty));
			}

			StoryInfo story = StoryInfo.Get(identifier, anchorPosition);
			string partId = reference.Id?.Value;
			if (partId == null)
			{
				throw new Exception(ResourceStrings2.DecodeString(1197222165));
			}
			OpenXmlPart part = document.MainDocumentPart.GetPartById(partId);
			if (part.RootElement != null)
			{
				ProcessChildren(part.RootElement, story);
			}
			// A part visited again for a later section finds its registered ids already processed.
			// Its story may therefore stay empty, and an empty story is not attached.
			if (story.Elements.Count > 0)
			{
				storyInfo.AddChildStory(story);
			}
		}
	}

	private StoryAnchorPosition GetAnchorPosition()
	{
		// Builds the index path to the insertion point after the element most recently added at
		// the current nesting depth. This works because each open container is the last element at
		// its level, since it is added before it is pushed. At depth 0 with three body elements
		// the path is [3]. At depth 1, when the last of three body elements has two children, the
		// path is [2, 2].
		List<int> path = new List<int>();
		IList<ElementInfo> elements = storyInfo.Elements;
		int index = elements.Count - 1;
		for (int level = 0; level < containerStack.Count; level++)
		{
			path.Add(index);
			elements = elements[index].Elements;
			index = elements.Count - 1;
		}
		path.Add(index + 1);
		return new StoryAnchorPosition(path.ToArray());
	}

	private void ProcessNoteReference(FootnoteEndnoteReferenceType reference, int index)
	{
		SideStoryIdentifier identifier;
		if (reference is EndnoteReference)
		{
			identifier = new SideStoryIdentifier(StoryType.Endnote, index);
		}
		else if (reference is FootnoteReference)
		{
			identifier = new SideStoryIdentifier(StoryType.Footnote, index);
		}
		else
		{
			throw new Exception(string.Format(ResourceStrings2.DecodeString(1197214848), reference.GetType()));
		}

		StoryInfo story = StoryInfo.Get(identifier);
		// The note reference's numeric Id is converted to text and used as a relationship id for
		// the part lookup.
		string partId = reference.Id?.Value.ToString();
		if (partId == null)
		{
			throw new Exception(ResourceStrings2.DecodeString(1197214973));
		}
		OpenXmlPart part = document.MainDocumentPart.GetPartById(partId);
		if (part.RootElement != null)
		{
			ProcessChildren(part.RootElement, story);
		}
		if (story.Elements.Count > 0)
		{
			storyInfo.AddChildStory(story);
		}
	}

	private void ProcessChildren(OpenXmlElement parent, IElementContainerInfo container)
	{
		foreach (OpenXmlElement child in parent)
		{
			ProcessElement(child, container);
		}
	}

	private void ProcessElement(OpenXmlElement element, IElementContainerInfo container)
	{
		if (element is SdtElement sdtElement)
		{
			if (TryGetRegisteredElement(sdtElement, out Element registeredElement) && !processedElementIds.Contains(registeredElement.Id))
			{
				ElementInfo elementInfo = ElementInfo.Get(registeredElement.Id);
				container.AddElement(elementInfo);
				processedElementIds.Add(elementInfo.Id);
				if (registeredElement is CompositeElement)
				{
					containerStack.Push(elementInfo);
					ProcessChildren(sdtElement, elementInfo);
					containerStack.Pop();
				}
				return;
			}
			// An SDT that is unregistered or already processed is transparent: its children go
			// into the current container.
			ProcessChildren(sdtElement, container);
		}
		else if (element is SectionProperties sectionProperties)
		{
			ProcessSectionProperties(sectionProperties);
			sectionIndex++;
		}
		else if (element is EndnoteReference endnoteReference)
		{
			ProcessNoteReference(endnoteReference, endnoteIndex);
			endnoteIndex++;
		}
		else if (element is FootnoteReference footnoteReference)
		{
			ProcessNoteReference(footnoteReference, footnoteIndex);
			footnoteIndex++;
		}
		else if (element is Paragraph paragraph)
		{
			// ParagraphProperties is held back and processed after the paragraph's other children.
			// Section properties nested in it therefore run only once the paragraph's content has
			// been added, and the anchor falls after that content.
			ParagraphProperties paragraphProperties = null;
			foreach (OpenXmlElement child in paragraph)
			{
				if (child is ParagraphProperties properties)
				{
					paragraphProperties = properties;
				}
				else
				{
					ProcessElement(child, container);
				}
			}
			if (paragraphProperties != null)
			{
				ProcessElement(paragraphProperties, container);
			}
		}
		else if (element is OpenXmlCompositeElement compositeElement)
		{
			ProcessChildren(compositeElement, container);
		}
	}

	private bool TryGetRegisteredElement(SdtElement sdtElement, [NotNullWhen(true)] out Element element)
	{
		return template.TryGetRegisteredElement(GetSdtId(sdtElement), out element);
	}

	private string GetSdtId(SdtElement sdtElement)
	{
		Int32Value id = sdtElement.GetFirstChild<SdtProperties>()?.GetFirstChild<SdtId>()?.Val;
		if (id == null)
		{
			throw new Exception(ResourceStrings2.DecodeString(1197223566));
		}
		// The signed SdtId is cast to uint before formatting, so -1 becomes "4294967295". Template
		// lookups receive the unsigned form.
		return ((uint)id.Value).ToString();
	}
}
