/*
 * Models one document field that is delimited by start, optional separator and end characters, and
 * computes its result from a document layout. On construction it finds its own separator and end
 * while skipping any nested fields. It then reads the instruction text between the start and the
 * separator (or the end) and parses it with a regular expression into a type, positional arguments
 * and named switches. The layout pipeline calls Update or MergeContent for number and date fields,
 * which overwrite the runs between separator and end. It calls CachePlainTextValues for hyperlink
 * and table-of-contents fields. Building a table of contents rewrites the surrounding paragraphs
 * and inserts bookmarks and nested field characters into the document.
 */
namespace Cyledex.Documents.ObjectModel.Fields
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Represents a field in document.
    /// </summary>
    public class Field
    {
        /// <summary>
        /// The pattern text comes from the shared string table, and the regex built from it names
        /// its groups by further table entries that Parse reads.
        /// </summary>
        private static readonly string fieldPattern = StringTable.GetString(-527953299);

        /// <summary>
        /// Static, compiled and case-insensitive, so one instance serves every field; Parse applies
        /// it to the whole instruction text.
        /// </summary>
        private static readonly Regex regexField = new Regex(fieldPattern,
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        private static readonly string labelPattern = StringTable.GetString(-527953202);

        /// <summary>
        /// Applied in Parse to each capture of one group, to split that capture into a switch name
        /// and a value.
        /// </summary>
        private static readonly Regex regexLabel = new Regex(labelPattern,
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Parse fills this in capture order; GetFirstArgument reads only index 0, which serves as
        /// the bookmark name for page references and as the target for hyperlinks.
        /// </summary>
        private readonly List<string> arguments = new List<string>();

        /// <summary>
        /// Keyed by the switch name exactly as captured, using the default case-sensitive string
        /// comparer; when a name repeats, only its first occurrence is kept.
        /// </summary>
        private readonly Dictionary<string, string> switches = new Dictionary<string, string>();

        /// <summary>
        /// Raw text between the start and the separator (or the end), kept for ToString.
        /// </summary>
        private string fieldInstructionTextString;

        /// <summary>
        /// Range from the separator to the end that holds the displayed result; it stays null when
        /// the field has no separator, and SetResultText then does nothing.
        /// </summary>
        private Range fieldInstructionTextRange;

        private FieldType type;

        private FieldStart fieldStart;

        private FieldSeparator fieldSeparator;

        private FieldEnd fieldEnd;

        /// <summary>
        /// Set by hyperlink building and by page references; null means the bookmark was not found
        /// or nothing has been built yet.
        /// </summary>
        private HyperlinkInfo cachedResult;

        /// <summary>
        /// Locating and parsing all happen here, so a start without a matching end throws during
        /// construction and no Field is created for it.
        /// </summary>
        internal Field(FieldStart start)
        {
            fieldStart = start;
            this.Initialize();
        }

        /// <summary>
        /// Gets the type of the field.
        /// </summary>
        public FieldType Type => type;

        /// <summary>
        /// Gets the field start element.
        /// </summary>
        public FieldStart Start => fieldStart;

        /// <summary>
        /// Gets the field separator element.
        /// </summary>
        public FieldSeparator Separator => fieldSeparator;

        /// <summary>
        /// Gets the field end element.
        /// </summary>
        public FieldEnd End => fieldEnd;

        /// <summary>
        /// Returns the separator-to-end range, which holds the displayed result despite the field's
        /// name; it is null for fields without a separator.
        /// </summary>
        internal Range GetResultRange()
        {
            return fieldInstructionTextRange;
        }

        internal string GetFirstArgument()
        {
            // Null when Parse captured no argument, including when the instruction text did not
            // match at all.
            return arguments.Count <= 0 ? null : arguments[0];
        }

        internal HyperlinkInfo GetCachedResult()
        {
            return cachedResult;
        }

        private void SetCachedResult(HyperlinkInfo fieldValue)
        {
            cachedResult = fieldValue;
        }

        private void Initialize()
        {
            // The separator is searched first because the search for the end then starts from it;
            // nested fields are skipped so that their characters are not claimed.
            fieldSeparator = this.FindMatchingCharacter<FieldSeparator>(fieldStart);

            // Null-conditional because a field without a separator is valid.
            fieldSeparator?.SetField(this);

            // Without a separator, the search for the end starts at the start character itself.
            fieldEnd = this.FindMatchingCharacter<FieldEnd>(fieldSeparator == null ? (FieldCharacter)fieldStart : fieldSeparator);
            if (fieldEnd == null)
            {
                throw new Exception(StringTable.GetString(-527953026));
            }

            fieldEnd.SetField(this);

            // Instruction text spans from the start to the separator, or from the start to the end
            // when there is no separator.
            Range range = new Range(fieldStart, fieldSeparator == null ? (Element)fieldEnd : fieldSeparator, true);
            this.fieldInstructionTextString = range.GetText();
            this.Parse(this.fieldInstructionTextString);
            // Only fields with a separator get a result range; the others keep null.
            if (fieldSeparator != null)
            {
                this.fieldInstructionTextRange = new Range(fieldSeparator, fieldEnd, true);
            }
        }

        /// <summary>
        /// Walks forward from start, and whenever another field start is met it jumps to that
        /// nested field's end and continues, so only characters at this nesting level count.
        /// Example: for start A, start B, end B, end A, a search for an end from A finds start B,
        /// jumps to end B, then returns end A. It returns null when FindNext finds nothing more.
        /// The predicate excludes the element the search currently stands on.
        /// </summary>
        private T FindMatchingCharacter<T>(FieldCharacter start) where T : FieldCharacter
        {
            FieldCharacter next = start;
            while (true)
            {
                next = (FieldCharacter)next.FindNext(a => (a is FieldStart || a is T) && (a != next));
                if (next == null)
                {
                    return null;
                }
                if (next is FieldStart)
                {
                    next = ((FieldStart)next).Field.End;
                }
                else
                {
                    break;
                }
            }

            return (T)next;
        }

        private void Parse(string fieldText)
        {
            // When there is no match the type becomes Unknown, and no arguments or switches are
            // recorded.
            Match match = regexField.Match(fieldText);
            if (!match.Success)
            {
                this.type = FieldType.Unknown;
                return;
            }

            // The label is read from a named group whose name is itself a table entry.
            Group labelGroup = match.Groups[StringTable.GetString(-527953104)];
            var label = labelGroup.Value;
            // The label is compared upper-cased against table entries; the when-guards are checked
            // in order, the first equal one sets the type, and an unmatched label gives Unknown.
            switch (label.ToUpper())
            {
                case var name when name == StringTable.GetString(-527953141):
                    this.type = FieldType.Date;
                    break;
                case var name when name == StringTable.GetString(-527953122):
                    this.type = FieldType.Hyperlink;
                    break;
                case var name when name == StringTable.GetString(-527952914):
                    this.type = FieldType.NumPages;
                    break;
                case var name when name == StringTable.GetString(-527952899):
                    this.type = FieldType.Page;
                    break;
                case var name when name == StringTable.GetString(-527952912):
                    this.type = FieldType.PageRef;
                    break;
                case var name when name == StringTable.GetString(-527952954):
                    this.type = FieldType.Section;
                    break;
                case var name when name == StringTable.GetString(-527952940):
                    this.type = FieldType.SectionPages;
                    break;
                case var name when name == StringTable.GetString(-527952985):
                    this.type = FieldType.Toc;
                    break;
                default:
                    this.type = FieldType.Unknown;
                    break;
            }

            // Each capture of this group is appended to the positional argument list, in order.
            Group switchesGroup = match.Groups[StringTable.GetString(-527952967)];
            for (var i = 0; i < switchesGroup.Captures.Count; i++)
            {
                this.arguments.Add(switchesGroup.Captures[i].Value);
            }

            // Each capture of this group is matched against the label regex; captures that do not
            // match are dropped, and the rest become name/value switches.
            Group argumentsGroup = match.Groups[StringTable.GetString(-527953016)];
            for (var i = 0; i < argumentsGroup.Captures.Count; i++)
            {
                Match matchLabel = regexLabel.Match(argumentsGroup.Captures[i].Value);
                if (!matchLabel.Success)
                {
                    continue;
                }

                var switchName = matchLabel.Groups[StringTable.GetString(-527952995)].Value;
                var switchValue = matchLabel.Groups[StringTable.GetString(-527954833)].Value;

                // A repeated switch name keeps its first value rather than letting Add throw.
                if (!this.switches.ContainsKey(switchName))
                {
                    this.switches.Add(switchName, switchValue);
                }
            }
        }

        // The phases of Cyledex.Documents' document pipeline (Document.Layout/LayoutStory): a Date field is
        // merged before the pages are laid out; every other field reads the layout (page numbers,
        // page counts, section of an element), so it is merged after it.

        /// <summary>
        /// The phase of Document.Layout in which this field is updated.
        /// </summary>
        internal FieldUpdatePhase PrimaryMergeType
        {
            get { return this.type == FieldType.Date ? FieldUpdatePhase.Content : FieldUpdatePhase.NumberOfPages; }
        }

        /// <summary>
        /// Rebuilds the result content that is built from other content (table of contents,
        /// hyperlink) once a layout is known; before that (no layout) nothing is built.
        /// </summary>
        internal void CachePlainTextValues(DocumentContext context)
        {
            // Without a layout there are no page numbers and no format resolver for BuildToc or
            // BuildHyperlink, so nothing is built.
            if (context.GetLayout() == null)
            {
                return;
            }

            // Each of these methods returns at once unless the type matches, so at most one of
            // them does any work.
            this.UpdateToc(context);
            this.UpdateHyperlink(context);
        }

        /// <summary>
        /// Rebuilds the table of contents and hyperlink results against the final layout.
        /// </summary>
        internal void CachePlainTextValuesAffectedByTotalPagesCount(DocumentContext context)
        {
            this.CachePlainTextValues(context);
        }

        /// <summary>
        /// Updates the field's result from the context (see <see cref="Update"/>).
        /// </summary>
        internal void MergeContent(DocumentContext context)
        {
            this.Update(context);
        }

        internal void UpdateHyperlink(DocumentContext context)
        {
            if (this.type != FieldType.Hyperlink)
            {
                return;
            }

            this.BuildHyperlink(context);
        }

        internal void UpdateToc(DocumentContext context)
        {
            if (this.type != FieldType.Toc)
            {
                return;
            }

            this.BuildToc(context);
        }

        internal void Update(DocumentContext context)
        {
            // Hyperlink, Toc and Unknown have no case here; the first two are built through
            // CachePlainTextValues instead.
            switch (this.type)
            {
                case FieldType.Date:
                    this.UpdateDate(context);
                    break;
                case FieldType.NumPages:
                    this.UpdateNumPages(context);
                    break;
                case FieldType.Page:
                    this.UpdatePage(context);
                    break;
                case FieldType.PageRef:
                    this.UpdatePageRef(context);
                    break;
                case FieldType.Section:
                    this.UpdateSection(context);
                    break;
                case FieldType.SectionPages:
                    this.UpdateSectionPages(context);
                    break;
            }
        }

        /// <summary>
        /// Writes value into the first Run found in the result range. When the range has no Run, it
        /// creates one and inserts it at the index of the paragraph child that contains the
        /// separator.
        /// </summary>
        private void SetResultText(string value, bool isError)
        {
            if (fieldInstructionTextRange == null)
            {
                return;
            }

            var run = (Run)null;
            for (var i = 0; i < fieldInstructionTextRange.GetElements().Count; ++i)
            {
                if (!(fieldInstructionTextRange.GetElements()[i] is Run))
                {
                    continue;
                }

                run = (Run)fieldInstructionTextRange.GetElements()[i];
                break;
            }

            if (run == null)
            {
                run = new Run();
                var paragraph = fieldSeparator.FindAncestor<Paragraph>();
                var current = fieldSeparator.GetChildBeforeAncestor<Paragraph>();
                paragraph.Elements.Insert(paragraph.Elements.IndexOf(current), run);
            }

            // The previous content of a reused run is replaced by a single Text.
            run.Elements.Clear();
            run.Elements.Add(new Text(value));

            if (isError)
            {
                // Only errors change formatting, by setting bold.
                run.CharacterFormat.Bold = true;
            }

            // RemoveElements on the span from the written run to the end of the result range
            // discards what remained of the previous result.
            Range range = new Range(run, fieldInstructionTextRange.End, true);
            range.RemoveElements();
        }

        /// <summary>
        /// Empties the result range, then inserts a bold run holding the table's error text at the
        /// index of the paragraph child that contains the separator. BuildToc uses this when its
        /// bookmark switch names a missing bookmark.
        /// </summary>
        private void SetErrorResult()
        {
            fieldInstructionTextRange.RemoveElements();
            Run run = new Run(StringTable.GetString(-527954822));
            run.CharacterFormat = new CharacterFormat { Bold = true };
            Paragraph paragraph = fieldSeparator.FindAncestor<Paragraph>();
            Element current = fieldSeparator.GetChildBeforeAncestor<Paragraph>();
            paragraph.Elements.Insert(paragraph.Elements.IndexOf(current), run);
        }

        private string FormatNumber(int num)
        {
            // Without the format switch, the number is printed as plain decimal.
            if (!this.switches.TryGetValue(StringTable.GetString(-527954859), out var format))
            {
                return num.ToString();
            }

            // The comparison uses the upper-cased value, while the case of the value's first
            // character picks lower- or upper-case output for the roman and letter styles; for
            // example, a value starting with a lower-case letter gives lower-case numerals.
            var formatName = format.ToUpper();
            if (formatName == StringTable.GetString(-527954899))
            {
                return NumeralConverter.ToRomanNumeral(num, char.IsLower(format[0]));
            }

            if (formatName == StringTable.GetString(-527954882))
            {
                return num.ToString();
            }

            if (formatName == StringTable.GetString(-527954893))
            {
                // Wraps the decimal number between two table strings.
                return StringTable.GetString(-527954928) + num.ToString() + StringTable.GetString(-527954711);
            }

            if (formatName == StringTable.GetString(-527954916))
            {
                return NumeralConverter.ToLetterLabel(num, char.IsLower(format[0]));
            }

            // An unrecognised format name falls back to plain decimal.
            return num.ToString();
        }

        private string FormatNumberWithPicture(int num)
        {
            // Applies the switch value as a .NET custom numeric format string; for example, "000"
            // turns 7 into "007".
            return this.switches.TryGetValue(StringTable.GetString(-527950480), out var format) ? num.ToString(format) : num.ToString();
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Returns the instruction text wrapped between two table strings.
            return StringTable.GetString(-527954718) + this.fieldInstructionTextString + StringTable.GetString(-527954693);
        }

        /// <summary>
        /// Stores a HyperlinkInfo in the cache. With the bookmark switch it is a page-number link
        /// to the bookmark's page; otherwise it is a URL or a target taken from the first argument.
        /// Bookmark names are compared case-sensitively with Equals.
        /// </summary>
        private void BuildHyperlink(DocumentContext context)
        {
            if (this.switches.ContainsKey(StringTable.GetString(-527954740)))
            {
                var bookmarkId = this.switches[StringTable.GetString(-527954740)];
                var bookmark = (Bookmark)null;
                var bookmarks = context.GetDocument().Bookmarks;
                for (var i = 0; i < bookmarks.Count; i++)
                {
                    if (!bookmarks[i].Name.Equals(bookmarkId))
                    {
                        continue;
                    }

                    bookmark = bookmarks[i];
                    break;
                }

                // A missing bookmark clears the cached link.
                if (bookmark == null)
                {
                    this.SetCachedResult(null);
                    return;
                }

                // Page lookup keyed by the bookmark's start element in the layout's page-number
                // map.
                var position = context.GetLayout().GetPageNumbers()[bookmark.Start];
                HyperlinkInfo fieldValue = new HyperlinkInfo();
                fieldValue.SetPageNumber(position);
                this.SetCachedResult(fieldValue);

                return;
            }

            // The first argument is trimmed and upper-cased only for the prefix test; the
            // untrimmed argument is what gets stored as the URL or target.
            if (this.GetFirstArgument().Trim().ToUpper().StartsWith(StringTable.GetString(-527954748)))
            {
                var fieldValue = new HyperlinkInfo();
                fieldValue.SetUrl(this.GetFirstArgument());
                this.SetCachedResult(fieldValue);
            }
            else
            {
                var fieldValue = new HyperlinkInfo();
                fieldValue.SetTarget(this.GetFirstArgument());
                this.SetCachedResult(fieldValue);
            }
        }

        /// <summary>
        /// Regenerates the table of contents inside the result range. It picks heading paragraphs,
        /// bookmarks each one, and writes one entry paragraph per heading with an optional label,
        /// an optional hyperlink wrapper and a page-reference field.
        /// </summary>
        private void BuildToc(DocumentContext context)
        {
            this.switches.TryGetValue(StringTable.GetString(-527954726), out var bookmarkViewText);
            var useBookmarkViewText = this.switches.ContainsKey(StringTable.GetString(-527954734));

            // Levels 1 through 8 are listed by default; the level-range switch replaces them only
            // when its value contains exactly one dash, so "2-4" lists levels 2 to 4. A
            // non-numeric side becomes 0, because int.TryParse sets its out value to 0 on failure.
            var headingsLevelsRangeBeg = 1;
            var headingsLevelsRangeEnd = 8;
            switch (this.switches.TryGetValue(StringTable.GetString(-527950788), out var levelRange))
            {
                case true when levelRange.Split('-').Length == 2:
                    int.TryParse(levelRange.Split('-')[0], out headingsLevelsRangeBeg);
                    int.TryParse(levelRange.Split('-')[1], out headingsLevelsRangeEnd);
                    break;
            }

            // Entries whose levels fall inside this range get no page number. The 0-0 default
            // excludes only level 0, so every listed entry gets one; "1-1" drops page numbers for
            // level-1 entries only.
            var tocHeadingLevelRangeBeg = 0;
            var tocHeadingLevelRangeEnd = 0;
            switch (this.switches.TryGetValue(StringTable.GetString(-527954774), out var tocSpecifier))
            {
                case true when tocSpecifier.Split('-').Length == 2:
                    int.TryParse(tocSpecifier.Split('-')[0], out tocHeadingLevelRangeBeg);
                    int.TryParse(tocSpecifier.Split('-')[1], out tocHeadingLevelRangeEnd);
                    break;
            }

            if (this.switches.TryGetValue(StringTable.GetString(-527954782), out string separatorValue))
            {
                // Only the first character of the separator switch is used between the entry text
                // and the page number.
                separatorValue = separatorValue.Substring(0, 1);
            }

            var isFieldContentVisible = this.switches.ContainsKey(StringTable.GetString(-527954758));
            var isPageNumbersVisible = this.switches.ContainsKey(StringTable.GetString(-527954806));
            var isPageNumbersHIdden = this.switches.ContainsKey(StringTable.GetString(-527954766));

            // Bookmarks referenced by page-reference fields in the current result come from a
            // previous build. Removing their start and end elements from the headings keeps stale
            // bookmarks from piling up on each rebuild.
            var bookmarksTocEntries = (from bookmark in this.fieldInstructionTextRange.Fields
                                       where bookmark.Type == FieldType.PageRef
                                       select bookmark.GetFirstArgument()).ToArray();

            foreach (var bookmark in (from Bookmark bm in context.GetDocument().Bookmarks
                                      where bookmarksTocEntries.Contains(bm.Name)
                                      select bm).ToArray())
            {
                bookmark.Start.GetContainingList().Remove(bookmark.Start);
                bookmark.End.GetContainingList().Remove(bookmark.End);
            }

            IEnumerable<Paragraph> paragraphs;

            // With this switch, headings are taken only from that bookmark's span; a missing
            // bookmark yields the error result, and nothing else is built.
            if (bookmarkViewText != null)
            {
                Bookmark tocBookmark = context.GetDocument().Bookmarks.FirstOrDefault(a => a.Name.Equals(bookmarkViewText));
                if (tocBookmark == null)
                {
                    this.SetErrorResult();
                    return;
                }

                paragraphs = tocBookmark.GetElementSpan().Paragraphs;
            }
            else
            {
                paragraphs = context.GetDocument().Paragraphs;
            }

            // Body-text paragraphs never qualify, and unless that switch is present, paragraphs
            // without a style are excluded too. ToArray fixes the set before the document is
            // modified below.
            paragraphs = isFieldContentVisible
                ? paragraphs.Where(a => !(context.GetLayout().GetFormatResolver().GetParagraphFormat(a).OutlineLevel == OutlineLevel.BodyText)).ToArray()
                : paragraphs.Where(a => a.Style != null && !(context.GetLayout().GetFormatResolver().GetParagraphFormat(a).OutlineLevel == OutlineLevel.BodyText)).ToArray();

            Paragraph startPara = this.fieldSeparator.FindAncestor<Paragraph>();
            Paragraph endPara = this.fieldEnd.FindAncestor<Paragraph>();

            {
                // Previous entries are cleared before the new ones are written.
                this.fieldInstructionTextRange.RemoveElements();

                // When the separator and the end share a paragraph, everything from the end's
                // paragraph child onward moves into a new paragraph placed after it, so the
                // generated entries go in between and the end stays after them. Style, paragraph
                // format and mark format are cloned only where they are set explicitly on the
                // original.
                if (startPara == endPara)
                {
                    var index = endPara.Elements.IndexOf(this.fieldEnd.GetChildBeforeAncestor<Paragraph>());
                    var paraIntermElements = endPara.Elements.Skip(index).ToArray();
                    foreach (var element in paraIntermElements)
                    {
                        endPara.Elements.Remove(element);
                    }

                    var intermPara = new Paragraph();

                    if (endPara.HasValue(Paragraph.StyleProperty))
                    {
                        intermPara.Style = (ParagraphStyle)endPara.Style.Clone();
                    }

                    if (endPara.HasValue(Paragraph.ParagraphFormatProperty))
                    {
                        intermPara.ParagraphFormat = (ParagraphFormat)endPara.ParagraphFormat.Clone();
                    }

                    if (endPara.HasValue(Paragraph.ParagraphMarkCharacterFormatProperty))
                    {
                        intermPara.ParagraphMarkCharacterFormat = (CharacterFormat)endPara.ParagraphMarkCharacterFormat.Clone();
                    }

                    var intermParaIndex = endPara.GetContainingList().IndexOf(endPara);
                    endPara.GetContainingList().Insert(intermParaIndex + 1, intermPara);

                    endPara = intermPara;
                    endPara.Elements.AddRange(paraIntermElements);
                }

                // Entries are inserted into the list that holds the separator's paragraph.
                var items = startPara.GetContainingList();
                var startParaIndex = items.IndexOf(startPara);

                var paragCount = 0;
                foreach (var para in paragraphs)
                {
                    // Empty headings, and headings with levels outside the level range, are
                    // skipped without using an entry slot.
                    if (string.IsNullOrEmpty(para.GetPlainText()))
                    {
                        continue;
                    }

                    var paraOutlineLevel = (int)context.GetLayout().GetFormatResolver().GetParagraphFormat(para).OutlineLevel;
                    if (paraOutlineLevel < headingsLevelsRangeBeg || paraOutlineLevel > headingsLevelsRangeEnd)
                    {
                        continue;
                    }

                    // The layout's list label for the heading, or null when the layout has none.
                    context.GetLayout().GetListLabels().TryGetValue(para, out var bookmarkView);

                    // We use available paragraphs then create new ones
                    Paragraph insertPara;
                    if (paragCount == 0)
                    {
                        insertPara = startPara;
                    }
                    else
                    {
                        insertPara = new Paragraph();
                        // Entry n (counting from 0) goes at startParaIndex + n, directly after the
                        // previous entry; for example, with the separator's paragraph at index 4,
                        // the third entry lands at index 6.
                        items.Insert(startParaIndex + paragCount, insertPara);
                    }

                    // A GUID makes each bookmark name unique, and the bookmark wraps the whole
                    // heading paragraph so that the entry's fields can refer to it.
                    var uniqueBkName = StringTable.GetString(-527954814) + Guid.NewGuid().ToString(StringTable.GetString(-527954795));
                    var start = new BookmarkStart(uniqueBkName);
                    para.Elements.Insert(0, start);
                    var end = new BookmarkEnd(uniqueBkName);
                    para.Elements.Add(end);

                    // With the hyperlink switch, the entry opens a nested field whose instruction
                    // names the new bookmark; its end is appended after the page number below.
                    if (useBookmarkViewText)
                    {
                        insertPara.Elements.AddRange(new Element[]
                        {
                                new Run(new FieldStart()),
                                new Run(new FieldInstructionText(StringTable.GetString(-527954579) + uniqueBkName)),
                                new Run(new FieldSeparator())
                        });
                    }

                    // A label is followed by a tab, which lines up with the tab stop
                    // FormatTocParagraph adds for labelled entries.
                    if (!string.IsNullOrEmpty(bookmarkView))
                    {
                        insertPara.Elements.AddRange(new Element[] { new Run(bookmarkView), new Run(SpecialCharacterType.Tab) });
                    }

                    this.CopyTocEntryText(insertPara, para, isPageNumbersVisible, isPageNumbersHIdden);

                    // The page-number part is the separator character (or a tab when there is
                    // none), followed by a nested field that references the new bookmark, with a
                    // table placeholder text between its separator and its end.
                    if ((paraOutlineLevel < tocHeadingLevelRangeBeg) || (paraOutlineLevel > tocHeadingLevelRangeEnd))
                    {
                        if (string.IsNullOrEmpty(separatorValue))
                        {
                            insertPara.Elements.Add(new Run(SpecialCharacterType.Tab));
                        }
                        else
                        {
                            insertPara.Elements.Add(new Run(separatorValue));
                        }

                        insertPara.Elements.AddRange(new Element[]
                        {
                                new Run(new FieldStart()),
                                new Run(new FieldInstructionText(StringTable.GetString(-527954567) + uniqueBkName + StringTable.GetString(-527954616))),
                                new Run(new FieldSeparator()),
                                new Run(StringTable.GetString(-527954622)),
                                new Run(new FieldEnd())
                        });
                    }

                    if (useBookmarkViewText)
                    {
                        insertPara.Elements.AddRange(new Element[] { new Run(new FieldEnd()) });
                    }

                    this.FormatTocParagraph(context, insertPara, paraOutlineLevel, bookmarkView);

                    paragCount++;
                }
            }
        }

        /// <summary>
        /// Indents the entry 0.39 cm per level beyond the first (level 3 gives 0.78 cm), sets 5 pt
        /// of space after, applies the style named by a table prefix plus the level, and replaces
        /// the tab stops.
        /// </summary>
        private void FormatTocParagraph(DocumentContext context, Paragraph p, int headingLevel, string bookmarkViewText)
        {
            var paraFormat = p.ParagraphFormat;

            var left = Length.FromCentimeters(0.39 * (headingLevel - 1));
            paraFormat.LeftIndentation = left.Points;

            paraFormat.SpaceAfter = Length.FromPoints(5);

            var styleName = StringTable.GetString(-527954598) + headingLevel.ToString();
            // Style names are upper-cased before comparison with the built name; SingleOrDefault
            // yields null when none matches and throws if several match.
            p.Style = (ParagraphStyle)this.fieldStart.OwnerDocument.Styles.SingleOrDefault(a => a.Name.ToUpper().Equals(styleName) &&
                                                                                a is ParagraphStyle);

            var paragraphTabStops = p.Style?.ParagraphFormat.TabStops;

            var pageSetup = this.fieldStart.GetSection().PageSetup;
            var pageMargins = pageSetup.PageMargins;

            var gutter = pageMargins.GutterPosition == GutterPosition.Left ? pageMargins.Gutter.Points : 0;

            var rightGutter = pageMargins.GutterPosition == GutterPosition.Right ? pageMargins.Gutter.Points : 0;

            // The right tab sits at the text width: page width minus both margins and the gutter
            // on whichever side it is. For example, a 612 pt page with 72 pt margins and no gutter
            // gives 468 pt.
            var rightTabStop = pageSetup.PageSize.Width.Points - (pageSetup.PageMargins.Left.Points + pageSetup.PageMargins.Right.Points + gutter + rightGutter);

            var tabToPageNumber = new TabStop(rightTabStop, TabStopAlignment.Right, TabStopLeader.Dot);

            // For labelled entries, a left tab is placed 12.94 pt past the indent plus the label's
            // measured width, using the resolved format of the paragraph's first Run, so the text
            // after the label's tab starts there.
            if (!string.IsNullOrEmpty(bookmarkViewText))
            {
                CharacterFormat charFormatTempLeader =
                    Format.CreateResolvedFormat<CharacterFormat>((Run)p.Elements.First(a => a is Run), CharacterFormatResolveMode.Normal);
                double wWidth = FontMetrics.MeasureText(bookmarkViewText, FontMetrics.ToXFont(charFormatTempLeader));

                var tempLeaderTab = left.Points + wWidth + 12.94;
                var tocFirstItemTab = new TabStop(tempLeaderTab, TabStopAlignment.Left, TabStopLeader.None);

                // In both branches, any tab stops read from the style above are replaced by a new
                // collection.
                paragraphTabStops = new TabStopCollection();

                (paragraphTabStops as TabStopCollection)?.Add(tocFirstItemTab);
                (paragraphTabStops as TabStopCollection)?.Add(tabToPageNumber);
            }
            else
            {
                paragraphTabStops = new TabStopCollection();

                (paragraphTabStops as TabStopCollection)?.Add(tabToPageNumber);
            }

            p.ParagraphFormat.TabStops = paragraphTabStops;
        }

        /// <summary>
        /// Appends one run to the entry paragraph holding the heading's text, line breaks and tabs.
        /// Each Text is split by a regex with three named groups into text, line-break and tab
        /// pieces. Afterwards, line breaks become a table text unless keepLineBreaks is true. Tabs
        /// also become that text, except the first one when keepFirstTab is true, which instead
        /// adds a 1.26 cm left tab stop to the paragraph.
        /// </summary>
        private void CopyTocEntryText(Paragraph siblingPara, Paragraph contentPara, bool keepLineBreaks, bool keepFirstTab)
        {
            var run = new Run();
            siblingPara.Elements.Add(run);

            // Only Text and SpecialCharacter nodes are collected; special characters other than
            // line breaks and tabs add nothing below.
            var parsedContentValue = contentPara.GetDescendants<DocumentObject>().Where(i => i is Text || i is SpecialCharacter).ToList();
            for (var j = 0; j < parsedContentValue.Count; j++)
            {
                if (parsedContentValue[j] is Text txt)
                {
                    var matchCollection =
                        new Regex(StringTable.GetString(-527954643), RegexOptions.Compiled)
                            .Match(txt.Value);
                    while (matchCollection.Success)
                    {
                        if (matchCollection.Groups[StringTable.GetString(-527954459)].Success)
                        {
                            run.Elements.Add(new Text(matchCollection.Groups[StringTable.GetString(-527954459)].Value));
                        }
                        else if (matchCollection.Groups[StringTable.GetString(-527954442)].Success)
                        {
                            run.Elements.Add(new SpecialCharacter(SpecialCharacterType.LineBreak));
                        }
                        else if (matchCollection.Groups[StringTable.GetString(-527954489)].Success)
                        {
                            run.Elements.Add(new SpecialCharacter(SpecialCharacterType.Tab));
                        }

                        matchCollection = matchCollection.NextMatch();
                    }
                }
                else if (parsedContentValue[j] is SpecialCharacter lineBreak && lineBreak.Type == SpecialCharacterType.LineBreak)
                {
                    run.Elements.Add(new SpecialCharacter(SpecialCharacterType.LineBreak));
                }
                else if (parsedContentValue[j] is SpecialCharacter tab && tab.Type == SpecialCharacterType.Tab)
                {
                    run.Elements.Add(new SpecialCharacter(SpecialCharacterType.Tab));
                }
            }

            var hasInsertedTempLeaderTab = false;
            // Iterates over a snapshot, because items are replaced in the live collection during
            // the loop.
            foreach (var item in run.Elements.ToArray())
            {
                if (!(item is SpecialCharacter))
                {
                    continue;
                }

                var spc = (SpecialCharacter)item;
                if (spc.Type == SpecialCharacterType.LineBreak)
                {
                    if (!keepLineBreaks)
                    {
                        var idx = run.Elements.IndexOf(spc);
                        run.Elements.RemoveAt(idx);
                        run.Elements.Insert(idx, new Text(StringTable.GetString(-527954471)));
                    }
                }
                else if (spc.Type == SpecialCharacterType.Tab)
                {
                    // Once the first tab has been kept, every later tab is turned into text.
                    if (!keepFirstTab || hasInsertedTempLeaderTab)
                    {
                        var idx = run.Elements.IndexOf(spc);
                        run.Elements.RemoveAt(idx);
                        run.Elements.Insert(idx, new Text(StringTable.GetString(-527954471)));
                    }
                    else
                    {
                        var tempLeaderTab = 1.26;
                        var tempTab = new TabStop(Length.FromCentimeters(tempLeaderTab), TabStopAlignment.Left, TabStopLeader.None);
                        siblingPara.ParagraphFormat.TabStops.Add(tempTab);
                        hasInsertedTempLeaderTab = true;
                    }
                }
            }
        }

        private void UpdateNumPages(DocumentContext context)
        {
            // Total pages are the number of page canvases in the layout.
            var numPagesCount = context.GetLayout().PageCanvases.Count;
            var numPagesString = this.FormatNumber(numPagesCount);
            this.SetResultText(numPagesString, false);
        }

        private void UpdateDate(DocumentContext context)
        {
            // A missing format switch passes null to DateTime.ToString, which gives the current
            // culture's general date and time format.
            var dateFormat = this.switches.ContainsKey(StringTable.GetString(-527954479)) ? this.switches[StringTable.GetString(-527954479)] : null;
            var date = DateTime.Now;
            var dateString = date.ToString(dateFormat);
            this.SetResultText(dateString, false);
        }

        private void UpdatePage(DocumentContext context)
        {
            int pageNum;

            // A current position in the context takes priority over the layout's page map keyed by
            // the field start, so the same field can resolve differently at each position.
            if (context.GetCurrentPosition().HasValue)
            {
                pageNum = context.GetCurrentPosition().Value.GetPageNumber();
            }
            else
            {
                pageNum = context.GetLayout().GetPageNumbers()[this.fieldStart];
            }

            var pageNumString = this.FormatNumber(pageNum);
            this.SetResultText(pageNumString, false);
        }

        private void UpdatePageRef(DocumentContext context)
        {
            Bookmark bookmark = null;
            var bookmarkId = this.GetFirstArgument();
            var bookmarks = context.GetDocument().Bookmarks;
            for (var i = 0; i < bookmarks.Count; i++)
            {
                if (!bookmarks[i].Name.Equals(bookmarkId))
                {
                    continue;
                }

                bookmark = bookmarks[i];
                break;
            }

            // The result starts as the bold error text and is replaced only when the bookmark
            // exists.
            var pageNumValue = StringTable.GetString(-527954822);
            var isError = true;
            if (bookmark != null)
            {
                var position = context.GetLayout().GetPageNumbers()[bookmark.Start];
                pageNumValue = this.FormatNumber(position);

                isError = false;

                // The cached link is set only with this switch; without it, any earlier cached
                // value is kept.
                if (this.switches.ContainsKey(StringTable.GetString(-527954734)))
                {
                    var fieldValue = new HyperlinkInfo();
                    fieldValue.SetPageNumber(position);
                    this.SetCachedResult(fieldValue);
                }
            }
            else
            {
                this.SetCachedResult(null);
            }

            this.SetResultText(pageNumValue, isError);
        }

        private void UpdateSection(DocumentContext context)
        {
            int sectionNum;

            if (context.GetCurrentPosition().HasValue)
            {
                // The section index counts from zero, so index 0 shows as 1.
                sectionNum = context.GetCurrentPosition().Value.GetSectionIndex() + 1;
            }
            else
            {
                // Without a position, the section comes from the layout element of the field
                // start, through the SectionElement ancestor of its parent.
                sectionNum = context.GetLayout().GetLayoutElements()[this.fieldStart].GetParent().GetAncestor<SectionElement>().GetSectionNumber();
            }

            string sectionNumString = this.FormatNumber(sectionNum);
            this.SetResultText(sectionNumString, false);
        }

        private void UpdateSectionPages(DocumentContext context)
        {
            Section section;

            if (context.GetCurrentPosition().HasValue)
            {
                section = context.GetCurrentPosition().Value.GetSection();
            }
            else
            {
                section = context.GetLayout().GetLayoutElements()[this.fieldStart].GetParent().GetAncestor<SectionElement>().GetSection();
            }

            // Page count for the section, taken from the layout's per-section counts.
            var pageInSectionCount = context.GetLayout().GetSectionPageCounts()[section];
            var pageInSectionString = this.FormatNumber(pageInSectionCount);
            this.SetResultText(pageInSectionString, false);
        }
    }
}
