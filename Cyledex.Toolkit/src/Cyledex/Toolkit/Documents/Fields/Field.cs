/*
 * Models one field located from its start character. Construction finds the matching separator and
 * end (jumping over nested fields), joins the instruction text between them and splits it with two
 * regexes into a field type, plain arguments and backslash switches. Callers then invoke
 * UpdateResult, UpdateHyperlink or UpdateTableOfContents with layout context. Each of these
 * dispatches on the parsed type and either rewrites the result content between separator and end
 * or records a link target. The nested builder regenerates a table of contents as one paragraph
 * per matching heading, each carrying a generated bookmark and a PAGEREF to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Cyledex.Toolkit.Documents.Pagination;

namespace Cyledex.Toolkit.Documents.Fields
{
	/// <summary>
	/// Represents a field.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public partial class Field
	{
		/// <summary>
		/// Field-code pattern: leading whitespace, then group 1 captures either a double-quoted
		/// name (a doubled quote stands for one quote) or one run of non-whitespace characters.
		/// Each following switch (a backslash word with the quoted or plain value after it, if
		/// any) is a capture of group 3; each other quoted or plain word is an argument in group 2.
		/// </summary>
		private static readonly string mText =
			@"^\s*(?:""(?<1>(?:[^""]+|"""")+)""|(?<1>[^\s]+))(?:\s+(?:(?<3>\\[^\s]+(?:\s+(?:""[^""]*""|[^\s\\""][^\s]*))?)|""(?<2>[^""]*)""|(?<2>[^\s]+)))*";

		/// <summary>
		/// Group 1 names the field and Parse upper-cases it before the type switch, so 'page' and
		/// 'PAGE' both map to FieldType.Page.
		/// </summary>
		private static readonly Regex mExpression = new Regex(mText, RegexOptions.IgnoreCase | RegexOptions.Compiled);

		/// <summary>
		/// Switch pattern: group 1 is a switch name ending at whitespace or '=', with an optional
		/// value in group 2, quoted or plain, after whitespace or '='; it can instead match quoted
		/// strings whose backslash escapes are kept.
		/// </summary>
		private static readonly string mPropertyText =
			@"^\s*(?:(?<1>[^\s=]+)(?:(?:\s*=\s*|\s+)(?:""(?<2>[^""]+)""|(?<2>[^\s""]+)))?\s*|(?:""(?<1>[^""\\]*(?:\\.[^""\\]*)*)""\s*)+)";

		/// <summary>
		/// Applied to each captured switch on its own: for '\* ROMAN' group 1 is '\*' and group 2
		/// 'ROMAN'; for '\o "1-3"' group 2 is '1-3' without quotes; a bare '\h' gives an empty
		/// group 2.
		/// </summary>
		private static readonly Regex mPropertyExpression = new Regex(mPropertyText,
			RegexOptions.IgnoreCase | RegexOptions.Compiled);

		/// <summary>
		/// Trimmed instruction text; it feeds the second Parse and the ToString display.
		/// </summary>
		private string	mName;
		/// <summary>
		/// Spans from just after the separator to just before the end; stays null when either is
		/// missing, until SetCachedData(string, bool) inserts a separator.
		/// </summary>
		private ContentRange mValueContentRange;
		private FieldType	mType;
		/// <summary>
		/// Set per type in Parse and only handed out through GetArgumentKind; nothing else in this
		/// class reads it.
		/// </summary>
		private FieldArgumentKind	mFlags;
		/// <summary>
		/// Plain arguments in field-code order; the first one is the PAGEREF bookmark name or the
		/// HYPERLINK target.
		/// </summary>
		private readonly List<string>	mArguments = new List<string>();
		/// <summary>
		/// Maps each switch, backslash included and case kept, to its value; keys compare exactly,
		/// so a lookup of @"\h" does not find "\H". A switch with no value maps to an empty string.
		/// </summary>
		private readonly Dictionary<string, string>	mProperties = new Dictionary<string, string>();
		private FieldStart			mStart;
		private FieldSeparator		mSeparator;
		private FieldEnd			mEnd;
		/// <summary>
		/// Set by UpdateHyperlink for HYPERLINK fields and by PAGEREF fields carrying \h; null when
		/// a bookmark target is not found.
		/// </summary>
		private HyperlinkInfo		mHyperlinkInfo;

		/// <summary>
		/// Parses at once, so separator, end, type, arguments and switches reflect the document as
		/// it is at construction; FieldStart.Field creates one lazily and caches it.
		/// </summary>
		internal Field(FieldStart start)
		{
			this.mStart = start;
			this.Parse();
		}

		/// <summary>
		/// Gets the type of the field.
		/// </summary>
		public FieldType Type => this.mType;

		internal FieldArgumentKind GetArgumentKind()
		{
			return this.mFlags;
		}

		/// <summary>
		/// Gets the start field character of this field.
		/// </summary>
		public FieldStart Start
		{
			get { return this.mStart; }
		}

		/// <summary>
		/// Gets the separator field character of this field.
		/// </summary>
		public FieldSeparator Separator
		{
			get { return this.mSeparator; }
		}

		/// <summary>
		/// Gets the end field character of this field.
		/// </summary>
		public FieldEnd End
		{
			get { return this.mEnd; }
		}

		internal ContentRange GetResultRange()
		{
			return this.mValueContentRange;
		}

		internal string GetFirstArgument()
		{
			// Returns null rather than throwing when the field code has no arguments; callers rely
			// on this for their error branches.
			return this.mArguments.Count > 0 ? this.mArguments[0] : null;
		}

		internal HyperlinkInfo GetHyperlink() => this.mHyperlinkInfo;

		private void UpdateHyperlinkInfo(HyperlinkInfo hyperlinkInfo)
		{
			this.mHyperlinkInfo = hyperlinkInfo;
		}

		/// <summary>
		/// Finds the separator and end of the field, gathers its instruction text (leaving out
		/// the text of nested fields) and parses it.
		/// </summary>
		private void Parse()
		{
			// Finds the first separator or end at this nesting level; nested fields are jumped
			// over, so an inner field's separator is never taken for this one.
			FieldCharacter next = FindFieldCharacter<FieldCharacter>(this.mStart);
			this.mSeparator = next as FieldSeparator;
			// With a separator, the end is searched after it; without one, the character found
			// first must itself be the end, or mEnd stays null.
			this.mEnd = this.mSeparator != null ? FindFieldCharacter<FieldEnd>(this.mSeparator) : next as FieldEnd;
			// Registering ownership lets the separator and end report this field through
			// GetOwnerField.
			this.mSeparator?.SetOwnerField(this);
			this.mEnd?.SetOwnerField(this);
			if (this.mSeparator != null && this.mEnd != null)
				this.mValueContentRange = new ContentRange(new ContentPosition(null, this.mSeparator, 0, ContentPositionKind.EndOfElement), new ContentPosition(null, this.mEnd, 0, ContentPositionKind.StartOfElement));

			var instruction = new System.Text.StringBuilder();
			// Instruction text stops at the separator when there is one, else at the end; with
			// neither, the walk runs to the end of the document.
			Element stop = (Element)this.mSeparator ?? this.mEnd;
			for (Element current = this.mStart.GetNextInDocumentOrder(); current != null && current != stop; current = current.GetNextInDocumentOrder())
			{
				// A nested field is skipped whole by jumping to its end, which builds and parses
				// that nested Field on first access.
				if (current is FieldStart nested)
					current = nested.Field.End;
				else if (current is FieldInstructionText text)
					instruction.Append(text.Value);
				// Needed because a nested field without an end leaves current null, and the loop
				// step would then call a method on it.
				if (current == null)
					break;
			}
			// Example: instruction texts ' PAGEREF ' and 'Intro \h ' give the name 'PAGEREF Intro
			// \h'.
			this.mName = instruction.ToString().Trim();
			this.Parse(this.mName);
		}

		/// <summary>
		/// Walks forward with FindNext and stops at the first T at this nesting level; each nested
		/// FieldStart is replaced by its field's end and the search resumes after it. Returns null
		/// when nothing matching remains.
		/// </summary>
		private T FindFieldCharacter<T>(FieldCharacter start) where T : FieldCharacter
		{
			FieldCharacter current = start;
			while (true)
			{
				// The reference check keeps the search from matching the character it starts from.
				current = (FieldCharacter)current.FindNext(a => (a is FieldStart || a is T) && !ReferenceEquals(a, current));
				if (current == null)
					return null;
				if (current is FieldStart fieldStart)
					current = fieldStart.Field.End;
				else
					break;
			}
			return (T)current;
		}

		private void Parse(string text)
		{
			// The pattern has no end anchor, so trailing text it cannot consume is dropped rather
			// than failing the match.
			Match m = mExpression.Match(text);
			if (m.Success)
			{
				// Upper-casing uses the current culture before comparing against the type names
				// below.
				string name = m.Groups[1].Value.ToUpper();
				switch (name)
				{
					case "AUTONUM":
						this.mType = FieldType.Autonum;
						this.mFlags = FieldArgumentKind.KeepNumericFormat;
						break;
					case "DATE":
						this.mType    = FieldType.Date;
						this.mFlags = FieldArgumentKind.KeepNumericFormat;
						break;
					case "HYPERLINK":
						this.mType    = FieldType.Hyperlink;
						this.mFlags = FieldArgumentKind.ToUpper;
						break;
					case "NUMPAGES":
						this.mType    = FieldType.NumPages;
						this.mFlags = FieldArgumentKind.ToUpper;
						break;
					case "PAGE":
						this.mType    = FieldType.Page;
						this.mFlags = FieldArgumentKind.ToUpper;
						break;
					case "PAGEREF":
						this.mType    = FieldType.PageRef;
						this.mFlags = FieldArgumentKind.ToUpper;
						break;
					case "SECTION":
						this.mType    = FieldType.Section;
						this.mFlags = FieldArgumentKind.ToUpper;
						break;
					case "SECTIONPAGES":
						this.mType    = FieldType.SectionPages;
						this.mFlags = FieldArgumentKind.ToUpper;
						break;
					case "SEQ":
						this.mType    = FieldType.Seq;
						this.mFlags = FieldArgumentKind.KeepNumericFormat;
						break;
					case "TOC":
						this.mType    = FieldType.Toc;
						this.mFlags = FieldArgumentKind.ToUpper;
						break;
					// Unrecognized names still collect arguments and switches, but UpdateResult
					// leaves their result untouched.
					default:
						this.mType    = FieldType.Unknown;
						this.mFlags = FieldArgumentKind.KeepNumericFormat;
						break;
				}
				// Group 2 holds the arguments and group 3 the switches, each in field-code order.
				for (int i = 0; i < m.Groups[2].Captures.Count; i++)
					this.mArguments.Add(m.Groups[2].Captures[i].Value);
				// Each switch is reparsed on its own; a switch written twice keeps its first value
				// because later duplicates are not added.
				for (int i = 0; i < m.Groups[3].Captures.Count; i++)
				{
					Match m1 = mPropertyExpression.Match(m.Groups[3].Captures[i].Value);
					if (m1.Success)
					{
						string key = m1.Groups[1].Value;
						string val = m1.Groups[2].Value;
						if (!this.mProperties.ContainsKey(key))
							this.mProperties.Add(key, val);
					}
				}
			}
			else
			{
				// Only empty or whitespace-only text fails, since any non-space run satisfies
				// group 1; arguments and switches then stay empty.
				this.mType   = FieldType.Unknown;
			}
		}

		/// <summary>
		/// Only HYPERLINK fields do work here; every other type returns at once.
		/// </summary>
		internal void UpdateHyperlink(DocumentLayoutContext hereditaryProperties)
		{
			switch (this.mType)
			{
				case FieldType.Hyperlink:
					ResolveHyperlinkInfo(hereditaryProperties);
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Requires mEnd. Adds a separator before the end if none exists, clears everything between
		/// separator and end, then puts the new text right after the separator; with isBold the run
		/// holding the separator is made bold.
		/// </summary>
		private void SetCachedData(string value, bool isBold)
		{
			if (this.mSeparator == null)
			{
				this.mSeparator = new FieldSeparator();
				this.mSeparator.SetOwnerField(this);
				this.mEnd.InsertBefore(this.mSeparator);
				if (this.mSeparator != null)
					this.mValueContentRange = new ContentRange(new ContentPosition(null, this.mSeparator, 0, ContentPositionKind.EndOfElement), new ContentPosition(null, this.mEnd, 0, ContentPositionKind.StartOfElement));
			}
			// Deleting first ensures the old cached value never survives next to the new one.
			this.mValueContentRange.Delete();
			if (isBold)
				this.mSeparator.GetAncestor<Run>().CharacterFormat.Bold = true;
			this.mSeparator.InsertAfter(new Text(value));
		}

		/// <summary>
		/// Error result used when a TOC's bookmark is missing: clears the result and inserts a bold
		/// error run at the index of the paragraph child holding the separator, so it sits just
		/// before it. Unlike the other overload it needs an existing separator.
		/// </summary>
		private void SetCachedData()
		{
			this.mValueContentRange.Delete();
			Run run = new Run(@"*** Error!") { CharacterFormat = new CharacterFormat { Bold = true } };
			Paragraph paragraph = this.mSeparator.GetAncestor<Paragraph>();
			Element referer = this.mSeparator.GetChildBelowAncestor<Paragraph>();
			paragraph.Elements.Insert(paragraph.Elements.IndexOf(referer), run);
		}

		/// <summary>
		/// Applies the \* switch: its value is upper-cased for comparison, and the case of its
		/// first letter picks lower- or upper-case output. Example: '\* alphabetic' with 3 calls
		/// ToAlphabetic(3, true); no switch or an unknown one gives '3'.
		/// </summary>
		private string FormatNumber(int value)
		{
			string format;
			if (!this.mProperties.TryGetValue(@"\*", out format))
				return value.ToString();
			string s = format.ToUpper();
			if (s == @"ARABIC")
				return value.ToString();
			if (s == @"ALPHABETIC")
				return NumberText.ToAlphabetic(value, char.IsLower(format[0]));
			if (s == @"ROMAN")
				return @"0-" + value.ToString();
			if (s == @"ROMANNUMERALS")
				return NumberText.BuildInLatinNumbering(value, char.IsLower(format[0]));
			return value.ToString();
		}

		private string FormatDate(int value)
		{
			string format;
			if (!this.mProperties.TryGetValue(@"\@", out format))
				return value.ToString();
			return value.ToString(format);
		}

		/// <summary>
		/// Returns a string that represents the current field.
		/// </summary>
		/// <returns>
		/// A string that represents the current field.
		/// </returns>
		/// <filterpriority>2</filterpriority>
		public override string ToString()
		{
			// Example: a field whose instruction text is 'PAGE' shows as '[PAGE]'.
			return @"[" + this.mName + @"]";
		}

		/// <summary>
		/// With \l, the first bookmark whose name equals the value exactly gives a page index, or
		/// null when none matches. Otherwise an empty first argument gives an empty Url, an http,
		/// https or mailto prefix gives a Url, and anything else is stored as a file path.
		/// </summary>
		private void ResolveHyperlinkInfo(DocumentLayoutContext hereditaryProperties)
		{
			if (this.mProperties.ContainsKey(@"\l"))
			{
				Bookmark anchor = null;
				string bookmarkName = this.mProperties[@"\l"];
				var list = hereditaryProperties.GetDocumentContent().GetBookmarks();
				for (int i = 0; i < list.Count; ++i)
				{
					if (list[i].Name.Equals(bookmarkName))
					{
						anchor = list[i];
						break;
					}
				}

				if (anchor != null)
				{
					int startPageIndex = hereditaryProperties.GetPageContent().ElementToStartingPageIndexMappings[anchor.Start];
					UpdateHyperlinkInfo(new HyperlinkInfo(){ PageIndex = startPageIndex });
				}
				else
					UpdateHyperlinkInfo(null);
				return;
			}
			
			if (string.IsNullOrEmpty(GetFirstArgument()))
			{
				UpdateHyperlinkInfo(new HyperlinkInfo{ Url = string.Empty });
				return;
			}

			// The prefix test trims and upper-cases, so ' Mailto:x' counts, while the stored Url
			// keeps the untrimmed argument.
			if (GetFirstArgument().Trim().ToUpper().StartsWith(@"HTTP:") || GetFirstArgument().Trim().ToUpper().StartsWith(@"HTTPS:") || GetFirstArgument().Trim().ToUpper().StartsWith(@"MAILTO:"))
				UpdateHyperlinkInfo(new HyperlinkInfo() { Url = GetFirstArgument() });
			else
				UpdateHyperlinkInfo(new HyperlinkInfo() { FilePath = GetFirstArgument() });
		}

		/// <summary>
		/// Only TOC fields are rebuilt; every other type is ignored here.
		/// </summary>
		internal void UpdateTableOfContents(FormatContext contentBuilder)
		{
			if (mType == FieldType.Toc)
				TableOfContentsBuilder.BuildTableOfContents(this, contentBuilder);
		}
        /// <summary>
        /// Recomputes the cached result for numbering, date and page fields; HYPERLINK, TOC and
        /// unknown types fall to the default and keep their current result.
        /// </summary>
        internal void UpdateResult(DocumentLayoutContext hereditaryProperties)
        {
            switch (this.mType)
            {
	            case FieldType.Autonum:
		            UpdateFieldResult_AUTONUM(hereditaryProperties);
		            break;
                case FieldType.Date:
                    UpdateFieldResult_DATE(hereditaryProperties);
                    break;
                case FieldType.NumPages:
                    UpdateFieldResult_NUMPAGES(hereditaryProperties);
                    break;
                case FieldType.Page:
                    UpdateFieldResult_PAGE(hereditaryProperties);
                    break;
                case FieldType.PageRef:
                    UpdateFieldResult_PAGEREF(hereditaryProperties);
                    break;
                case FieldType.Section:
                    UpdateFieldResult_SECTION(hereditaryProperties);
                    break;
                case FieldType.SectionPages:
                    UpdateFieldResult_SECTIONPAGES(hereditaryProperties);
                    break;
                case FieldType.Seq:
                    UpdateFieldResult_SEQ(hereditaryProperties);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The number is the paragraph's ordinal by outline level, 0 outside a paragraph, formatted
        /// by \* and followed by the \s value or '.'. Example: ordinal 3 with no switches gives
        /// '3.'.
        /// </summary>
        private void UpdateFieldResult_AUTONUM(DocumentLayoutContext hereditaryProperties)
        {
	        Paragraph p = mStart.GetAncestor<Paragraph>();
	        int outlineLevel = p != null ? hereditaryProperties.GetOrdinalNumberByOutlineLevel(p) : 0;

	        string number = FormatNumber(outlineLevel);

	        string separator;
            if (!this.mProperties.TryGetValue(@"\s", out separator))
				separator = @".";

	        number += separator;

	        SetCachedData(number, false);
        }

        /// <summary>
        /// Uses the local time at update, so the result changes each time the field is updated;
        /// without \@ the default pattern in FormatDateTime applies.
        /// </summary>
        private void UpdateFieldResult_DATE(DocumentLayoutContext hereditaryProperties)
        {
            string format = this.mProperties.ContainsKey(@"\@") ? this.mProperties[@"\@"] : null;
	        string nowText = FormatDateTime(DateTime.Now, format);

			SetCachedData(nowText, false);
        }

		/// <summary>
		/// A null or empty format gives short day name, two-digit day, short month name and
		/// four-digit year. The first 'AM/PM', in any case, is cut from the format, since its M
		/// would be read as the month, and ' AM' or ' PM' is appended. Example: 'h:mm AM/PM' at
		/// 14:05 formats 'h:mm ' to '2:05 ' and gives '2:05  PM'.
		/// </summary>
		private string FormatDateTime(DateTime d, string format)
		{
			if (string.IsNullOrEmpty(format))
				return d.ToString(@"ddd dd MMM yyyy");

			string convertedFormat = format;
			bool amPmFound = false;
			string amPmText = @"AM/PM";
			int amPmIndex = format.IndexOf(amPmText, StringComparison.OrdinalIgnoreCase);
			if (amPmIndex > -1)
			{
				convertedFormat = convertedFormat.Substring(0, amPmIndex) + convertedFormat.Substring(amPmIndex + amPmText.Length);
				amPmFound       = true;
			}

			string dtText = d.ToString(convertedFormat);
			if (!amPmFound)
				return dtText;

			bool pm = d.TimeOfDay > TimeSpan.FromHours(12);
			return dtText + @" " + (pm ? @"PM" : @"AM");
		}

		/// <summary>
		/// Counts page canvases, one fewer when the first canvas has page number 0 and the
		/// document's page setup still holds default values. Example: 5 canvases, first numbered 0,
		/// defaults in place, gives 4.
		/// </summary>
		private void UpdateFieldResult_NUMPAGES(DocumentLayoutContext hereditaryProperties)
		{
			int totalPages = hereditaryProperties.GetPageContent().PageCanvases.Count;
			if (hereditaryProperties.GetPageContent().PageCanvases[0].PageNumber == 0 && this.Start.OwnerDocument.PageSetupInitializedWithDefaultValues)
				--totalPages;

			string text = FormatNumber(totalPages);

			SetCachedData(text, false);
        }

        /// <summary>
        /// With automatic page numbers in the context, their start index is the number; otherwise
        /// the page number mapped to this field's start character is used.
        /// </summary>
        private void UpdateFieldResult_PAGE(DocumentLayoutContext hereditaryProperties)
		{
			int pageNumber;
			if (hereditaryProperties.GetAutomaticPageNumbers().HasValue)
				pageNumber = hereditaryProperties.GetAutomaticPageNumbers().Value.GetStartIndex();
			else pageNumber = hereditaryProperties.GetPageContent().ElementToStartingPageNumberMappings[Start];

			string text = FormatNumber(pageNumber);

			SetCachedData(text, false);
		}

        /// <summary>
        /// Looks up the bookmark named by the first argument with an exact, case-sensitive match;
        /// with no argument the name is null, nothing matches and the error branch runs.
        /// </summary>
        private void UpdateFieldResult_PAGEREF(DocumentLayoutContext hereditaryProperties)
        {
	        int pageNumber;
	        var anchor = (Bookmark)null;
	        string bookmarkName = GetFirstArgument();

	        var list = hereditaryProperties.GetDocumentContent().GetBookmarks();
	        for (int i = 0; i < list.Count; ++i)
	        {
		        if (list[i].Name.Equals(bookmarkName))
		        {
			        anchor = list[i];
			        break;
		        }
	        }

	        if (anchor != null)
	        {
		        // The page comes from the first Text inside the bookmark that is not blank, or
		        // from the bookmark start when it holds none.
		        Element e = anchor.GetContent().GetElements().FirstOrDefault(r => r is Text t && !string.IsNullOrEmpty(t.Value.Trim()));
		        if (e == null)
					e = anchor.Start;

				pageNumber = hereditaryProperties.GetPageContent().ElementToStartingPageNumberMappings[e];
				int startPageIndex = hereditaryProperties.GetPageContent().ElementToStartingPageIndexMappings[e];

				string text = FormatNumber(pageNumber);

				SetCachedData(text, false);

				// With \h the page index is also recorded as a hyperlink target.
				if (this.mProperties.ContainsKey(@"\h"))
					UpdateHyperlinkInfo(new HyperlinkInfo() { PageIndex = startPageIndex });
	        }
	        else
	        {
		        // A missing bookmark writes bold error text and clears any earlier hyperlink
		        // target.
		        string error = @"*** Error!";

		        SetCachedData(error, true);
				UpdateHyperlinkInfo(null);
	        }
        }

        /// <summary>
        /// With automatic page numbers, the number is their length plus one; otherwise it comes
        /// from the section canvas holding the start's layout box.
        /// </summary>
        private void UpdateFieldResult_SECTION(DocumentLayoutContext hereditaryProperties)
        {
	        int sectionNumber;

	        if (hereditaryProperties.GetAutomaticPageNumbers().HasValue)
				sectionNumber = hereditaryProperties.GetAutomaticPageNumbers().Value.GetLength()+1;
			else sectionNumber = hereditaryProperties.GetPageContent().ElementToStartingLayoutBoxMappings[Start].GetPageCanvas().GetAncestorCanvas<SectionCanvas2>().PageIndex();

            string text = FormatNumber(sectionNumber);

            SetCachedData(text, false);
        }

        /// <summary>
        /// The section comes from automatic page numbers or from the section canvas holding the
        /// start; its page count is then read from the layout's per-section mapping.
        /// </summary>
        private void UpdateFieldResult_SECTIONPAGES(DocumentLayoutContext hereditaryProperties)
        {
			Section section;

			if (hereditaryProperties.GetAutomaticPageNumbers().HasValue)
				section = hereditaryProperties.GetAutomaticPageNumbers().Value.GetSection();
			else section = hereditaryProperties.GetPageContent().ElementToStartingLayoutBoxMappings[Start].GetPageCanvas().GetAncestorCanvas<SectionCanvas2>().Section();
			int totalSectionPages = hereditaryProperties.GetPageContent().SectionToNumberOfPagesMappings[section];

			string text = FormatNumber(totalSectionPages);

			SetCachedData(text, false);
        }

        private void UpdateFieldResult_SEQ(DocumentLayoutContext hereditaryProperties)
        {
	        // Only fields whose nearest Story is a Body are numbered; in any other story the
	        // result becomes bold error text.
	        if (!(this.Start.GetAncestor<Story>() is Body))
	        {
				SetCachedData(@"*** Error!", true);
				return;
	        }

	        // The ordinal comes from the layout context for this field's sequence, and \* then
	        // formats it.
	        int pageNumber = hereditaryProperties.GetOrdinalNumberBySeqName(this);

	        string text = FormatNumber(pageNumber);

	        SetCachedData(text, false);
        }

        private static partial class TableOfContentsBuilder
        {
	        /// <summary>
	        /// Tokenizes entry text: a quoted string matches the first alternative and adds
	        /// nothing; otherwise an optional leading tab, vertical tab or no-break space is group
	        /// t, l or w, the text up to the next such character is txt, and trailing tabs are lb.
	        /// </summary>
	        private static Regex mTocTextExpression = new Regex(@"(""(\\.|[^""\\])*"")|^\s*((?<t>\t)|(?<l>\v)|(?<w>\u00A0))?(?<txt>[^\t\v\u00A0]*)(\s*(?<lb>\t)\s*(?:"")?)*", RegexOptions.Compiled);

			/// <summary>
			/// Rebuilds the table of contents from its switches: \* limits entries to one
			/// bookmark's paragraphs, \o gives the outline levels of the entries and \n those
			/// without page numbers, \w gives a separator character, \p, \n, \f and \h change
			/// layout, and \z is passed to entry matching.
			/// </summary>
			public static void BuildTableOfContents(Field field, FormatContext contentBuilder)
	        {
		        // \* names the bookmark that limits entries; \z is kept only when non-empty.
		        string tocEntrySeqName, nPageIndFormatSwitch;
		        int hpsLevelsFrom = -1, hpsLevelsTo = -1;

		        field.mProperties.TryGetValue(@"\*", out tocEntrySeqName);

				if (!field.mProperties.TryGetValue(@"\z", out nPageIndFormatSwitch) || string.IsNullOrEmpty(nPageIndFormatSwitch))
					nPageIndFormatSwitch = null;

		        if (field.mProperties.TryGetValue(@"\n", out string pageNumbersOmittedSwitch))
		        {
			        string[] values = pageNumbersOmittedSwitch.Split(new[] {'-'});
			        // Only an "a-b" form is used; anything else leaves the range without page
			        // numbers at -1..-1.
			        if (values.Length == 2)
			        {
				        int.TryParse(values[0], out hpsLevelsFrom);
				        int.TryParse(values[1], out hpsLevelsTo);
			        }
		        }

		        // '\o "1-3"' gives levels 1..3; a value without exactly one dash gives 1..8; a
		        // non-numeric half parses to 0; no \o gives -1, which MatchesTableOfContents
		        // treats as any outline level.
		        int fromTableOfContents, toTableOfContents;
		        if (field.mProperties.TryGetValue(@"\o", out string outlineLevelsAppliedSwitch))
		        {
			        string[] values = outlineLevelsAppliedSwitch.Split(new[] {'-'});
			        if (values.Length == 2)
			        {
				        int.TryParse(values[0], out fromTableOfContents);
				        int.TryParse(values[1], out toTableOfContents);
			        }
					else
					{
						fromTableOfContents = 1;
						toTableOfContents   = 8;
					}
		        }
		        else
		        {
			        fromTableOfContents = -1;
			        toTableOfContents   = -1;
		        }

		        // \w keeps only its first character, which replaces the tab before each page
		        // number.
		        field.mProperties.TryGetValue(@"\w", out string tableOfContentsStyleName);
				if (!string.IsNullOrEmpty(tableOfContentsStyleName))
					tableOfContentsStyleName = tableOfContentsStyleName.Substring(0, 1);

				bool tocTabLeaderSwitchPresent   = field.mProperties.ContainsKey(@"\p");
				// \n is read twice: once above as the level range without page numbers, and here
				// as a flag for PopulateParagraph's tab handling.
				bool pPageNumbersOmittedFromView = field.mProperties.ContainsKey(@"\n");
				bool pAllSequences               = field.mProperties.ContainsKey(@"\f");
				bool pUseHyperlinks              = field.mProperties.ContainsKey(@"\h");

				// Bookmarks named by PAGEREF fields inside the current result are collected before
				// that result is deleted below, and their start and end markers are removed from
				// their parent lists.
				string[] existingBookmarkNames = field.mValueContentRange.Fields()
				                                       .Where(a => a.Type == FieldType.PageRef)
				                                       .Select(a => a.GetFirstArgument())
				                                       .ToArray();

				foreach (var b in contentBuilder.GetOptions().GetBookmarks().Where(a => existingBookmarkNames.Contains(a.Name)).ToArray())
				{
					b.Start.GetParentList().Remove(b.Start);
					b.End.GetParentList().Remove(b.End);
				}

				Bookmark anchor = null;
				IEnumerable<Paragraph> paragraphs;
				// With \*, entries come only from paragraphs inside that bookmark; an unknown name
				// ends the build with the error result.
				if (tocEntrySeqName != null)
				{
					anchor = contentBuilder.GetOptions().GetBookmarks().FirstOrDefault(a => a.Name.Equals(tocEntrySeqName));
					if (anchor == null)
					{
						field.SetCachedData();
						return;
					}
					paragraphs = anchor.GetContent().GetParagraphs();
				}
				else
				{
					paragraphs = contentBuilder.GetOptions().GetParagraphs();
				}

				// These lazy filters are materialized once by ToArray below, so they are not
				// re-evaluated while the document is edited afterwards.
				paragraphs = paragraphs.Where(
					a => MatchesTableOfContents(a, fromTableOfContents, toTableOfContents, 
					                            tocTabLeaderSwitchPresent, nPageIndFormatSwitch, contentBuilder));

				paragraphs = paragraphs.Where(a => !ElementQueries.IsParagraphBlank(a, false, true)).ToArray();

				// Both paragraphs are found from the separator and end before the result range is
				// cleared.
				var refParagraph = field.mSeparator.GetAncestor<Paragraph>();
				var endParagraph = field.mEnd.GetAncestor<Paragraph>();
				field.mValueContentRange.Delete();

				// When separator and end share a paragraph, the end and everything after it move
				// into a new paragraph inserted just after, which copies only explicitly set
				// style, paragraph format and mark format, so entries can go between the two.
				if (ReferenceEquals(refParagraph, endParagraph))
				{
					int tocEndFldIndex = endParagraph.Elements.IndexOf(field.mEnd.GetChildBelowAncestor<Paragraph>());
					var rest           = endParagraph.Elements.Skip(tocEndFldIndex).ToArray();
					foreach (var element in rest)
						endParagraph.Elements.Remove(element);

					var clone = new Paragraph();
					if (endParagraph.IsValueSet(Paragraph.StyleProperty))
						clone.Style = (ParagraphStyle)endParagraph.Style.Clone();
					if (endParagraph.IsValueSet(Paragraph.ParagraphFormatProperty))
						clone.ParagraphFormat = (ParagraphFormat)endParagraph.ParagraphFormat.Clone();
					if (endParagraph.IsValueSet(Paragraph.ParagraphMarkCharacterFormatProperty))
						clone.ParagraphMarkCharacterFormat = (CharacterFormat)endParagraph.ParagraphMarkCharacterFormat.Clone();

					int epIndex = endParagraph.GetParentList().IndexOf(endParagraph);
					endParagraph.GetParentList().Insert(epIndex + 1, clone);
					endParagraph = clone;
					endParagraph.Elements.AddRange(rest);
				}

				Paragraph realRefParagraph;
				// If the separator's paragraph does not contain it, that paragraph takes the first
				// entry; otherwise entries start in a new paragraph inserted right after it.
				if (!refParagraph.IsAncestorOf(field.mSeparator))
				{
					realRefParagraph = refParagraph;
				}
				else
				{
					realRefParagraph = new Paragraph();
					refParagraph.InsertAfter(realRefParagraph);
				}
				var realRefItems = (ElementCollection)realRefParagraph.GetParentList();

		        // Each later entry is inserted at indexRef + tocNum, so entries stay in source
		        // order after the first.
		        int indexRef = realRefItems.IndexOf(realRefParagraph);

				// The page setup of the field's section sets the right tab stop for every entry.
				var s = field.mStart.GetSection().PageSetup;
				int tocNum    = 0;
				foreach (var p in paragraphs)
				{
					// Paragraphs with no plain text get no entry and do not advance tocNum.
					if (string.IsNullOrEmpty(p.GetPlainText()))
						continue;

					int visualOutlineLevel = (int)contentBuilder.GetFormatProvider().GetParagraphFormat(p).OutlineLevel;
					// A stored text for the paragraph, if any, becomes a leading run plus tab, and
					// it also drops the dot leader in ApplyTocEntryFormat.
					contentBuilder.GetParagraphTexts().TryGetValue(p, out string leadingTab);

					Paragraph refPara;
					if (tocNum == 0)
						refPara = realRefParagraph;
					else
					{
						refPara = new Paragraph();
						realRefItems.Insert(indexRef + tocNum, refPara);
					}

					// Each source paragraph gets a fresh bookmark, which the entry's REF and
					// PAGEREF fields name.
					var anchorName = BuildBookmark(p);

					// With \h the entry is wrapped in a REF field: start, instruction and
					// separator here, and the end after the page number below.
					if (pUseHyperlinks)
					{
						refPara.Elements.AddRange(new Element[]
							               {
								               new Run(new FieldStart()),
								               new Run(new FieldInstructionText(@" REF " + anchorName)),
								               new Run(new FieldSeparator())
							               });
					}
					if(!string.IsNullOrEmpty(leadingTab))
						refPara.Elements.AddRange(new Element[] {new Run(leadingTab), new Run(new SpecialCharacter(SpecialCharacterType.Tab))});

					PopulateParagraph(refPara, p, pAllSequences, pPageNumbersOmittedFromView);

					// The page-number PAGEREF is added only for levels outside the \n range. With
					// no valid \n the range is -1..-1, so every entry gets a page number.
					if (visualOutlineLevel < hpsLevelsFrom ||
					    visualOutlineLevel > hpsLevelsTo)
					{
						// The \w character replaces the tab; either one sits just before the
						// PAGEREF.
						if (string.IsNullOrEmpty(tableOfContentsStyleName))
							refPara.Elements.Add(new Run(new SpecialCharacter(SpecialCharacterType.Tab)));
						else
							refPara.Elements.Add(new Run(tableOfContentsStyleName));

						// The PAGEREF is added with error text as its result; it shows a number
						// only once UpdateResult runs for it.
						refPara.Elements.AddRange(new Element[]
						               {
							               new Run(new FieldStart()), 
							               new Run(new FieldInstructionText(@" PAGEREF " + anchorName + @" h")),
							               new Run(new FieldSeparator()),
							               new Run(@"*** Error!"),
							               new Run(new FieldEnd())
						               });
					}
					if (pUseHyperlinks)
					{
						refPara.Elements.AddRange(new Element[]
							               {
								               new Run(new FieldEnd())
							               });
					}

					ApplyTocEntryFormat(field, contentBuilder, refPara, visualOutlineLevel, leadingTab, s);

					++tocNum;
				}
	        }

			/// <summary>
			/// A paragraph is an entry when its outline level lies in the from-to range, or, with
			/// no range (-1), when it has any outline level at all.
			/// </summary>
			private static bool MatchesTableOfContents(Paragraph paragraph, int from, int to, bool tabLeaderSwitch, string pageNumberSwitch, FormatContext contentBuilder)
			{
				int level = (int)contentBuilder.GetFormatProvider().GetParagraphFormat(paragraph).OutlineLevel;
				// Body-text paragraphs never qualify, even when no range is given.
				if (level == (int)OutlineLevel.BodyText)
					return false;
				return from < 0 || (level >= from && level <= to);
			}

			/// <summary>
			/// Formats an entry: the document's "TOC n" style for its level when there is one,
			/// else an indent of a quarter inch per level below the first; a right tab stop at the
			/// right margin, with a dot leader unless a leading tab is given, aligns the page
			/// number.
			/// </summary>
			private static void ApplyTocEntryFormat(Field field, FormatContext contentBuilder, Paragraph entry, int level, string leadingTab, PageSetup pageSetup)
			{
				// Style names compare ignoring case, so 'toc 2' matches level 2. Example without a
				// style: level 3 gets 0.5 inch of indent, levels 0 and 1 get none.
				Style style = field.mStart.OwnerDocument?.Styles.FirstOrDefault(a => a is ParagraphStyle && string.Equals(a.Name, "TOC " + level, StringComparison.OrdinalIgnoreCase));
				if (style != null)
					entry.Style = (ParagraphStyle)style;
				else
					entry.ParagraphFormat.LeftIndentation = Length.FromInches(0.25 * Math.Max(0, level - 1));
				// The tab position is the text width: page width minus both side margins.
				Length right = pageSetup.PageSize.Width - pageSetup.PageMargins.Left - pageSetup.PageMargins.Right;
				entry.ParagraphFormat.TabStops.Add(new TabStop(right, TabStopAlignment.Right, string.IsNullOrEmpty(leadingTab) ? TabStopLeader.Dot : TabStopLeader.None));
			}

			/// <summary>
			/// Wraps the paragraph's runs in a new bookmark, start before the first descendant run
			/// and end after the last; the name is the prefix plus a GUID in 'N' form, 32 hex
			/// digits without hyphens, so names do not collide.
			/// </summary>
			private static string BuildBookmark(Paragraph p)
			{
				Run rStart = null, rEnd = null;
				foreach (Run r in p.Descendants(a => a is Run))
				{
					if (rStart == null)
						rStart = r;
					rEnd = r;
				}
				const string bmPrefix = "TocBookmark";
				string bookmarkName = bmPrefix + Guid.NewGuid().ToString(@"N");
				var bookmarkStart = new BookmarkStart(bookmarkName);
				rStart.InsertBefore(bookmarkStart);
				var bookmarkEnd = new BookmarkEnd(bookmarkName);
				rEnd.InsertAfter(bookmarkEnd);
				return bookmarkName;
			}

			/// <summary>
			/// Copies the source's text, line breaks and tabs into one new run, then converts: line
			/// breaks become spaces unless \f is set, and tabs become spaces except the first when
			/// \n is set, which stays and gets a left tab stop at 1.26 cm.
			/// </summary>
			private static void PopulateParagraph(Paragraph refPara, Paragraph p, bool pAllSequences, bool pPageNumbersOmittedFromView)
			{
				var run                = new Run();
				refPara.Elements.Add(run);
				var items = p.Descendants(a => (a is Text || a is SpecialCharacter)).ToList();
				for (int i = 0; i < items.Count; ++i)
				{
					if (items[i] is Text text)
					{
						// Regex tokens become new elements, checked in the order txt, l, lb for
						// each match.
						var matches = mTocTextExpression.Match(text.Value);
						for(; matches.Success; matches = matches.NextMatch())
						{
							if (matches.Groups[@"txt"].Success)
								run.Elements.Add(new Text(matches.Groups[@"txt"].Value));
							else if (matches.Groups[@"l"].Success)
								run.Elements.Add(new SpecialCharacter(SpecialCharacterType.LineBreak));
							else if (matches.Groups[@"lb"].Success)
								run.Elements.Add(new SpecialCharacter(SpecialCharacterType.Tab));
						}
					}
					else if (items[i] is SpecialCharacter character && character.Type == SpecialCharacterType.LineBreak)
						run.Elements.Add(new SpecialCharacter(SpecialCharacterType.LineBreak));
					else if (items[i] is SpecialCharacter && ((SpecialCharacter)items[i]).Type == SpecialCharacterType.Tab)
						run.Elements.Add(new SpecialCharacter(SpecialCharacterType.Tab));
				}

				bool firstTabChanged = false;
				for(int i = 0; i < run.Elements.Count;++i)
				{
					if (run.Elements[i] is SpecialCharacter r)
					{
						if (r.Type == SpecialCharacterType.LineBreak)
						{
							if (!pAllSequences)
							{
								// RemoveAt followed by Insert at the same index keeps i valid, so
								// the loop needs no index adjustment.
								run.Elements.RemoveAt(i);
								run.Elements.Insert(i, new Text(@" "));
							}
						}
						else if (r.Type == SpecialCharacterType.Tab)
						{
							if (!pPageNumbersOmittedFromView || firstTabChanged)
							{
								run.Elements.RemoveAt(i);
								run.Elements.Insert(i, new Text(@" "));
							}
							else
							{
								refPara.ParagraphFormat.TabStops.Add(new TabStop(Length.FromCentimeters(1.26), TabStopAlignment.Left, TabStopLeader.None));
								firstTabChanged = true;
							}
						}
					}
				}

				// Removes leading whitespace-only texts, stopping at the first non-blank text or
				// at any special character.
				while (run.Elements.Count > 0)
				{
					var q = run.Elements[0];

					if (q is Text t && string.IsNullOrWhiteSpace(t.Value))
						run.Elements.RemoveAt(0);
					else
						break;
				}
			}
		}
	}
}
