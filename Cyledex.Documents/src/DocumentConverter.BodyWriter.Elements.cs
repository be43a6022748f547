/*
 * Turns the document model's body elements into Open XML SDK WordprocessingML elements, with one
 * Append method per model type. Each method builds its element and attaches it to the element on
 * top of containerStack. Where the element has children, it passes them to WriteElements with the
 * new element as their container, so the output tree follows the model tree. Paragraphs and cells
 * are recorded in paragraphMap and cellMap as they are written: a section break looks up its
 * owning paragraph there, and each written row looks up cells of earlier rows to add
 * vertical-merge continuation cells. Bookmark ids are kept in converter.relationshipIds, keyed by
 * bookmark name, for the whole conversion.
 */
using Cyledex.Documents.ObjectModel.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml;
using W = DocumentFormat.OpenXml.Wordprocessing;

internal sealed partial class DocumentConverter
{
    private sealed partial class BodyWriter
    {
        #region Write member-level

        /// <summary>
        /// Writes bookmark start element.
        /// </summary>
        private void AppendBookmarkStart(BookmarkStart bookmark)
        {
            // Bookmark names stay in converter.relationshipIds once added, so a second start with
            // a name already used in this conversion throws, even if the first bookmark has
            // already ended.
            if (converter.relationshipIds.ContainsKey(bookmark.Name))
            {
                throw new Exception(string.Format(OomResources.OoxmlWriter_Write_DuplicateBookmarkStart, bookmark.Name));
            }

            // The id is the current value of converter.indentLevel as an invariant-culture string,
            // and the counter then advances. For example, a value of 5 gives id "5" and leaves 6
            // for the next bookmark, which keeps ids distinct within the conversion.
            string id = (converter.indentLevel++).ToString(CultureInfo.InvariantCulture);
            converter.relationshipIds.Add(bookmark.Name, id);
            W.BookmarkStart startElement = new W.BookmarkStart { Id = id, Name = bookmark.Name };
            containerStack.Peek().AppendChild(startElement);
        }

        /// <summary>
        /// Writes bookmark end element.
        /// </summary>
        private void AppendBookmarkEnd(BookmarkEnd bookmark)
        {
            string id;
            // The end reuses the id stored by AppendBookmarkStart under the same name, which pairs
            // the two elements. An end written before its start, or one with no start at all,
            // throws.
            if (!converter.relationshipIds.TryGetValue(bookmark.Name, out id))
            {
                throw new Exception(string.Format(OomResources.OoxmlWriter_Write_BookmarkEndWithNoStart, bookmark.Name));
            }

            W.BookmarkEnd endElement = new W.BookmarkEnd { Id = id };
            containerStack.Peek().AppendChild(endElement);
        }

        /// <summary>
        /// Writes Paragraph element.
        /// </summary>
        /// <param name="paragraph">The paragraph.</param>
        private void AppendParagraph(Paragraph paragraph)
        {
            W.Paragraph paragraphElement = new W.Paragraph();
            containerStack.Peek().AppendChild(paragraphElement);
            // The entry is added before the children are written, so a section break inside this
            // paragraph can find the element through paragraphMap. Add throws if the same
            // paragraph object is written twice.
            paragraphMap.Add(paragraph, paragraphElement);

            ParagraphFormat format;
            if (paragraph.TryGetValue(Paragraph.ParagraphFormatProperty, out format) && format != null)
            {
                paragraphElement.ParagraphProperties = converter.WriteParagraphFormat(format);
            }

            CharacterFormat characterFormat;
            if (paragraph.TryGetValue(Paragraph.ParagraphMarkCharacterFormatProperty, out characterFormat) && characterFormat != null)
            {
                W.ParagraphMarkRunProperties runProps = converter.WriteParagraphMarkCharacterFormat(characterFormat);
                if (runProps != null)
                {
                    // Paragraph properties are created on demand, so a paragraph with no format,
                    // no mark format and no style gets no pPr at all.
                    if (paragraphElement.ParagraphProperties == null)
                    {
                        paragraphElement.ParagraphProperties = new W.ParagraphProperties();
                    }
                    paragraphElement.ParagraphProperties.ParagraphMarkRunProperties = runProps;
                }
            }

            if (paragraph.Style != null)
            {
                if (paragraphElement.ParagraphProperties == null)
                {
                    paragraphElement.ParagraphProperties = new W.ParagraphProperties();
                }
                paragraphElement.ParagraphProperties.ParagraphStyleId = new W.ParagraphStyleId { Val = converter.GetStyleId(paragraph.Style) };
            }

            WriteElements(paragraph.Elements, paragraphElement);

            // OnParagraphWritten is called only after all of the paragraph's child elements have
            // been written.
            converter.exportContext.OnParagraphWritten(paragraph);
        }

