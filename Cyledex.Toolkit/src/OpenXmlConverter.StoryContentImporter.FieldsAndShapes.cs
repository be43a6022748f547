/*
 * Turns WordprocessingML content inside a story into the toolkit's document model: table rows and
 * cells with their merges, properties for paragraphs, runs, tables and sections, field characters
 * and field codes, hyperlinks and simple fields rebuilt as field marker sequences, legacy form
 * fields, symbols, tabs, breaks, and DrawingML and VML shapes. The Import methods share three
 * stacks. elementStack holds the element being built, and the property handlers write to its top
 * entry. collectionStack holds the collection that new siblings go into. tableStack holds one
 * TableContext per open table. Nested content is passed to ConvertChildren with the new element as
 * parent. A separate ChartConverter keeps the state for converting one chart part into a shape
 * container.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Tables;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Fields;

using Double = System.Double;
using Run = Cyledex.Toolkit.Documents.Run;
using Text = Cyledex.Toolkit.Documents.Text;
using TableCell = Cyledex.Toolkit.Documents.Tables.TableCell;
using TableRow = Cyledex.Toolkit.Documents.Tables.TableRow;
using Paragraph = Cyledex.Toolkit.Documents.Paragraph;
using Table = Cyledex.Toolkit.Documents.Tables.Table;

internal sealed partial class OpenXmlConverter
{
   internal sealed partial class StoryContentImporter
   {
        /// <summary>
        /// Applies a row's table property exceptions as overrides on the row being built, kept
        /// apart from the table's own TableFormat; it does nothing unless the top of elementStack
        /// is a TableRow.
        /// </summary>
        private void ImportTableRowProperties(TablePropertyExceptions propertyExceptions)
        {
            // The Count check comes first because Peek on an empty Stack throws
            // InvalidOperationException.
            TableRow _rowElement = elementStack.Count > 0 ? (elementStack.Peek() as TableRow) : null;
            //not within a row element - do nothing
            if (_rowElement == null) return;

            _rowElement.TableFormatOverrides = owner.ReadTableFormat(propertyExceptions);
        }

        /// <summary>
        /// Builds one cell, reads its grid span and vertical merge, and either adds it to the
        /// current row or attaches it to the start cell of a vertical merge; in both cases the
        /// table's ColumnIndex then advances by the cell's ColumnSpan, so grid lookups use grid
        /// columns, not cell ordinals.
        /// </summary>
        private void ImportTableCell(DocumentFormat.OpenXml.Wordprocessing.TableCell cell)
        {
            TableCell _cellElement = new TableCell();
            // The top TableContext gives the current row and column; the same context is updated
            // at the end to move to the next column.
            TableContext _rowInfo = tableStack.Peek();
            bool _mergedIntoStartCell = false;

            //check for cell's properties
            var _cellFormat = cell.TableCellProperties;
            if (_cellFormat != null)
            {
                //Scan for column span; values greater than 1 indicate merged column cells in a row
                GridSpan _gridSpan = _cellFormat.GridSpan;
                // A gridSpan of 1 or less leaves ColumnSpan at whatever the new TableCell holds,
                // so only real horizontal merges change it.
                if (_gridSpan != null && _gridSpan.Val != null && _gridSpan.Val.HasValue && _gridSpan.Val.Value > 1)
                    _cellElement.ColumnSpan = _gridSpan.Val.Value;

                //Scan for vertical merge
                VerticalMerge _merge = _cellFormat.VerticalMerge;
                if (_merge != null)
                {
                    // A vMerge with no val counts as Continue here; any other value (restart)
                    // records this cell in CellGrid at the current row and column so that later
                    // continue cells in that column can find it.
                    if ((_merge.Val != null && _merge.Val.HasValue ? _merge.Val.Value : MergedCellValues.Continue) == MergedCellValues.Continue)
                    {
                        //find start of column merge
                        int _spanCount = 1;
                        // The walk starts at the current row, which holds no recorded cell, and
                        // moves up. Example: a restart at row 2 and a continue at row 4, with row
                        // 3 also a continue, gives nulls at rows 4 and 3 and a hit at row 2, so
                        // the span count is 3.
                        int _rowNumber = _rowInfo.RowIndex;
                        while (_rowNumber >= 0 && _rowInfo.CellGrid[_rowNumber, _rowInfo.ColumnIndex] == null)
                        {
                            --_rowNumber;
                            ++_spanCount;
                        }

                        // If no start cell is found, the row number ends below zero and the cell
                        // falls through to be added to the row like an ordinary cell.
                        if (_rowNumber >= 0)
                        {
                            TableCell _startCell = _rowInfo.CellGrid[_rowNumber, _rowInfo.ColumnIndex];
                            if (_startCell != null)
                            {
                                // RowSpan is overwritten by each continue cell in turn, so after
                                // the last one it holds the full span counted from the start row.
                                _startCell.RowSpan = _spanCount;
                                _mergedIntoStartCell = true;
                                // The merged cell's children are still converted, then the cell is
                                // attached to the start cell's ChildCells instead of to the row
                                // collection; the start cell's first one creates that collection.
                                ConvertChildren(cell.ChildElements, _cellElement);
                                // The ChildCells collection is created lazily with the start cell
                                // as its owner, the first time a continue cell is attached.
                                if (_startCell.ChildCells == null) _startCell.ChildCells = new DocumentObjectCollection<TableCell>(_startCell);
                                _startCell.ChildCells.Add(_cellElement);
                            }
                        }
                    }
                    else
                    {
                        //save the start of the cell                                            
                        _rowInfo.CellGrid[_rowInfo.RowIndex, _rowInfo.ColumnIndex] = _cellElement;
                    }
                }
            }

            // A cell that was attached to a start cell is kept out of the row's collection. Every
            // other cell, including one with an unmatched continue, is added before its children
            // are converted.
            if (!_mergedIntoStartCell)
            {
                collectionStack.Peek().Add(_cellElement);
                ConvertChildren(cell.ChildElements, _cellElement);
            }
            //point to next column
            tableStack.Peek().ColumnIndex += _cellElement.ColumnSpan;
        }

        /// <summary>
        /// Sets the cell format of the cell being built from tcPr. The grid span and vertical merge
        /// in the same tcPr are read separately by ImportTableCell. It does nothing outside a
        /// TableCell.
        /// </summary>
        private void ImportTableCellProperties(TableCellProperties cellProperties)
        {
            TableCell _cellElement = elementStack.Count > 0 ? (elementStack.Peek() as TableCell) : null;
            //not within a cell element - do nothing
            if (_cellElement == null) return;

            _cellElement.TableCellFormat = owner.ConvertCellFormat(cellProperties);
        }

        /// <summary>
        /// A begin character adds a field start and converts its children (form field data) with
        /// the start open; separate and end add the matching markers.
        /// </summary>
        private void ImportFieldChar(DocumentFormat.OpenXml.Wordprocessing.FieldChar fieldChar)
        {
            // A fldChar with no type attribute is treated as a begin character.
            FieldCharValues type = fieldChar.FieldCharType != null && fieldChar.FieldCharType.HasValue ? fieldChar.FieldCharType.Value : FieldCharValues.Begin;
            if (type == FieldCharValues.Begin)
            {
                FieldStart _start = new FieldStart();
                // The lock is set only when the attribute is present and true; otherwise IsLocked
                // keeps its initial value.
                if (fieldChar.FieldLock != null && fieldChar.FieldLock.HasValue && fieldChar.FieldLock.Value)
                    _start.IsLocked = true;
                // The start must already sit in a collection when its children are converted,
                // because ImportFormFieldData inserts the form field into the start's parent list,
                // just before the start.
                collectionStack.Peek().Add(_start);
                ConvertChildren(fieldChar.ChildElements, _start);
            }
            else if (type == FieldCharValues.Separate)
                collectionStack.Peek().Add(new FieldSeparator());
            else
                collectionStack.Peek().Add(new FieldEnd());
        }

        /// <summary>
        /// Applies pPr to the paragraph being built: its format, style and paragraph mark format.
        /// A frame moves the paragraph into a frame in its place; a sectPr ends the section.
        /// </summary>
        private void ImportParagraphProperties(ParagraphProperties paragraphProperties)
        {
            // Paragraph properties apply only when a Paragraph is on top of elementStack; in any
            // other context they are ignored.
            Paragraph _paragraph = elementStack.Count > 0 ? (elementStack.Peek() as Paragraph) : null;
            if (_paragraph == null) return;

            _paragraph.ParagraphFormat = owner.ReadParagraphFormat(paragraphProperties);
            if (paragraphProperties.ParagraphStyleId != null && paragraphProperties.ParagraphStyleId.Val != null && paragraphProperties.ParagraphStyleId.Val.HasValue)
                _paragraph.Style = owner.GetStyle<ParagraphStyle>(paragraphProperties.ParagraphStyleId.Val.Value);
            if (paragraphProperties.ParagraphMarkRunProperties != null)
                _paragraph.ParagraphMarkCharacterFormat = owner.CreateCharacterFormat(paragraphProperties.ParagraphMarkRunProperties);
            // The paragraph is swapped in place for the frame that CreateFrame builds around it,
            // so it keeps its position among its siblings. The parent list must be an
            // ElementCollection, or the cast throws InvalidCastException.
            if (paragraphProperties.FrameProperties != null)
            {
                ElementCollection _list = (ElementCollection)_paragraph.GetParentList();
                int _index = _list.IndexOf(_paragraph);
                _list.RemoveAt(_index);
                _list.Insert(_index, CreateFrame(paragraphProperties.FrameProperties, _paragraph));
            }
            // Section properties are applied to CurrentSection through ImportSectionProperties,
            // which also records that a section format was applied.
            if (paragraphProperties.SectionProperties != null)
                ImportSectionProperties(paragraphProperties.SectionProperties);
        }

        /// <summary>
        /// Applies rPr to the run being built: its format and character style.
        /// </summary>
        private void ImportRunProperties(RunProperties runProperties)
        {
            // Run properties apply only when a Run is on top of elementStack.
            Run _run = elementStack.Count > 0 ? (elementStack.Peek() as Run) : null;
            if (_run == null) return;

            _run.CharacterFormat = owner.CreateCharacterFormat(runProperties);
            if (runProperties.RunStyle != null && runProperties.RunStyle.Val != null && runProperties.RunStyle.Val.HasValue)
                _run.Style = owner.GetStyle<CharacterStyle>(runProperties.RunStyle.Val.Value);
        }

        /// <summary>
        /// Applies tblPr to the table being built: its format, style and the style areas in use.
        /// </summary>
        private void ImportTableProperties(TableProperties tableProperties)
        {
            // Table properties apply only when a Table is on top of elementStack.
            Table _table = elementStack.Count > 0 ? (elementStack.Peek() as Table) : null;
            if (_table == null) return;

            _table.TableFormat = owner.ReadTableFormat(tableProperties);
            if (tableProperties.TableStyle != null && tableProperties.TableStyle.Val != null && tableProperties.TableStyle.Val.HasValue)
                _table.Style = owner.GetStyle<Cyledex.Toolkit.Documents.Tables.TableStyle>(tableProperties.TableStyle.Val.Value);
            // The tblLook element is passed on even when it is null, so it is always
            // owner.ConvertConditionalFormatting that decides which style areas are used.
            _table.ConditionalFormattingUsage = owner.ConvertConditionalFormatting(tableProperties.TableLook);
        }

        /// <summary>
        /// Applies a sectPr to CurrentSection and sets sectionFormatApplied, a flag shared with the
        /// rest of the importer.
        /// </summary>
        private void ImportSectionProperties(SectionProperties sectionProperties)
        {
            owner.ApplySectionProperties(CurrentSection, sectionProperties);
            sectionFormatApplied = true;
        }

        /// <summary>
        /// Imports a w:sym by splitting the current run: the symbol goes into its own run and a
        /// fresh run continues after it.
        /// </summary>
        private void ImportSymbolChar(SymbolChar symbolChar)
        {
            if (symbolChar.Char == null || !symbolChar.Char.HasValue)
                return;

            int _charCode;
            // The char attribute is read as hexadecimal, so "41" parses to 65. A missing or
            // non-hex value drops the symbol silently, and the run stays as it is.
            if (!System.Int32.TryParse(symbolChar.Char.Value, NumberStyles.HexNumber, null, out _charCode))
                return;

            Run _oldRun = elementStack.Peek() as Run;
            // A symbol is only valid inside a run. If a Run is not on top of elementStack, import
            // stops with an exception.
            if (_oldRun == null) throw new Exception("Something is really wrong. Trying to parse symbol character out of any run container. Possibly corrupted document.");

            // Both stacks are popped together so that they stay paired. The enclosing collection
            // is then on top, and the symbol run is added there as a sibling of the old run.
            collectionStack.Pop();
            elementStack.Pop();

            Run _run = new Run();
            collectionStack.Peek().Add(_run);

            // The symbol run starts from a clone of the old run's CharacterFormat, if the old run
            // holds one; the font below is then set on that copy.
            if (_oldRun.TryGetValue3<CharacterFormat>(Run.CharacterFormatProperty, out CharacterFormat _format))
            {
                _run.CharacterFormat = (CharacterFormat)_format.Clone();
            }


            if (symbolChar.Font != null && symbolChar.Font.HasValue)
            {
                // The symbol's own font attribute replaces the font taken over from the old run.
                _run.CharacterFormat.Font = (FontIdentifier)symbolChar.Font.Value;
            }

            // The parsed code is cast to a char. Example: 65 becomes "A". Under the default
            // unchecked conversion, a code above 0xFFFF keeps only its low 16 bits.
            var _text = new Text(((char)_charCode).ToString());
            _run.Elements.Add(_text);

            // A new, empty run is added after the symbol to take the content that follows the
            // symbol in the source run.
            var run = new Run();
            collectionStack.Peek().Add(run);

            // Pushing the new run onto both stacks returns them to the depth they had on entry.
            // Run content after the symbol goes into this run, and the caller's closing pops
            // remove this run rather than the old one.
            elementStack.Push(run);
            collectionStack.Push(run.Elements);
        }

        private void ImportTab(TabChar tabChar)
        {
            // A w:tab becomes a tab special character in the current collection.
            collectionStack.Peek().Add(new SpecialCharacter(SpecialCharacterType.Tab));
        }

        private void ImportBreak(global::DocumentFormat.OpenXml.Wordprocessing.Break breakElement)
        {
            SpecialCharacter _sc;
            // A break with no type is a line break. Column, page and textWrapping map to their
            // special characters, and any other type throws with its value in the message.
            if (breakElement.Type != null && breakElement.Type.HasValue)
            {
                if (breakElement.Type.Value == BreakValues.Column)
                    _sc = new SpecialCharacter(SpecialCharacterType.ColumnBreak);
                else if (breakElement.Type.Value == BreakValues.Page) 
                    _sc = new SpecialCharacter(SpecialCharacterType.PageBreak);
                else if (breakElement.Type.Value == BreakValues.TextWrapping)
                    _sc = new SpecialCharacter(SpecialCharacterType.LineBreak);
                else
                    throw new Exception(string.Format("There is no mapping for break type '{0}' of value {1}", typeof(BreakValues), breakElement.Type.Value));
            }
            else
                _sc = new SpecialCharacter(SpecialCharacterType.LineBreak);

            collectionStack.Peek().Add(_sc);
        }

        /// <summary>
        /// Rebuilds a hyperlink as a HYPERLINK field. The start, the instruction, the separator and
        /// the end are each wrapped in their own Run, and the linked content is converted between
        /// the separator and the end.
        /// </summary>
        private void ImportHyperlink(DocumentFormat.OpenXml.Wordprocessing.Hyperlink hyperlink)
        {
            ElementCollection _collection = collectionStack.Peek();

            _collection.Add(new Run(new FieldStart()));
            // The instruction starts with the field name and a space; with neither an id nor an
            // anchor it stays "HYPERLINK " with no target.
            string _url = "HYPERLINK ";
            if (hyperlink.Id != null && hyperlink.Id.HasValue)
            {
                var _id = hyperlink.Id.Value;
                // The relationship id is looked up among the current part's hyperlink
                // relationships, and the first match is used.
                var _hlRel = CurrentPart.HyperlinkRelationships.Where(r => r.Id == _id).FirstOrDefault();
                // OriginalString keeps the target exactly as it was written in the relationship,
                // without normalising the URI. Example: a target of page.html gives the
                // instruction HYPERLINK "page.html".
                _url += "\"" + _hlRel.Uri.OriginalString + "\"";
            }
            else if (hyperlink.Anchor != null && hyperlink.Anchor.HasValue)
            {
                // An anchor is quoted in the same way. Example: anchor top gives HYPERLINK "top".
                _url += "\"" + hyperlink.Anchor.Value + "\"";
            }

            _collection.Add(new Run(new FieldInstructionText(_url)));
            _collection.Add(new Run(new FieldSeparator()));

            // The children use the element on top of elementStack as their parent, or null when
            // the stack is empty. Their output goes into the same collection as the markers.
            Element _parent = (elementStack.Count > 0) ? elementStack.Peek() : null;
            ConvertChildren(hyperlink.ChildElements, _parent);

            // The end is added only after the children, so the link's visible result lies between
            // the separator and the end.
            _collection.Add(new Run(new FieldEnd()));
        }

        /// <summary>
        /// Rebuilds a fldSimple as a full field with the same run-wrapped marker layout as a
        /// hyperlink. A missing instr gives an empty instruction.
        /// </summary>
        private void ImportSimpleField(SimpleField simpleField)
        {
            ElementCollection _collection = collectionStack.Peek();
            _collection.Add(new Run(new FieldStart()));
            string _instr = simpleField.Instruction != null && simpleField.Instruction.HasValue ? simpleField.Instruction.Value : String.Empty;
            _collection.Add(new Run(new FieldInstructionText(_instr)));
            _collection.Add(new Run(new FieldSeparator()));

            Element _parent = (elementStack.Count > 0) ? elementStack.Peek() : null;
            ConvertChildren(simpleField.ChildElements, _parent);

            _collection.Add(new Run(new FieldEnd()));
        }

        private void ImportFieldCode(DocumentFormat.OpenXml.Wordprocessing.FieldCode fieldCode)
        {
            // InnerText joins all the text inside the instrText into one string, which is added
            // directly to the current collection without a wrapping Run.
            var text = fieldCode.InnerText;
            collectionStack.Peek().Add(new FieldInstructionText(text));
        }

        /// <summary>
        /// Builds a legacy form field from ffData under a field begin character, places it just
        /// before the FieldStart, and records it in formFields under that start.
        /// </summary>
        private void ImportFormFieldData(FormFieldData formFieldData)
        {
            FormField _field;
            FieldStart _fs = elementStack.Peek() as FieldStart;
            // Only runs while a FieldStart, pushed as parent by ImportFieldChar, is on top of
            // elementStack.
            if (_fs == null) return;

            DocumentFormat.OpenXml.Wordprocessing.CheckBox _cb = formFieldData.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.CheckBox>();
            // The kinds are checked in order: checkbox, then text input, then drop-down. The first
            // one present wins, and ffData with none of them adds nothing.
            if (_cb != null)
            {
                _field = CreateCheckBox(_cb);
            }
            else
            {
                DocumentFormat.OpenXml.Wordprocessing.TextInput _ti = formFieldData.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.TextInput>();
                if (_ti != null)
                {
                    _field = CreateTextInput(_ti);
                }
                else
                {
                    DropDownListFormField _dd = formFieldData.GetFirstChild<DropDownListFormField>();
                    if (_dd != null)
                        _field = CreateDropDown(_dd);
                    else
                        return;
                }
            }

            Enabled _enabled = formFieldData.GetFirstChild<Enabled>();
            if (_enabled != null)
            {
                // As with other on/off elements, an enabled element with no val means true. The
                // field is disabled only by an explicit false or by the element being absent.
                if (_enabled.Val == null || (_enabled.Val.HasValue && _enabled.Val.Value))
                {
                    _field.IsEnabled = true;
                }
                else
                {
                    _field.IsEnabled = false;
                }
            }
            else
            {
                _field.IsEnabled = false;
            }

            FormFieldName _ffn = formFieldData.GetFirstChild<FormFieldName>();
            if (_ffn != null && _ffn.Val != null && _ffn.Val.HasValue)
            {
                _field.Name = _ffn.Val.Value;
            }

            // Inserting at the start's own index puts the form field just before the FieldStart
            // and moves the start one place on.
            int _fieldStartIndex = _fs.GetParentList().IndexOf(_fs);
            _fs.GetParentList().Insert(_fieldStartIndex, _field);

            // The map is created on first use. Dictionary.Add throws ArgumentException if the same
            // FieldStart is recorded twice.
            if (formFields == null) formFields = new Dictionary<FieldStart, FormField>();
            formFields.Add(_fs, _field);
        }

        /// <summary>
        /// Builds a checkbox form field. AutoSize and the default checked state follow the on/off
        /// rule: present with no val or true means true, and absent or false means false.
        /// </summary>
        private Cyledex.Toolkit.Documents.Fields.CheckBox CreateCheckBox(DocumentFormat.OpenXml.Wordprocessing.CheckBox checkBox)
        {
            Cyledex.Toolkit.Documents.Fields.CheckBox formField = new Cyledex.Toolkit.Documents.Fields.CheckBox();

            AutomaticallySizeFormField _as = checkBox.GetFirstChild<AutomaticallySizeFormField>();
            if (_as != null)
            {
                if (_as.Val == null || (_as.Val.HasValue && _as.Val.Value))
                {
                    formField.AutoSize = true;
                }
                else
                {
                    formField.AutoSize = false;
                }
            }
            else
            {
                formField.AutoSize = false;
            }

            DefaultCheckBoxFormFieldState _d = checkBox.GetFirstChild<DefaultCheckBoxFormFieldState>();
            if (_d != null)
            {
                if (_d.Val == null || (_d.Val.HasValue && _d.Val.Value))
                {
                    formField.IsChecked = true;
                }
                else
                {
                    formField.IsChecked = false;
                }
            }
            else
            {
                formField.IsChecked = false;
            }

            FormFieldSize _fs = checkBox.GetFirstChild<FormFieldSize>();
            Double _size;
            // The size is set only when the element has a value that TryParseNumber accepts; the
            // parsed number is taken as points.
            if (_fs != null && _fs.Val != null && _fs.Val.HasValue && TryParseNumber(_fs.Val, out _size))
            {
                formField.Size = Cyledex.Toolkit.Documents.Length.FromPoints(_size);
            }

            return formField;
        }

        /// <summary>
        /// Builds a text input form field from its format string, maximum length, default text and
        /// type. Any part that is absent leaves that property at its initial value, except Type.
        /// </summary>
        private Cyledex.Toolkit.Documents.Fields.TextInput CreateTextInput(DocumentFormat.OpenXml.Wordprocessing.TextInput textInput)
        {
            Cyledex.Toolkit.Documents.Fields.TextInput formField = new Cyledex.Toolkit.Documents.Fields.TextInput();

            DocumentFormat.OpenXml.Wordprocessing.Format _f = textInput.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.Format>();
            if (_f != null && _f.Val != null && _f.Val.HasValue)
            {
                formField.Format = _f.Val.Value;
            }

            MaxLength _ml = textInput.GetFirstChild<MaxLength>();
            if (_ml != null && _ml.Val != null && _ml.Val.HasValue)
            {
                formField.MaxLength = _ml.Val.Value;
            }

            DefaultTextBoxFormFieldString _df = textInput.GetFirstChild<DefaultTextBoxFormFieldString>();
            if (_df != null && _df.Val != null && _df.Val.HasValue)
            {
                formField.Text = _df.Val.Value;
            }

            TextBoxFormFieldType _ti = textInput.GetFirstChild<TextBoxFormFieldType>();
            if (_ti != null && _ti.Val != null && _ti.Val.HasValue)
            {
                TextBoxFormFieldValues _type = _ti.Val.Value;
                // Calculated maps to Expression, and the date, time and number types map to their
                // counterparts. Regular, any unlisted value and a missing type all give Text.
                if (_type == TextBoxFormFieldValues.Calculated)
                    formField.Type = TextInputType.Expression;
                else if (_type == TextBoxFormFieldValues.CurrentDate)
                    formField.Type = TextInputType.CurrentDate;
                else if (_type == TextBoxFormFieldValues.CurrentTime)
                    formField.Type = TextInputType.CurrentTime;
                else if (_type == TextBoxFormFieldValues.Date)
                    formField.Type = TextInputType.Date;
                else if (_type == TextBoxFormFieldValues.Number)
                    formField.Type = TextInputType.Number;
                else if (_type == TextBoxFormFieldValues.Regular)
                    formField.Type = TextInputType.Text;
                else
                    formField.Type = TextInputType.Text;
            }
            else
            {
                formField.Type = TextInputType.Text;
            }

            return formField;
        }

        /// <summary>
        /// Builds a drop-down form field from its entries and its default selection index.
        /// </summary>
        private Cyledex.Toolkit.Documents.Fields.DropDown CreateDropDown(DocumentFormat.OpenXml.Wordprocessing.DropDownListFormField dropDownField)
        {
            Cyledex.Toolkit.Documents.Fields.DropDown dropDown = new Cyledex.Toolkit.Documents.Fields.DropDown();

            dropDown.Items = new List<string>();
            foreach (var li in dropDownField.Elements<ListEntryFormField>())
            {
                // An entry with no val becomes an empty string instead of being skipped, so item
                // indexes stay aligned with the entries in the source.
                string _v = (li.Val != null && li.Val.HasValue) ? li.Val.Value : string.Empty;
                dropDown.Items.Add(_v);
            }

            DefaultDropDownListItemIndex _di = dropDownField.GetFirstChild<DefaultDropDownListItemIndex>();
            if (_di != null && _di.Val != null && _di.Val.HasValue)
            {
                // The default index is copied as given and is not checked against the number of
                // items.
                dropDown.SelectedItemIndex = _di.Val.Value;
            }

            return dropDown;
        }

        /// <summary>
        /// Converts a w:drawing through styleResolver, which returns the shape and, through its out
        /// parameter, an optional instruction; a null shape means nothing is added.
        /// </summary>
        private void ImportDrawing(DocumentFormat.OpenXml.Wordprocessing.Drawing drawing)
        {
            string _instr;
            ShapeBase _shape = owner.styleResolver.ImportDrawing(drawing.Inline, drawing.Anchor, CurrentPart, out _instr);
            if (_shape == null) return;

            if (_instr != null)
            {
                // With an instruction, the shape is wrapped in a field whose instruction is "SHAPE
                // ", then the returned text, then a double quote. These markers are added
                // directly, not inside Runs as hyperlink markers are.
                collectionStack.Peek().AddRange(new Element[]
				                     	{
				                     		new FieldStart(),
				                     		new FieldInstructionText("SHAPE " + _instr + "\""),
				                     		new FieldSeparator()
				                     	});
            }

            collectionStack.Peek().Add(_shape);

            // The end marker is added only when a start was added, so the field markers stay
            // balanced around the shape.
            if (_instr != null)
            {
                collectionStack.Peek().AddRange(new Element[]
				                     	{
				                     		new FieldEnd()
				                     	});
            }
        }

        private void ImportShapeType(DocumentFormat.OpenXml.Vml.Shapetype shapeType)
        {
            // A VML shapetype adds nothing to the document; it is only registered with
            // vmlShapeConverter.
            owner.vmlShapeConverter.RegisterShapeType(shapeType);
        }

        private void ImportShape(DocumentFormat.OpenXml.Vml.Shape shape)
        {
            // A VML shape is converted for the current part. When the converter returns null,
            // nothing is added.
            ShapeBase _shape = owner.vmlShapeConverter.CreateShape(CurrentPart, shape);
            if (_shape != null)
            {
                collectionStack.Peek().Add(_shape);
            }
        }
        
        private void ImportLine(DocumentFormat.OpenXml.Vml.Line line)
        {
            // VML lines follow the same path as shapes, through another CreateShape overload.
            ShapeBase _shape = owner.vmlShapeConverter.CreateShape(CurrentPart, line);
            if (_shape != null)
            {
                collectionStack.Peek().Add(_shape);
            }
        }

        private void ImportRectangle(DocumentFormat.OpenXml.Vml.Rectangle rectangle)
        {
            // VML rectangles follow the same path and are skipped when conversion returns null.
            ShapeBase _shape = owner.vmlShapeConverter.CreateShape(CurrentPart, rectangle);
            if (_shape != null)
            {
                collectionStack.Peek().Add(_shape);
            }
        }
        
        private void ImportRoundRectangle(DocumentFormat.OpenXml.Vml.RoundRectangle roundRectangle)
        {
            // VML rounded rectangles follow the same path and are skipped when conversion returns
            // null.
            ShapeBase _shape = owner.vmlShapeConverter.CreateShape(CurrentPart, roundRectangle);
            if (_shape != null)
            {
                collectionStack.Peek().Add(_shape);
            }
        }

        /// <summary>
        /// Per-table state kept on tableStack. RowIndex and ColumnIndex give the current position,
        /// and CellGrid records the start cells of vertical merges by that position.
        /// </summary>
        internal sealed class TableContext
        {
            public Cyledex.Toolkit.Documents.Tables.Table ImportedTable;
            public int RowIndex, ColumnIndex;
            /// <summary>
            /// The grid is indexed as [row, column]. Only restart cells are stored in it, so the
            /// gap between a stored cell and a continue cell is what ImportTableCell counts as the
            /// row span.
            /// </summary>
            public Grid2D<Cyledex.Toolkit.Documents.Tables.TableCell> CellGrid = new Grid2D<Cyledex.Toolkit.Documents.Tables.TableCell>(true);
            /// <summary>
            /// Both maps are keyed by the source OpenXML cell, not by the imported cell.
            /// </summary>
            public Dictionary<DocumentFormat.OpenXml.Wordprocessing.TableCell, int> CellRowSpans = new Dictionary<DocumentFormat.OpenXml.Wordprocessing.TableCell, int>();
            public Dictionary<DocumentFormat.OpenXml.Wordprocessing.TableCell, int> CellVerticalMerges = new Dictionary<DocumentFormat.OpenXml.Wordprocessing.TableCell, int>();
        }

        internal enum StoryKind
        {
            Body, HeaderFooter, TextBox
        }
   }

   private sealed partial class ChartConverter
   {
        private OpenXmlConverter Converter;
        private ChartPart SourcePart;
        private OpenXmlConverter.DrawingElementConverter ImportContext;
        private ShapeContainer Sink;
        /// <summary>
        /// The stack starts empty for each converter instance.
        /// </summary>
        private Stack<object> PendingObjects = new Stack<object>();

        /// <summary>
        /// Holds the owning converter, the chart part to read, the drawing context and the shape
        /// container that receives the results; one instance handles one chart part.
        /// </summary>
        public ChartConverter(OpenXmlConverter converter, ChartPart chart, OpenXmlConverter.DrawingElementConverter importContext, ShapeContainer sink)
        {
            this.Converter = converter;
            this.SourcePart = chart;
            this.ImportContext = importContext;
            this.Sink = sink;
        }

        /// <summary>
        /// Conversion starts at the part's ChartSpace root, which is handed to Dispatch.
        /// </summary>
        public void ImportChart()
        {
            this.Dispatch(this.SourcePart.ChartSpace);
        }
   }
}
