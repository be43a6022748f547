using System.Collections.Generic;
using System.Linq;

// Members of Cyledex.Documents.ObjectModel's Document (Document.cs, left out of the build as another copy of Cyledex.Documents' Document)
// moved into the built Document.
namespace Cyledex.Documents.ObjectModel
{
	public partial class Document
	{
		public void Append(Document sourceDocument, ImportOptions importOptions)
		{
			CloneContext processingContext = new CloneContext(CloneMode.Importing, this, importOptions);
			// Source body elements are cloned before any delimiter is added, so styles, lists and
			// sections referenced by them are imported through the same CloneContext. That shared
			// context makes repeated references map to the same imported object.
			List<Element> list = this.CloneArray<Element>(sourceDocument.Body.Elements, processingContext);
			if (importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.SourceDocumentStartingSection || importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.TargetDocumentInsertionPointSection)
			{
				Section section;
				if (importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.SourceDocumentStartingSection)
				{
					// Any missing header or footer slot is filled with an empty one. The appended
					// section then gets its own blank header or footer in that slot instead of
					// inheriting the preceding section's.
					section = (Section)sourceDocument.Sections[0].CloneWithContext(processingContext);
					HeaderFooterSet headersFooters = section.HeadersFooters;
					if (headersFooters.HeaderDefault == null)
					{
						headersFooters.HeaderDefault = new HeaderFooter();
					}
					if (headersFooters.HeaderFirstPage == null)
					{
						headersFooters.HeaderFirstPage = new HeaderFooter();
					}
					if (headersFooters.HeaderEvenPages == null)
					{
						headersFooters.HeaderEvenPages = new HeaderFooter();
					}
					if (headersFooters.FooterDefault == null)
					{
						headersFooters.FooterDefault = new HeaderFooter();
					}
					if (headersFooters.FooterFirstPage == null)
					{
						headersFooters.FooterFirstPage = new HeaderFooter();
					}
					if (headersFooters.FooterEvenPages == null)
					{
						headersFooters.FooterEvenPages = new HeaderFooter();
					}
				}
				else
				{
					section = (Section)this.Sections.Last<Section>().CloneWithContext(processingContext);
				}
				// The section break is added before Start and page numbering are changed. Those
				// changes apply to the section object that the break already holds.
				this.Body.Elements.Add(new SectionBreak(section));
				if (importOptions.ImportedDocumentDelimiterSectionStart == ImportedDocumentDelimiterSectionStart.ForceContinuous)
				{
					section.Start = SectionStart.Continuous;
				}
				else if (importOptions.ImportedDocumentDelimiterSectionStart == ImportedDocumentDelimiterSectionStart.ForceEvenPage)
				{
					section.Start = SectionStart.EvenPage;
				}
				else if (importOptions.ImportedDocumentDelimiterSectionStart == ImportedDocumentDelimiterSectionStart.ForceOddPage)
				{
					section.Start = SectionStart.OddPage;
				}
				else if (importOptions.ImportedDocumentDelimiterSectionStart == ImportedDocumentDelimiterSectionStart.ForceNewPage)
				{
					section.Start = SectionStart.NewPage;
				}
				if (importOptions.ImportedDocumentPageNumbering == ImportedDocumentPageNumbering.ForceContinuation)
				{
					// A null starting number means page numbering continues from the previous
					// section, while 1 restarts it.
					section.PageSetup.PageNumbersStartingNumber = null;
				}
				else if (importOptions.ImportedDocumentPageNumbering == ImportedDocumentPageNumbering.ForceRestart)
				{
					section.PageSetup.PageNumbersStartingNumber = new int?(1);
				}
			}
			else if (importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.PageBreak)
			{
				this.Body.Elements.Add(new Paragraph(new Element[]
					{
						new Run(SpecialCharacterType.PageBreak)
					}));
			}
			else if (importOptions.ImportedDocumentDelimiter == ImportedDocumentDelimiter.ColumnBreak)
			{
				this.Body.Elements.Add(new Paragraph(new Element[]
					{
						new Run(SpecialCharacterType.ColumnBreak)
					}));
			}
			// Imported elements always come after the delimiter. With the default options no
			// delimiter is added and the elements follow straight on.
			this.Body.Elements.AddRange(list);
			// Bookmark names from the source can clash with names already in the target, so all
			// names are made unique after every append.
			this.EnsureBookmarkNamesAreUnique();
		}

		private sealed partial class ListNumberingCalculator
		{
			internal Dictionary<Paragraph, string> Calculate()
			{
				List<Story> list = new List<Story>();
				list.Add(this.document.Body);
				list.AddRange(from c in this.document.Sections.SelectMany((Section s) => s.HeadersFooters)
				select c.Value);
				Dictionary<Paragraph, string> dictionary = new Dictionary<Paragraph, string>();
				for (int i = 0; i < list.Count; i++)
				{
					// The body is walked first, then the headers and footers. Counters carry over
					// between stories because they are kept per list, not per story.
					List<Paragraph> managedElements = list[i].GetDescendants<Paragraph>();
					for (int j = 0; j < managedElements.Count; j++)
					{
						ListLevel listLevel = (ListLevel)ParagraphFormat.ResolveParagraphValue(managedElements[j], ParagraphFormat.ListLevelProperty, null, null);
						if (listLevel != null)
						{
							string text;
							if (listLevel.NumberStyle == NumberStyle.Bullet)
							{
								// For bullets the format string is used as it stands, and bullet
								// levels never touch the counters.
								text = listLevel.NumberFormat;
							}
							else
							{
								text = this.FormatLevelNumber(listLevel);
							}
							// Dictionary.Add throws if the same paragraph is reached twice.
							dictionary.Add(managedElements[j], text);
						}
					}
				}
				return dictionary;
			}
		}
	}
}