        /// <summary>
        /// Writes Run element.
        /// </summary>
        /// <param name="run">The run.</param>
        private void AppendRun(Run run)
        {
            W.Run runElement = new W.Run();
            containerStack.Peek().AppendChild(runElement);

            CharacterFormat format;
            if (run.TryGetValue(Run.CharacterFormatProperty, out format) && format != null)
            {
                // Run properties exist only when the run has a character format or a style. The
                // style id goes into the same properties element, which is created when no format
                // produced one.
                runElement.RunProperties = converter.WriteRunCharacterFormat(run.CharacterFormat);
            }

            if (run.Style != null)
            {
                if (runElement.RunProperties == null)
                {
                    runElement.RunProperties = new W.RunProperties();
                }
                runElement.RunProperties.RunStyle = new W.RunStyle { Val = converter.GetStyleId(run.Style) };
            }

            WriteElements(run.Elements, runElement);
        }

        /// <summary>
        /// Writes Text element.
        /// </summary>
        /// <param name="text">The text element.</param>
        private void AppendText(Text text)
        {
            W.Text textElement = new W.Text(text.Value);
            // When LineRegex matches the value, the text is marked xml:space="preserve" so its
            // whitespace is kept. Other text is written without the attribute.
            if (LineRegex.IsMatch(text.Value))
            {
                textElement.Space = SpaceProcessingModeValues.Preserve;
            }
            containerStack.Peek().AppendChild(textElement);
        }

        /// <summary>
        /// Writes FieldCharacter element.
        /// </summary>
        /// <param name="field"></param>
        private void AppendFieldCharacter(FieldCharacter field)
        {
            W.FieldChar fieldElement = new W.FieldChar();

            // Only FieldStart, FieldSeparator and FieldEnd map to begin, separate and end. Any
            // other FieldCharacter subtype throws before anything is appended.
            if (field is FieldStart)
            {
                fieldElement.FieldCharType = W.FieldCharValues.Begin;
            }
            else if (field is FieldSeparator)
            {
                fieldElement.FieldCharType = W.FieldCharValues.Separate;
            }
            else if (field is FieldEnd)
            {
                fieldElement.FieldCharType = W.FieldCharValues.End;
            }
            else
            {
                throw new Exception(string.Format(OomResources.OoxmlWriter_Write_UnrecognizedFieldType, field.GetType().Name));
            }

            containerStack.Peek().AppendChild(fieldElement);
        }

        /// <summary>
        /// Writes FieldInstructionText element.
        /// </summary>
        /// <param name="field">The field instruction text element.</param>
        private void AppendFieldInstruction(FieldInstructionText field)
        {
            W.FieldCode fieldElement = new W.FieldCode(field.Value);
            // Field code follows the same whitespace rule as AppendText: a value matching
            // LineRegex gets xml:space="preserve".
            if (LineRegex.IsMatch(field.Value))
            {
                fieldElement.Space = SpaceProcessingModeValues.Preserve;
            }
            containerStack.Peek().AppendChild(fieldElement);
        }

