/*
 * Builds the main-text story of the Word template together with the header and footer stories
 * attached to it. Create constructs the story over the document's main text range and then runs
 * BuildContentStructure. That method registers the body content and collects every existing header
 * and footer of each section that holds tagging elements. It then ensures a model element for each
 * root content control, and finally computes an anchor path for each kept header or footer. The
 * anchor is a list of indexes into the nested tagging elements that marks where the header or
 * footer's physical position falls in the body tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyledex.Toolkit.Reporting.Model;
using Interop = Microsoft.Office.Interop.Word;
using Cyledex.Toolkit.Reporting.Word.Model;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.TaggingElementManagement
{
    internal class BodyStory : Story
    {
        /// <summary>
        /// Created on first access through HeaderFooterStories, so it is never null when read
        /// through the property.
        /// </summary>
        private List<HeaderFooterStory>? _headerFooterStories;

        /// <summary>
        /// The constructor only binds the main text range; the content structure is built by
        /// Create, so construct instances through Create.
        /// </summary>
        public BodyStory(TaggingElementManager taggingElementManager)
            : base(taggingElementManager.TemplateDocument.WordDocument.StoryRanges[Interop.WdStoryType.wdMainTextStory], 0, taggingElementManager)
        {
        }

        public static BodyStory Create(TaggingElementManager taggingElementManager)
        {
            BodyStory story = new(taggingElementManager);
            story.BuildContentStructure();
            return story;
        }

        public override IStoryIdentifier Identifier => BodyStoryIdentifier.Instance;

        public List<HeaderFooterStory> HeaderFooterStories => _headerFooterStories ??= new List<HeaderFooterStory>();

        private void BuildContentStructure()
        {
            // Body content is registered before headers and footers are scanned, because the
            // anchor search later walks this story's TaggingElements.
            AddContent(ContentRange);

            Interop.Sections sections = TaggingElementManager.TemplateDocument.WordDocument.Sections;
            // Word's Sections collection is 1-based, so iSect - 1 below converts it to the
            // zero-based index passed to HeaderFooterStory.Create.
            for (int iSect = 1; iSect <= sections.Count; iSect++)
            {
                Interop.Section section = sections[iSect];

                // ToArray materializes the combined header and footer sequence before the loop
                // body creates stories from it.
                foreach (Interop.HeaderFooter headerFooter in section.Headers.Cast<Interop.HeaderFooter>().Concat(section.Footers.Cast<Interop.HeaderFooter>()).ToArray())
                {
                    if (!headerFooter.Exists)
                        continue;

                    HeaderFooterStory headerFooterStory = HeaderFooterStory.Create(this, TaggingElementManager, headerFooter, iSect - 1, section.Range.End);

                    // Header or footer stories without tagging elements are created but not kept,
                    // so they get no anchor.
                    if (headerFooterStory.HasTaggingElements)
                        HeaderFooterStories.Add(headerFooterStory);
                }
            }

            // Make sure each TaggingElement has a corresponding Element created (in case it does not have a model counterpart)
            foreach (Interop.ContentControl contentControl in ContentControlStructure.GetRootContentControls())
                TaggingElementManager.EnsureElementForContentControlAndDescendants(this, contentControl);

            // This must run after the element-ensuring loop, because the anchor search throws when
            // a content control has no registered element.
            foreach (HeaderFooterStory headerFooterStory in HeaderFooterStories)
            {
                StoryAnchorPosition anchorPosition = GetHeaderFooterStoryAnchorPosition(headerFooterStory);
                headerFooterStory.UpdateAnchorIndex(anchorPosition);
            }
        }

        /// <summary>
        /// Starts the recursive search at the top level with an empty path; the collected indexes
        /// become the StoryAnchorPosition.
        /// </summary>
        private StoryAnchorPosition GetHeaderFooterStoryAnchorPosition(HeaderFooterStory headerFooterStory)
        {
            List<int> positionIndexes = new();
            GetHeaderFooterStoryAnchorPosition(headerFooterStory, TaggingElements, 0, positionIndexes);
            return new StoryAnchorPosition(positionIndexes.ToArray());
        }

        /// <summary>
        /// Example with top-level ranges 0–10, 20–50 and 60–70: position 30 appends 1 and descends
        /// if that element is composite; position 55 appends 2 without descending because its start
        /// 60 lies past 55; position 80 matches nothing and appends Count, 3.
        /// </summary>
        private void GetHeaderFooterStoryAnchorPosition(HeaderFooterStory headerFooterStory, List<TaggingElement> taggingElements, int positionIndexesLevel, List<int> positionIndexes)
        {
            bool positionIndexesLevelAdvanced = false;
            for (int taggingElementIndex = 0; taggingElementIndex < taggingElements.Count; taggingElementIndex++)
            {
                TaggingElement taggingElement = taggingElements[taggingElementIndex];
                if (taggingElement.ContentRange.End >= headerFooterStory.PhysicalPosition)
                {
                    positionIndexes.Add(taggingElementIndex);

                    if (taggingElement.ContentRange.Start <= headerFooterStory.PhysicalPosition)
                    {
                        // Throws if the content control has no registered element, instead of
                        // skipping it.
                        if (!TaggingElementManager.TryGetRegisteredElementForContentControl(taggingElement.ContentControl, out Element? element))
                            throw new Exception("Element for the Content Control was expected to exist at this point.");

                        // Only composite elements are descended into; for any other element the
                        // path stops at its index.
                        if (element is CompositeElement)
                            GetHeaderFooterStoryAnchorPosition(headerFooterStory, taggingElement.ChildTaggingElements, positionIndexesLevel + 1, positionIndexes);
                    }

                    positionIndexesLevelAdvanced = true;
                    break;
                }
            }

            if (!positionIndexesLevelAdvanced)
                positionIndexes.Add(taggingElements.Count); // The header or footer story is at the very end
        }
    }
}
