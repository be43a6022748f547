using System;
using System.Linq;
using Cyledex.Toolkit.Reporting.Word.Model;
using Cyledex.Toolkit.Reporting.Model;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.TaggingElementManagement
{
	using Word = Microsoft.Office.Interop.Word;

	/// <summary>
	/// Represents a header or a footer document story.
	/// </summary>
	internal class HeaderFooterStory : Story
	{
		/// <summary>
		/// Creates a new <see cref="HeaderFooterStory"/> that represents a header or a footer, and populates 
		/// its member structures to represent its contents.
		/// </summary>
		/// <param name="documentBodyStory">The <see cref="BodyStory" /> that contains this one.</param>
		/// <param name="taggingElementManager">The <see cref="TaggingElementManager"/> object that handles the
		/// header or the footer.</param>
		/// <param name="headerFooter">The <see cref="Word.HeaderFooter" /> whose content to represent.</param>
		/// <param name="sectionIndex">The 1-based index of the containing section.</param>
		/// <param name="physicalPosition">The character count since the beginning of the body story to the beginning 
		/// of this one.</param>
		/// <returns>The created <see cref="HeaderFooterStory"/> instance.</returns>
		public static HeaderFooterStory Create(BodyStory documentBodyStory, TaggingElementManager taggingElementManager,
			Word.HeaderFooter headerFooter, int sectionIndex, int physicalPosition)
		{
			var result = new HeaderFooterStory(headerFooter, sectionIndex, physicalPosition, documentBodyStory,
				taggingElementManager);
			result.BuildContentStructure();
			return result;
		}

		private HeaderFooterStory(Word.HeaderFooter headerFooter, int sectionIndex, int physicalPosition,
			BodyStory documentBodyStory, TaggingElementManager taggingElementManager)
			: base(headerFooter.Range, physicalPosition, taggingElementManager)
		{
			DocumentBodyStory = documentBodyStory;
			HeaderFooter = headerFooter;
			SectionIndex = sectionIndex;

			StoryType storyType = GetStoryType(HeaderFooter);
			Identifier = new SideStoryIdentifier(storyType, sectionIndex);
		}

		private BodyStory DocumentBodyStory { get; }

		public Word.HeaderFooter HeaderFooter { get; }

		public override IStoryIdentifier Identifier { get; }

		/// <summary>
		/// The section index of the containing section.
		/// </summary>
		public int SectionIndex { get; }

		/// <summary>
		/// The 1-based index of the last section that is linked to this story in a linked header/footer story chain.
		/// </summary>
		public int LinkedLastSectionIndex { get; private set; }

		public StoryAnchorPosition AnchorPosition { get; private set; }

		public bool HasTaggingElements => TaggingElements.Count > 0;

		/// <summary>
		/// Only the first story of a linked header/footer chain registers content. Linked stories
		/// only extend the chain's LinkedLastSectionIndex and get no tagging elements.
		/// </summary>
		private void BuildContentStructure()
		{
			// If the contents is linked to the previous one, update the master story of the linked chain
			// and do not process further as this story is not the master one.
			if (HeaderFooter.LinkToPrevious)
			{
				var masterSectionHeaderStory = GetMasterDocumentHeaderFooterStoryInLinkedList();
				// Null when the master story has not been created yet or cannot be found. In that
				// case the link is ignored.
				if (masterSectionHeaderStory != null)
				{
					// The index only grows. With sections 1 to 3 linked, processing section 3 sets
					// the master's LinkedLastSectionIndex to 3.
					if (SectionIndex > masterSectionHeaderStory.LinkedLastSectionIndex)
					{
						masterSectionHeaderStory.UpdateLinkedLastSectionIndex(SectionIndex);
					}
				}

				return;
			}

			AddContent(ContentRange);
			// AddContent has already run, so an empty structure also means TaggingElements stayed
			// empty.
			if (!ContentControlStructure.HasContentControls)
			{
				// No content controls in the document part.
				return;
			}

			foreach (var rootContentControl in ContentControlStructure.GetRootContentControls())
			{
				TaggingElementManager.EnsureElementForContentControlAndDescendants(this, rootContentControl);
			}
		}

		/// <summary>
		/// Maps the header flag and the Word index to one of six story types. Any other index value
		/// throws.
		/// </summary>
		internal static StoryType GetStoryType(Word.HeaderFooter headerFooter)
		{
			var headerFooterIndex = headerFooter.Index;
			var isHeader = headerFooter.IsHeader;

			StoryType result;
			if (isHeader)
			{
				switch (headerFooterIndex)
				{
					case Word.WdHeaderFooterIndex.wdHeaderFooterFirstPage:
						result = StoryType.HeaderFirstPage;
						break;
					case Word.WdHeaderFooterIndex.wdHeaderFooterEvenPages:
						result = StoryType.HeaderEvenPages;
						break;
					case Word.WdHeaderFooterIndex.wdHeaderFooterPrimary:
						result = StoryType.HeaderDefault;
						break;
					default:
						throw new Exception($"Invalid {nameof(Word.WdHeaderFooterIndex)} value " +
											$"'{headerFooter.Index}'.");
				}
			}
			else
			{
				switch (headerFooterIndex)
				{
					case Word.WdHeaderFooterIndex.wdHeaderFooterFirstPage:
						result = StoryType.FooterFirstPage;
						break;
					case Word.WdHeaderFooterIndex.wdHeaderFooterEvenPages:
						result = StoryType.FooterEvenPages;
						break;
					case Word.WdHeaderFooterIndex.wdHeaderFooterPrimary:
						result = StoryType.FooterDefault;
						break;
					default:
						throw new Exception($"Invalid {nameof(Word.WdHeaderFooterIndex)} value " +
											$"'{headerFooter.Index}'.");
				}
			}

			return result;
		}

		private void UpdateLinkedLastSectionIndex(int newLastSectionIndex)
		{
			LinkedLastSectionIndex = newLastSectionIndex;
		}

		/// <summary>
		/// Retrieves the corresponding master story in the header/footer linked list.
		/// </summary>
		/// <returns>The master story in the header/footer linked list.</returns>
		private HeaderFooterStory GetMasterDocumentHeaderFooterStoryInLinkedList()
		{
			if (!HeaderFooter.LinkToPrevious)
			{
				throw new Exception("This header/footer region is not linked to the previous section header/footer.");
			}

			SideStoryIdentifier tmpIdentifier = (SideStoryIdentifier)Identifier;

			Word.Section section = (Word.Section)HeaderFooter.Parent;
			Word.HeaderFooter prevRegionHeaderFooter = HeaderFooter;

			// Walks back one section for each link until it reaches a header/footer that is not
			// linked. For example, section 4 linked back to section 2 gives an identifier index of
			// 4 - 2 = 2.
			while (true)
			{
				if (!prevRegionHeaderFooter.LinkToPrevious)
				{
					break;
				}

				// Word section collections are 1-based, so Sections[section.Index - 1] is the
				// previous section.
				section = TaggingElementManager.TemplateDocument.WordDocument.Sections[section.Index - 1]; 
				prevRegionHeaderFooter =
					(prevRegionHeaderFooter.IsHeader
						? section.Headers[prevRegionHeaderFooter.Index]
						: section.Footers[prevRegionHeaderFooter.Index]);
				tmpIdentifier = new SideStoryIdentifier(tmpIdentifier.StoryType, tmpIdentifier.Index - 1);
			}

			// SingleOrDefault throws if more than one story has the same type and index.
			return DocumentBodyStory.HeaderFooterStories.SingleOrDefault(s => 
				s.Identifier is SideStoryIdentifier storyIdentifier 
				&& storyIdentifier.StoryType == tmpIdentifier.StoryType
				&& storyIdentifier.Index == tmpIdentifier.Index);
		}

		public override StoryInfo GetStoryInfo()
		{
			// Unlike the base class, this includes the anchor position, which stays unset until
			// UpdateAnchorIndex is called.
			var result = StoryInfo.Get(Identifier, AnchorPosition);
			result.AddElements(GetStoryInfoStructure_Elements(null));
			return result;
		}

		internal void UpdateAnchorIndex(StoryAnchorPosition anchorPosition)
		{
			AnchorPosition = anchorPosition;
		}
	}
}