        /// <summary>
        /// Writes FormField element.
        /// </summary>
        /// <param name="field">The form field.</param>
        private void AppendFormField(FormField field)
        {
            // A form field is written as a full field sequence in the current container: begin
            // character, field code, separate character, an optional text result, and end
            // character. The form settings are stored as ffData inside the begin character.
            OpenXmlElement rootElement = containerStack.Peek();
            var fieldStartElement = new W.FieldChar { FieldCharType = W.FieldCharValues.Begin };
            rootElement.AppendChild(fieldStartElement);
            // CheckBox gives FORMCHECKBOX, TextInput gives FORMTEXT, and every other type gives
            // FORMDROPDOWN. A type that is not DropDown reaches the final else and throws, after
            // these field elements have already been appended.
            String formFieldTypeName = (field is CheckBox) ? "FORMCHECKBOX" : (field is TextInput) ? "FORMTEXT" : "FORMDROPDOWN";
            rootElement.AppendChild(new W.FieldCode(formFieldTypeName));
            rootElement.AppendChild(new W.FieldChar { FieldCharType = W.FieldCharValues.Separate });
            if (field is TextInput)
            {
                // The shown result of a text input is its custom tag when GetCustomTag returns
                // one, otherwise its Text, otherwise an empty string. Check boxes and drop-downs
                // get no text result.
                rootElement.AppendChild(new W.Text(((TextInput)field).GetCustomTag() ?? ((TextInput)field).Text ?? string.Empty));
            }
            rootElement.AppendChild(new W.FieldChar { FieldCharType = W.FieldCharValues.End });

            W.FormFieldData formFieldProperties = new W.FormFieldData();
            fieldStartElement.AppendChild(formFieldProperties);

            // Enabled is written only when the field is disabled. The name is skipped when it is
            // null or empty.
            if (!field.IsEnabled)
            {
                formFieldProperties.AppendChild(new W.Enabled { Val = false });
            }

            if (!String.IsNullOrEmpty(field.Name))
            {
                formFieldProperties.AppendChild(new W.FormFieldName { Val = field.Name });
            }

            if (field is CheckBox)
            {
                CheckBox checkBox = (CheckBox)field;

                W.CheckBox docxCheckBox = new W.CheckBox();
                formFieldProperties.AppendChild(docxCheckBox);

                // Each check box setting is written only when HasValue reports it as set, so unset
                // values produce no element.
                if (checkBox.HasValue(CheckBox.AutoSizeKey))
                {
                    W.AutomaticallySizeFormField autoSize = new W.AutomaticallySizeFormField { Val = checkBox.AutoSize };
                    docxCheckBox.AppendChild(autoSize);
                }

                if (checkBox.HasValue(CheckBox.IsCheckedKey))
                {
                    W.DefaultCheckBoxFormFieldState defaultIsChecked = new W.DefaultCheckBoxFormFieldState { Val = checkBox.IsChecked };
                    docxCheckBox.AppendChild(defaultIsChecked);
                }

                if (checkBox.HasValue(CheckBox.SizeKey))
                {
                    // The size is converted with ToHalfPoints and written as an invariant-culture
                    // string.
                    W.FormFieldSize checkBoxSize = new W.FormFieldSize { Val = checkBox.Size.ToHalfPoints().ToString(CultureInfo.InvariantCulture) };
                    docxCheckBox.AppendChild(checkBoxSize);
                }
            }

            else if (field is TextInput)
            {
                TextInput textInput = (TextInput)field;
                W.TextInput textInputElement = new W.TextInput();
                formFieldProperties.AppendChild(textInputElement);

                // The default text is written only when Text is set and is not empty.
                if (textInput.HasValue(TextInput.TextKey) && !String.IsNullOrEmpty(textInput.Text))
                {
                    W.DefaultTextBoxFormFieldString defaultTextBoxString = new W.DefaultTextBoxFormFieldString { Val = textInput.Text };
                    textInputElement.AppendChild(defaultTextBoxString);
                }

                if (textInput.HasValue(TextInput.FormatKey))
                {
                    var format = new W.Format { Val = textInput.Format };
                    textInputElement.AppendChild(format);
                }

                if (textInput.HasValue(TextInput.MaxLengthKey))
                {
                    // The cast to Int16 keeps the value when it fits in 16 bits. Outside a checked
                    // context a larger value wraps, so 40000 becomes -25536.
                    var maxLen = new W.MaxLength { Val = (Int16)textInput.MaxLength };
                    textInputElement.AppendChild(maxLen);
                }

                if (textInput.HasValue(TextInput.TypeKey))
                {
                    // Expression maps to the calculated type. Any TextInputType value not listed
                    // here writes no type element.
                    switch (textInput.Type)
                    {
                        case TextInputType.CurrentDate:
                            textInputElement.AppendChild(new W.TextBoxFormFieldType { Val = W.TextBoxFormFieldValues.CurrentDate });
                            break;
                        case TextInputType.CurrentTime:
                            textInputElement.AppendChild(new W.TextBoxFormFieldType { Val = W.TextBoxFormFieldValues.CurrentTime });
                            break;
                        case TextInputType.Date:
                            textInputElement.AppendChild(new W.TextBoxFormFieldType { Val = W.TextBoxFormFieldValues.Date });
                            break;
                        case TextInputType.Expression:
                            textInputElement.AppendChild(new W.TextBoxFormFieldType { Val = W.TextBoxFormFieldValues.Calculated });
                            break;
                        case TextInputType.Number:
                            textInputElement.AppendChild(new W.TextBoxFormFieldType { Val = W.TextBoxFormFieldValues.Number });
                            break;
                    }
                }
            }

            else if (field is DropDown)
            {
                DropDown dropDown = (DropDown)field;

                W.DropDownListFormField dropDownElement = new W.DropDownListFormField();
                formFieldProperties.AppendChild(dropDownElement);

                // The default item index is written only when SelectedItemIndex is set. The items
                // follow it in list order.
                if (dropDown.HasValue(DropDown.SelectedItemIndexKey))
                {
                    W.DefaultDropDownListItemIndex defaultIndex = new W.DefaultDropDownListItemIndex { Val = dropDown.SelectedItemIndex };
                    dropDownElement.AppendChild(defaultIndex);
                }

                List<String> dropDownItems;
                // Items are read only when stored under ItemsKey; without them the drop-down gets
                // no entries.
                if (dropDown.TryGetValue(DropDown.ItemsKey, out dropDownItems))
                {
                    for (int i = 0; i < dropDownItems.Count; i++)
                    {
                        dropDownElement.AppendChild(new W.ListEntryFormField { Val = dropDownItems[i] });
                    }
                }
            }
            else
            {
                throw new Exception(string.Format(OomResources.OoxmlWriter_Write_UnrecognizedFormFieldType, field.GetType()));
            }
        }

