/*
 * Converts a model document's stories into WordprocessingML elements. BodyWriter walks a story's
 * elements and sends each one, by its runtime type, to a write method. That method appends output
 * to the element on top of a container stack. When the story is the main Body, BodyWriter finishes
 * by appending section properties built from the last section. BuildSectionProperties turns a
 * section's page setup into a sectPr, creating a new header or footer part for each entry and
 * running a fresh BodyWriter over it. Bookmark ids and names live on the shared DocumentWriter, so
 * they stay unique across the body and all headers and footers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Body = Cyledex.Documents.ObjectModel.Body;
using BookmarkEnd = Cyledex.Documents.ObjectModel.BookmarkEnd;
using BookmarkStart = Cyledex.Documents.ObjectModel.BookmarkStart;
using Paragraph = Cyledex.Documents.ObjectModel.Paragraph;
using Run = Cyledex.Documents.ObjectModel.Run;
using TableCell = Cyledex.Documents.ObjectModel.Tables.TableCell;
using TableRow = Cyledex.Documents.ObjectModel.Tables.TableRow;
using Text = Cyledex.Documents.ObjectModel.Text;

internal sealed partial class DocumentWriter
{
	private sealed partial class BodyWriter
	{
		private static readonly Regex multilineRegex = new Regex(StringTable.Get(-527946195), RegexOptions.Multiline | RegexOptions.Compiled);

		private Dictionary<Paragraph, DocumentFormat.OpenXml.Wordprocessing.Paragraph> paragraphMap = new Dictionary<Paragraph, DocumentFormat.OpenXml.Wordprocessing.Paragraph>();

		private Dictionary<TableCell, DocumentFormat.OpenXml.Wordprocessing.TableCell> cellMap = new Dictionary<TableCell, DocumentFormat.OpenXml.Wordprocessing.TableCell>();

		/// <summary>
		/// The owning writer, whose listCounter and stringCache are shared by every BodyWriter it
		/// creates, including those for headers and footers.
		/// </summary>
		private DocumentWriter builder;

		private Story story;

		private OpenXmlPart part;

		/// <summary>
		/// Root element this story is written into; for a Body story it must be a WordprocessingML
		/// Body, because WriteStory casts it.
		/// </summary>
		private OpenXmlCompositeElement container;

		/// <summary>
		/// The top of the stack is the element that bookmarks and other output are appended to;
		/// WriteElements pushes and pops it around each level of nesting.
		/// </summary>
		private Stack<OpenXmlCompositeElement> containerStack = new Stack<OpenXmlCompositeElement>();

		public BodyWriter(DocumentWriter builder, Story story, OpenXmlPart part, OpenXmlCompositeElement container)
		{
			this.builder = builder;
			this.story = story;
			this.part = part;
			this.container = container;
		}

		public void WriteStory()
		{
			// Writing the elements first keeps the section properties as the final child of the
			// body.
			this.WriteElements(this.story.Elements, this.container);
			if (!(this.story is Body))
			{
				return;
			}
			// Only the last section's properties are placed at the end of the body; header and
			// footer stories skip this step.
			SectionProperties item = this.builder.BuildSectionProperties(this.builder.source.Sections[this.builder.source.Sections.Count - 1]);
			((DocumentFormat.OpenXml.Wordprocessing.Body)this.container).AppendChild(item);
		}

		/// <summary>
		/// Checks run in the order shown, and the first matching type wins. An element of any other
		/// type is skipped without output or error.
		/// </summary>
		private void WriteElement(Element element)
		{
			if (element is BookmarkEnd)
			{
				this.WriteBookmarkEnd((BookmarkEnd)element);
			}
			else if (element is BookmarkStart)
			{
				this.WriteBookmarkStart((BookmarkStart)element);
			}
			else if (element is FieldCharacter)
			{
				this.WriteFieldCharacter((FieldCharacter)element);
			}
			else if (element is FieldInstructionText)
			{
				this.WriteFieldInstruction((FieldInstructionText)element);
			}
			else if (element is FormField)
			{
				this.WriteFormField((FormField)element);
			}
			else if (element is Paragraph)
			{
				this.WriteParagraph((Paragraph)element);
			}
			else if (element is Run)
			{
				this.WriteRun((Run)element);
			}
			else if (element is SectionBreak)
			{
				this.WriteSectionBreak((SectionBreak)element);
			}
			else if (element is ShapeBase)
			{
				this.WriteShape((ShapeBase)element);
			}
			else if (element is SpecialCharacter)
			{
				this.WriteSpecialCharacter((SpecialCharacter)element);
			}
			else if (element is Text)
			{
				this.WriteText((Text)element);
			}
			else if (element is Cyledex.Documents.ObjectModel.Tables.Table)
			{
				this.WriteTable((Cyledex.Documents.ObjectModel.Tables.Table)element);
			}
			else if (element is TableRow)
			{
				this.WriteTableRow((TableRow)element);
			}
			else if (element is TableCell)
			{
				this.WriteTableCell((TableCell)element);
			}
		}

		/// <summary>
		/// A null parent pushes nothing, so these elements append to whatever is already on top of
		/// the stack. A non-null parent is popped afterwards, so the enclosing level becomes
		/// current again.
		/// </summary>
		private void WriteElements(IEnumerable<Element> elements, OpenXmlCompositeElement parent)
		{
			if (parent != null)
			{
				this.containerStack.Push(parent);
			}
			foreach (Element item in elements)
			{
				this.WriteElement(item);
			}
			if (parent != null)
			{
				this.containerStack.Pop();
			}
		}

		private void WriteBookmarkStart(BookmarkStart bookmarkStart)
		{
			// Names are cached for the whole writer and are never removed, so a second start with
			// the same name throws. This holds even when the duplicate is in a different header,
			// footer or the body.
			if (this.builder.stringCache.ContainsKey(bookmarkStart.Name))
			{
				throw new Exception(string.Format(StringTable.Get(-527946181), bookmarkStart.Name));
			}
			// The id comes from a post-increment of the shared counter, so each bookmark gets a
			// fresh value. For example, a counter of 5 gives the id "5" and leaves the counter at
			// 6. Invariant culture keeps the digits in a plain form regardless of the current
			// culture.
			int id = this.builder.listCounter++;
			string text = id.ToString(CultureInfo.InvariantCulture);
			this.builder.stringCache.Add(bookmarkStart.Name, text);
			DocumentFormat.OpenXml.Wordprocessing.BookmarkStart element = new DocumentFormat.OpenXml.Wordprocessing.BookmarkStart
			{
				Id = text,
				Name = bookmarkStart.Name
			};
			// Peek needs a non-empty stack; this bookmark lands in the element currently open at
			// this nesting level.
			this.containerStack.Peek().AppendChild(element);
		}

		private void WriteBookmarkEnd(BookmarkEnd bookmarkEnd)
		{
			// An end is matched to its start only by name, so the start must already have been
			// written earlier through the same DocumentWriter. Otherwise this throws.
			if (!this.builder.stringCache.TryGetValue(bookmarkEnd.Name, out var value))
			{
				throw new Exception(string.Format(StringTable.Get(-527946011), bookmarkEnd.Name));
			}
			DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd element = new DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd
			{
				Id = value
			};
			this.containerStack.Peek().AppendChild(element);
		}
	}

	private SectionProperties BuildSectionProperties(Section section)
	{
		PageSetup pageSetup = section.PageSetup;
		SectionProperties sectionProperties = new SectionProperties();
		// Line numbering is written only when a restart type is set. A restart type other than
		// Continuous or NewSection leaves Restart unset on the element.
		if (pageSetup.LineNumbersRestartType != LineNumbersRestartType.None)
		{
			LineNumberType lineNumberType = new LineNumberType();
			sectionProperties.AppendChild(lineNumberType);
			lineNumberType.CountBy = (short)pageSetup.LineNumbersCountBy;
			lineNumberType.Distance = (pageSetup.LineNumbersDistanceFromText.ToTwips()).ToString(CultureInfo.InvariantCulture);
			switch (pageSetup.LineNumbersRestartType)
			{
			case LineNumbersRestartType.Continuous:
				lineNumberType.Restart = LineNumberRestartValues.Continuous;
				break;
			case LineNumbersRestartType.NewSection:
				lineNumberType.Restart = LineNumberRestartValues.NewSection;
				break;
			}
			lineNumberType.Start = (short)pageSetup.LineNumbersStartingNumber;
		}
		// Children are appended in this fixed order: line numbering, margins, page numbering,
		// size, section type, columns, title page, then header and footer references.
		PageMargin pageMargin = new PageMargin();
		sectionProperties.AppendChild(pageMargin);
		pageMargin.Left = (uint)pageSetup.PageMargins.Left.ToTwips();
		pageMargin.Right = (uint)pageSetup.PageMargins.Right.ToTwips();
		// Top and bottom are cast to int, while the other margins are cast to uint, matching the
		// value types of the Open XML properties.
		pageMargin.Top = (int)pageSetup.PageMargins.Top.ToTwips();
		pageMargin.Bottom = (int)pageSetup.PageMargins.Bottom.ToTwips();
		pageMargin.Header = (uint)pageSetup.PageMargins.Header.ToTwips();
		pageMargin.Footer = (uint)pageSetup.PageMargins.Footer.ToTwips();
		pageMargin.Gutter = (uint)pageSetup.PageMargins.Gutter.ToTwips();
		// The page-number element is always emitted, but Start is set only when the page setup
		// gives a starting number.
		PageNumberType pageNumberType = new PageNumberType();
		sectionProperties.AppendChild(pageNumberType);
		int? pageNumbersStartingNumber = pageSetup.PageNumbersStartingNumber;
		if (pageNumbersStartingNumber.HasValue)
		{
			pageNumberType.Start = pageSetup.PageNumbersStartingNumber.Value;
		}
		switch (pageSetup.PageNumbersStyle)
		{
		case Cyledex.Documents.ObjectModel.NumberStyle.Decimal:
		// DecimalZero has no separate mapping here and is written as plain Decimal, like any style
		// not listed below.
		case Cyledex.Documents.ObjectModel.NumberStyle.DecimalZero:
			pageNumberType.Format = NumberFormatValues.Decimal;
			break;
		case Cyledex.Documents.ObjectModel.NumberStyle.UpperRoman:
			pageNumberType.Format = NumberFormatValues.UpperRoman;
			break;
		case Cyledex.Documents.ObjectModel.NumberStyle.LowerRoman:
			pageNumberType.Format = NumberFormatValues.LowerRoman;
			break;
		case Cyledex.Documents.ObjectModel.NumberStyle.UpperLetter:
			pageNumberType.Format = NumberFormatValues.UpperLetter;
			break;
		case Cyledex.Documents.ObjectModel.NumberStyle.LowerLetter:
			pageNumberType.Format = NumberFormatValues.LowerLetter;
			break;
		case Cyledex.Documents.ObjectModel.NumberStyle.Bullet:
			pageNumberType.Format = NumberFormatValues.Bullet;
			break;
		case Cyledex.Documents.ObjectModel.NumberStyle.None:
			pageNumberType.Format = NumberFormatValues.None;
			break;
		default:
			pageNumberType.Format = NumberFormatValues.Decimal;
			break;
		}
		DocumentFormat.OpenXml.Wordprocessing.PageSize pageSize = new DocumentFormat.OpenXml.Wordprocessing.PageSize();
		sectionProperties.AppendChild(pageSize);
		// Only landscape is marked. Width and height are taken as stored, with no swap for
		// orientation.
		if (pageSetup.Orientation == Cyledex.Documents.ObjectModel.Orientation.Landscape)
		{
			pageSize.Orient = PageOrientationValues.Landscape;
		}
		pageSize.Width = (uint)pageSetup.PageSize.Width.ToTwips();
		pageSize.Height = (uint)pageSetup.PageSize.Height.ToTwips();
		DocumentFormat.OpenXml.Wordprocessing.SectionType sectionType = new DocumentFormat.OpenXml.Wordprocessing.SectionType();
		sectionProperties.AppendChild(sectionType);
		// NewPage and any unlisted start value both become NextPage.
		switch (section.Start)
		{
		case SectionStart.NewPage:
			sectionType.Val = SectionMarkValues.NextPage;
			break;
		case SectionStart.Continuous:
			sectionType.Val = SectionMarkValues.Continuous;
			break;
		case SectionStart.EvenPage:
			sectionType.Val = SectionMarkValues.EvenPage;
			break;
		case SectionStart.OddPage:
			sectionType.Val = SectionMarkValues.OddPage;
			break;
		default:
			sectionType.Val = SectionMarkValues.NextPage;
			break;
		}
		// The columns element is always added, even for a single column. In that case it carries
		// at most a space and a separator.
		DocumentFormat.OpenXml.Wordprocessing.Columns columns = new DocumentFormat.OpenXml.Wordprocessing.Columns();
		sectionProperties.AppendChild(columns);
		if (pageSetup.TextColumns.Count > 1)
		{
			columns.EqualWidth = pageSetup.TextColumnsEvenlySpaced;
		}
		if (pageSetup.TextColumnsLineBetween)
		{
			columns.Separator = true;
		}
		// Evenly spaced columns are written as one shared space plus a count. Uneven columns with
		// more than one entry get one Column child each, holding that column's own width and
		// space-after. For example, three uneven columns produce three Column children and no
		// ColumnCount.
		if (pageSetup.TextColumnsEvenlySpaced)
		{
			columns.Space = pageSetup.TextColumnsSpaceAfter.ToTwips().ToString(CultureInfo.InvariantCulture);
			if (pageSetup.TextColumns.Count > 1)
			{
				columns.ColumnCount = (short)pageSetup.TextColumns.Count;
			}
		}
		else if (pageSetup.TextColumns.Count > 1)
		{
			for (int num4 = 0; num4 < pageSetup.TextColumns.Count; num4++)
			{
				DocumentFormat.OpenXml.Wordprocessing.Column column = new DocumentFormat.OpenXml.Wordprocessing.Column();
				columns.AppendChild(column);
				column.Space = pageSetup.TextColumns[num4].SpaceAfter.ToTwips().ToString(CultureInfo.InvariantCulture);
				column.Width = (pageSetup.TextColumns[num4].Width.ToTwips()).ToString(CultureInfo.InvariantCulture);
			}
		}
		// The title page flag is written only when the property is present and true; false and
		// absent are treated alike.
		if (section.TryGetValue2<bool>(Section.TitlePageProperty, out var value2) && value2)
		{
			sectionProperties.Append(new OpenXmlElement[1]
			{
				new TitlePage
				{
					Val = true
				}
			});
		}
		// With no header or footer set, the section properties end after the title page flag and
		// no parts are created.
		if (!section.TryGetValue2<Cyledex.Documents.ObjectModel.HeaderFooterSet>(Section.HeadersFootersProperty, out var value3) || value3 == null)
		{
			return sectionProperties;
		}
		foreach (System.Collections.Generic.KeyValuePair<Cyledex.Documents.ObjectModel.HeaderFooterType, Cyledex.Documents.ObjectModel.HeaderFooter> item in value3)
		{
			Cyledex.Documents.ObjectModel.HeaderFooterType key = item.Key;
			Cyledex.Documents.ObjectModel.HeaderFooter value5 = item.Value;
			bool flag;
			HeaderFooterValues hfType;
			switch (key)
			{
			// A key outside the six known header and footer kinds throws, naming the enum type and
			// the key.
			default:
				throw new Exception(string.Format(StringTable.Get(-527942372), typeof(Cyledex.Documents.ObjectModel.HeaderFooterType), key));
			case Cyledex.Documents.ObjectModel.HeaderFooterType.HeaderDefault:
				flag = true;
				hfType = HeaderFooterValues.Default;
				break;
			case Cyledex.Documents.ObjectModel.HeaderFooterType.HeaderFirstPage:
				flag = true;
				hfType = HeaderFooterValues.First;
				break;
			case Cyledex.Documents.ObjectModel.HeaderFooterType.HeaderEvenPages:
				flag = true;
				hfType = HeaderFooterValues.Even;
				break;
			case Cyledex.Documents.ObjectModel.HeaderFooterType.FooterDefault:
				flag = false;
				hfType = HeaderFooterValues.Default;
				break;
			case Cyledex.Documents.ObjectModel.HeaderFooterType.FooterFirstPage:
				flag = false;
				hfType = HeaderFooterValues.First;
				break;
			case Cyledex.Documents.ObjectModel.HeaderFooterType.FooterEvenPages:
				flag = false;
				hfType = HeaderFooterValues.Even;
				break;
			}
			OpenXmlPart openXmlPart;
			string id;
			OpenXmlPartRootElement openXmlPartRootElement;
			// Each header or footer gets its own new part. The relationship id returned for that
			// part is what the reference element below points to.
			if (flag)
			{
				HeaderPart headerPart = mainDocumentPart.AddNewPart<HeaderPart>();
				openXmlPart = headerPart;
				id = mainDocumentPart.GetIdOfPart(headerPart);
				openXmlPartRootElement = (headerPart.Header = new DocumentFormat.OpenXml.Wordprocessing.Header());
			}
			else
			{
				FooterPart footerPart = mainDocumentPart.AddNewPart<FooterPart>();
				openXmlPart = footerPart;
				id = mainDocumentPart.GetIdOfPart(footerPart);
				openXmlPartRootElement = (footerPart.Footer = new DocumentFormat.OpenXml.Wordprocessing.Footer());
			}
			if (flag)
			{
				sectionProperties.Append(new OpenXmlElement[1]
				{
					new HeaderReference
					{
						Id = id,
						Type = hfType
					}
				});
			}
			else
			{
				sectionProperties.Append(new OpenXmlElement[1]
				{
					new FooterReference
					{
						Id = id,
						Type = hfType
					}
				});
			}
			// A nested BodyWriter fills the new header or footer root. It shares this writer, so
			// bookmarks there draw from the same counter and name cache as the body.
			new BodyWriter(this, value5, openXmlPart, openXmlPartRootElement).WriteStory();
		}
		return sectionProperties;
	}

	private static Cyledex.Documents.ObjectModel.Color GetColor(Cyledex.Documents.ObjectModel.Brush brush)
	{
		if (brush is SolidColorBrush)
		{
			return ((SolidColorBrush)brush).Color;
		}
		// Only solid brushes can yield a single color; any other brush type throws with its
		// runtime type in the message.
		throw new Exception(string.Format(StringTable.Get(-527947495), brush.GetType()));
	}
}