        /// <summary>
        /// Writes <see cref="SectionBreak"/> element.
        /// </summary>
        /// <param name="sectionBreak">The section break.</param>
        private void AppendSectionBreak(SectionBreak sectionBreak)
        {
            // When the break has an owning paragraph, the section properties go into that
            // paragraph's already written element. The indexer throws KeyNotFoundException if that
            // paragraph is not yet in paragraphMap. Without an owner, an empty paragraph is
            // appended to carry the properties.
            Paragraph paragraph = BreakOwnerResolver.GetOwner(sectionBreak) as Paragraph;
            W.Paragraph paragraphElement;
            if (paragraph != null)
            {
                paragraphElement = paragraphMap[paragraph];
            }
            else
            {
                paragraphElement = new W.Paragraph();
                containerStack.Peek().AppendChild(paragraphElement);
            }

            if (paragraphElement.ParagraphProperties == null)
            {
                paragraphElement.ParagraphProperties = new W.ParagraphProperties();
            }
            // A sectPr inside a paragraph's properties closes the section that paragraph ends. The
            // properties written are therefore those of the section before the one this break
            // starts: for a break whose Section is Sections[2], Sections[1] is written.
            int index = converter.document.Sections.IndexOf(sectionBreak.Section);
            Section previousSection = converter.document.Sections[index - 1];
            paragraphElement.ParagraphProperties.SectionProperties = converter.CreateSectionProperties(previousSection);
        }

        /// <summary>
        /// Writes SpecialCharacter element.
        /// </summary>
        private void AppendSpecialCharacter(SpecialCharacter specialChar)
        {
            // Every handled type replaces this initial break, and an unhandled type throws, so the
            // plain break itself is never appended.
            OpenXmlElement element = new W.Break();
            switch (specialChar.Type)
            {
                case SpecialCharacterType.ColumnBreak:
                    element = new W.Break() { Type = W.BreakValues.Column };
                    break;
                case SpecialCharacterType.LineBreak:
                    // A line break becomes a break of type textWrapping, while a tab becomes a
                    // separate tab element rather than a break.
                    element = new W.Break() { Type = W.BreakValues.TextWrapping };
                    break;
                case SpecialCharacterType.PageBreak:
                    element = new W.Break() { Type = W.BreakValues.Page };
                    break;
                case SpecialCharacterType.Tab:
                    element = new W.TabChar();
                    break;
                default:
                    throw new Exception(string.Format(OomResources.OoxmlWriter_Write_EnumValueNotHandled, typeof(SpecialCharacterType), specialChar.Type));
            }
            containerStack.Peek().AppendChild(element);
        }

        /// <summary>
        /// Writes <see cref="ShapeBase"/> element.
        /// </summary>
        /// <param name="shape">The shape.</param>
        private void AppendShape(ShapeBase shape)
        {
            // The shape becomes one drawing element, built entirely by CreateDrawing and appended
            // to the current container.
            W.Drawing drawing = CreateDrawing(shape);
            containerStack.Peek().AppendChild(drawing);
        }

        /// <summary>
        /// Writes <see cref="Table"/> element.
        /// </summary>
        /// <param name="table">The table.</param>
        private void AppendTable(Table table)
        {
            W.Table tableElement = new W.Table();
            containerStack.Peek().AppendChild(tableElement);

            // The table properties come first, then the grid, then the rows (the order of CT_Tbl;
            // the grid was written first before, which Word reads as a damaged table).
            W.TableProperties tableProperties = converter.GetTableProperties(table);
            // tblPr is omitted when GetTableProperties returns null, which leaves the grid as the
            // first child.
            if (tableProperties != null)
            {
                tableElement.Append(tableProperties);
            }

            W.TableGrid grid = new W.TableGrid();
            tableElement.Append(grid);

            // One gridCol is written per model column, in order. Only columns whose preferred
            // width rule is Fixed get a width, converted from points to twips, so 72 points
            // becomes 1440 twips; other columns get a gridCol with no width.
            for (int i = 0; i < table.Columns.Count; i++)
            {
                W.GridColumn column = new W.GridColumn();
                grid.Append(column);
                if (table.Columns[i].PreferredWidth.Rule == TableWidthRule.Fixed)
                {
                    column.Width = Length.FromPoints(table.Columns[i].PreferredWidth.Value).ToTwips().ToString(CultureInfo.InvariantCulture);
                }
            }

            WriteElements(table.Elements, tableElement);
        }

        /// <summary>
        /// Writes <see cref="TableRow"/> element.
        /// </summary>
        /// <param name="row">The row.</param>
        private void AppendTableRow(TableRow row)
        {
            W.TableRow rowElement = new W.TableRow();
            containerStack.Peek().AppendChild(rowElement);

            rowElement.TableRowProperties = converter.BuildTableRowProperties(row);
            rowElement.TablePropertyExceptions = converter.GetTablePropertyExceptions(row);

            // Cells must be written before this call. AppendVerticalMergeCells reads their
            // elements from cellMap and uses them as insertion points for the continuation cells
            // it adds.
            WriteElements(row.Elements, rowElement);
            AppendVerticalMergeCells(row, rowElement);
        }

        private void AppendVerticalMergeCells(TableRow row, W.TableRow rowElement)
        {
            // Walks this row's grid positions from left to right. Wherever a position is covered
            // by a cell owned by an earlier row, that is, a cell spanning down into this row, it
            // inserts a continuation cell so the written row covers every grid column.
            var table = row.FindAncestor<Table>();
            var index = table.Rows.IndexOf(row);

            OpenXmlElement insert = null;
            // i advances by each found cell's ColumnSpan, and the loop stops once i reaches the
            // length of GetColumnCache.
            for (int i = 0; index < table.Rows.Count && i < table.GetColumnCache().Length; )
            {
                var cell = table.GetCellAt(index, i);
                // A grid position with no cell throws, naming the row index and the column.
                if (cell == null)
                {
                    throw new Exception(string.Format(OomResources.OoxmlManager_WriteTableRow_MergedVCells, index, i));
                }

                // A cell owned by this row becomes the insertion point. If its element is nested
                // below the row, the ancestor that is a direct child of the row is used instead,
                // so that insertion stays at row level.
                if (cell.FindAncestor<TableRow>() == row)
                {
                    W.TableCell cellElement = cellMap[cell];
                    if (cellElement.Parent == rowElement)
                    {
                        insert = cellElement;
                    }
                    else
                    {
                        insert = cellMap[cell].Ancestors().First(ancestor => ancestor.Parent == rowElement);
                    }
                }
                else
                {
                    // A continuation cell copies the spanning cell's properties and marks them
                    // with a vertical merge element that has no value, which means the merge
                    // continues. It keeps the column span and holds an empty paragraph, since a
                    // cell needs at least one block element.
                    W.TableCell dupCell = new W.TableCell();

                    var tableCell = cellMap[cell];
                    // The deep clone lets VerticalMerge and GridSpan be replaced without changing
                    // the cell in the earlier row, and it overwrites any vertical merge value
                    // copied from that cell.
                    dupCell.TableCellProperties = (W.TableCellProperties)tableCell.TableCellProperties.CloneNode(true);
                    dupCell.TableCellProperties.VerticalMerge = new W.VerticalMerge();

                    if (cell.ColumnSpan > 1)
                    {
                        dupCell.TableCellProperties.GridSpan = new W.GridSpan { Val = cell.ColumnSpan };
                    }

                    dupCell.Append(new W.Paragraph());
                    // With no insertion point yet, the continuation cell is the row's first cell.
                    // It goes right after trPr, or at index 0 when the row has none. Later cells
                    // each follow the previous insertion point.
                    if (insert == null)
                    {
                        if (rowElement.TableRowProperties != null)
                        {
                            rowElement.TableRowProperties.InsertAfterSelf(dupCell);
                        }
                        else
                        {
                            rowElement.InsertAt(dupCell, 0);
                        }
                    }
                    else
                    {
                        insert.InsertAfterSelf(dupCell);
                    }

                    insert = dupCell;
                }
                // Example: in a three-column table where row 0's first cell spans two rows, row 1
                // has its own cells at columns 1 and 2. At i = 0 a continuation cell is inserted
                // first; at i = 1 and i = 2 those own cells become insertion points, giving
                // continuation, cell, cell.
                i += cell.ColumnSpan;
            }
        }

        /// <summary>
        /// Writes <see cref="TableCell"/> element.
        /// </summary>
        /// <param name="cell">The cell.</param>
        private void AppendTableCell(TableCell cell)
        {
            W.TableCell cellElement = new W.TableCell();
            containerStack.Peek().AppendChild(cellElement);
            // Registering the cell lets AppendVerticalMergeCells, for this row and later rows,
            // find its element. Add throws if the same cell is written twice.
            cellMap.Add(cell, cellElement);

            cellElement.TableCellProperties = converter.BuildTableCellProperties(cell);

            WriteElements(cell.Elements, cellElement);
        }

        #endregion
    }
}
