/*
 * Converts body elements of the object model (paragraphs, runs, text, field characters, legacy
 * form fields, section breaks, special characters, shapes, tables and table rows) into Open XML
 * Wordprocessing elements. Each writer builds its element and appends it to whatever element is on
 * top of containerStack, so the caller must have the right container there first. Container
 * writers hand their new element to WriteElements as the container for their children. Paragraph
 * elements are recorded in paragraphMap as they are written, and WriteSectionBreak later reads
 * that map to attach section properties to a paragraph already emitted. The builder supplies
 * formatting conversions and style ids.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using Cyledex.Documents.ObjectModel.Shapes;
using Cyledex.Documents.ObjectModel.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using CheckBox = Cyledex.Documents.ObjectModel.Fields.CheckBox;
using Paragraph = Cyledex.Documents.ObjectModel.Paragraph;
using Run = Cyledex.Documents.ObjectModel.Run;
using TableRow = Cyledex.Documents.ObjectModel.Tables.TableRow;
using TableWidth = Cyledex.Documents.ObjectModel.Tables.TableWidth;
using Text = Cyledex.Documents.ObjectModel.Text;
using TextInput = Cyledex.Documents.ObjectModel.Fields.TextInput;

internal sealed partial class DocumentWriter {
    private sealed partial class BodyWriter {
        /// <summary>
        /// Appends the paragraph element before filling its properties, and registers it in
        /// paragraphMap so a later section break can find the exact element that holds its section
        /// properties.
        /// </summary>
        private void WriteParagraph(Paragraph paragraph) {
            var paragraphElement = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
            containerStack.Peek().AppendChild<DocumentFormat.OpenXml.Wordprocessing.Paragraph>(paragraphElement);
            paragraphMap.Add(paragraph, paragraphElement);

            ParagraphFormat f;
            // Paragraph format comes first and may create the properties object. The mark format
            // and style id steps below add to that same object, creating an empty one only when
            // nothing exists yet.
            if (paragraph.TryGetValue2<ParagraphFormat>(Paragraph.ParagraphFormatKey, out f) && f != null) {
                paragraphElement.ParagraphProperties = this.builder.CreateParagraphProperties(f);
            }

            CharacterFormat markFormat;
            if (paragraph.TryGetValue2<CharacterFormat>(Paragraph.CharacterFormatKey, out markFormat) && markFormat != null) {
                // Properties for the paragraph mark are kept only when the builder returns a
                // non-null result, so an empty mark format does not force a ParagraphProperties
                // element into the output.
                var markRunProperties = this.builder.CreateRunProperties2(markFormat);
                if (markRunProperties != null) {
                    if (paragraphElement.ParagraphProperties == null) {
                        paragraphElement.ParagraphProperties = new ParagraphProperties();
                    }

                    paragraphElement.ParagraphProperties.ParagraphMarkRunProperties = markRunProperties;
                }
            }

            // The style id is set after the format and mark properties. A paragraph with only a
            // style still gets a properties element holding just that id.
            if (paragraph.Style != null) {
                if (paragraphElement.ParagraphProperties == null)
                    paragraphElement.ParagraphProperties = new ParagraphProperties();
                paragraphElement.ParagraphProperties.ParagraphStyleId = new ParagraphStyleId()
                    { Val = this.builder.GetStyleId(paragraph.Style) };
            }

            // Children are written only after the properties are complete, so each child lands
            // inside this paragraph element.
            WriteElements(paragraph.Elements, paragraphElement);
        }

        private void WriteRun(Run run) {
            var runElement = new DocumentFormat.OpenXml.Wordprocessing.Run();
            containerStack.Peek().AppendChild<DocumentFormat.OpenXml.Wordprocessing.Run>(runElement);

            // Run properties are built only when a non-null character format is stored on the run.
            // Otherwise RunProperties stays null unless the style step below creates it.
            if (run.TryGetValue2<CharacterFormat>(Run.CharacterFormatKey, out var cf) && cf != null) {
                runElement.RunProperties = this.builder.CreateRunProperties(run.CharacterFormat);
            }

            // A run style without a character format yields properties that hold only the
            // RunStyle.
            if (run.Style != null) {
                if (runElement.RunProperties == null)
                    runElement.RunProperties = new RunProperties();
                runElement.RunProperties.RunStyle = new RunStyle()
                    { Val = this.builder.GetStyleId(run.Style) };
            }

            WriteElements(run.Elements, runElement);
        }

        private void WriteText(Text text) {
            var element = new DocumentFormat.OpenXml.Wordprocessing.Text(text.Value);
            // When the value matches multilineRegex, the text is marked xml:space="preserve" so
            // readers keep its whitespace instead of collapsing it.
            if (multilineRegex.IsMatch(text.Value)) {
                element.Space = SpaceProcessingModeValues.Preserve;
            }

            containerStack.Peek().AppendChild<DocumentFormat.OpenXml.Wordprocessing.Text>(element);
        }

        private void WriteFieldCharacter(FieldCharacter fieldCharacter) {
            var element = new DocumentFormat.OpenXml.Wordprocessing.FieldChar();
            // Maps the three field character subtypes to begin, separate and end markers. Any
            // other subtype throws before anything is appended.
            if (fieldCharacter is FieldStart) {
                element.FieldCharType = FieldCharValues.Begin;
            } else if (fieldCharacter is FieldSeparator) {
                element.FieldCharType = FieldCharValues.Separate;
            } else if (fieldCharacter is FieldEnd) {
                element.FieldCharType = FieldCharValues.End;
            } else {
                throw new Exception(String.Format("Unsupported field character type '{0}'", fieldCharacter.GetType().Name));
            }

            containerStack.Peek().AppendChild<DocumentFormat.OpenXml.Wordprocessing.FieldChar>(element);
        }

        private void WriteFieldInstruction(FieldInstructionText instruction) {
            var element = new DocumentFormat.OpenXml.Wordprocessing.FieldCode(instruction.Value);
            // Same whitespace rule as WriteText: a match on multilineRegex marks the instruction
            // to preserve its spaces.
            if (multilineRegex.IsMatch(instruction.Value)) {
                element.Space = SpaceProcessingModeValues.Preserve;
            }
            containerStack.Peek().AppendChild<DocumentFormat.OpenXml.Wordprocessing.FieldCode>(element);
        }

        /// <summary>
        /// Emits a complete legacy form field in one pass: a begin marker, the instruction, a
        /// separate marker, result text for text inputs only, and an end marker. The FormFieldData
        /// describing the field is attached to the begin marker.
        /// </summary>
        private void WriteFormField(FormField field) {
            OpenXmlElement parent = containerStack.Peek();
            FormFieldData fieldData = new FormFieldData();
            var element = new DocumentFormat.OpenXml.Wordprocessing.FieldChar();
            element.FieldCharType = FieldCharValues.Begin;
            var fieldChar = element;
            parent.AppendChild<DocumentFormat.OpenXml.Wordprocessing.FieldChar>(fieldChar);
            // A field that is neither a CheckBox nor a TextInput gets the FORMDROPDOWN
            // instruction.
            var typeName = field is CheckBox ? "FORMCHECKBOX" : (field is TextInput ? "FORMTEXT" : "FORMDROPDOWN");
            parent.AppendChild<DocumentFormat.OpenXml.Wordprocessing.FieldCode>(new DocumentFormat.OpenXml.Wordprocessing.FieldCode(typeName));
            parent.AppendChild<DocumentFormat.OpenXml.Wordprocessing.FieldChar>(new DocumentFormat.OpenXml.Wordprocessing.FieldChar(){ FieldCharType = FieldCharValues.Separate });
            if (field is TextInput input)
            {
                parent.AppendChild<DocumentFormat.OpenXml.Wordprocessing.Text>(new DocumentFormat.OpenXml.Wordprocessing.Text(input.GetResultText()));
            }

            parent.AppendChild<DocumentFormat.OpenXml.Wordprocessing.FieldChar>(new DocumentFormat.OpenXml.Wordprocessing.FieldChar()
                {
                    FieldCharType = FieldCharValues.End
                }
            );
            // fieldData is attached to the begin marker after the sequence is appended. Because it
            // is the same object, the children added to it below still end up inside the begin
            // marker.
            fieldChar.AppendChild<FormFieldData>(fieldData);
            // Enabled is written only for disabled fields, so an enabled field carries no Enabled
            // element at all.
            if (!field.IsEnabled)
            {
                fieldData.AppendChild<Enabled>(new Enabled(){ Val = false
                   }
                );
            }

            // A null or empty name leaves out the name element.
            if (!string.IsNullOrEmpty(field.Name))
            {
                fieldData.AppendChild<FormFieldName>(new FormFieldName(){ Val = field.Name }
                );
            }

            if (field is CheckBox checkBox)
            {
                var formField = new DocumentFormat.OpenXml.Wordprocessing.CheckBox();
                fieldData.AppendChild<DocumentFormat.OpenXml.Wordprocessing.CheckBox>(formField);
                // Each check box setting is written only when its value was explicitly set on the
                // object (HasValue), not when it merely has a default.
                if (checkBox.HasValue(CheckBox.AutoSizeKey))
                {
                    AutomaticallySizeFormField sizeFormField = new AutomaticallySizeFormField(){ Val = checkBox.AutoSize };
                    formField.AppendChild<AutomaticallySizeFormField>(sizeFormField);
                }

                if (checkBox.HasValue(CheckBox.IsCheckedKey))
                {
                    DefaultCheckBoxFormFieldState fieldState = new DefaultCheckBoxFormFieldState(){ Val = checkBox.IsChecked }
                    ;
                    formField.AppendChild<DefaultCheckBoxFormFieldState>(fieldState);
                }

                if (checkBox.HasValue(CheckBox.SizeKey))
                {
                    // The size is written as a half-point count in invariant culture, so the
                    // number never uses a locale-specific format.
                    FormFieldSize formFieldSize = new FormFieldSize(){ Val = checkBox.Size.ToHalfPoints().ToString(CultureInfo.InvariantCulture) }
                    ;
                    formField.AppendChild<FormFieldSize>(formFieldSize);
                }
            }
            else if (field is TextInput)
            {
                TextInput textInput = (TextInput)field;
                var formField = new DocumentFormat.OpenXml.Wordprocessing.TextInput();
                fieldData.AppendChild<DocumentFormat.OpenXml.Wordprocessing.TextInput>(formField);
                // The default text must be both set and non-empty. An explicitly set empty string
                // writes nothing.
                if (textInput.HasValue(TextInput.TextKey) && !string.IsNullOrEmpty(textInput.Text))
                {
                    var defaultValue = new DefaultTextBoxFormFieldString(){ Val = textInput.Text }
                    ;
                    formField.AppendChild<DefaultTextBoxFormFieldString>(defaultValue);
                }

                if (textInput.HasValue(TextInput.FormatKey))
                {
                    Format format = new Format(){ Val = textInput.Format }
                    ;
                    formField.AppendChild<Format>(format);
                }

                if (textInput.HasValue(TextInput.MaxLengthKey))
                {
                    // MaxLength is narrowed to short because the Open XML MaxLength value is
                    // 16-bit.
                    MaxLength maxLength = new MaxLength(){ Val = (short)textInput.MaxLength }
                    ;
                    formField.AppendChild<MaxLength>(maxLength);
                }

                if (textInput.HasValue(TextInput.TypeKey))
                {
                    // The type element is the last piece written for a text input, so each case
                    // returns straight out of the method. A type value with no case here adds no
                    // type element.
                    switch (textInput.Type)
                    {
                        // CurrentDate and CurrentTime map to their matching Open XML values.
                        case TextInputType.CurrentDate:
                            formField.AppendChild<TextBoxFormFieldType>(new TextBoxFormFieldType()
                                {
                                    Val = TextBoxFormFieldValues.CurrentDate
                                }
                            );
                            return;
                        case TextInputType.CurrentTime:
                            formField.AppendChild<TextBoxFormFieldType>(new TextBoxFormFieldType()
                                {
                                    Val = TextBoxFormFieldValues.CurrentTime
                                }
                            );
                            return;
                        case TextInputType.Date:
                            formField.AppendChild<TextBoxFormFieldType>(new TextBoxFormFieldType()
                                {
                                    Val = TextBoxFormFieldValues.Date
                                }
                            );
                            return;
                        // An expression input is written as the Calculated text box type.
                        case TextInputType.Expression:
                            formField.AppendChild<TextBoxFormFieldType>(new TextBoxFormFieldType()
                                {
                                    Val = TextBoxFormFieldValues.Calculated
                                }
                            );
                            return;
                        case TextInputType.Number:
                            formField.AppendChild<TextBoxFormFieldType>(new TextBoxFormFieldType()
                                {
                                    Val = TextBoxFormFieldValues.Number
                                }
                            );
                            return;
                    }
                }
            }
            else if (field is DropDown)
            {
                DropDown dropDown = (DropDown)field;
                var formField = new DropDownListFormField();
                fieldData.AppendChild<DropDownListFormField>(formField);
                // The default selection index is written only when one was explicitly set.
                if (dropDown.HasValue(DropDown.SelectedItemIndexKey))
                {
                    DefaultDropDownListItemIndex itemIndex = new DefaultDropDownListItemIndex(){ Val = dropDown.SelectedItemIndex }
                    ;
                    formField.AppendChild<DefaultDropDownListItemIndex>(itemIndex);
                }

                List<string> result;
                // Items are written as list entries in list order. When no item list is stored,
                // the drop-down has no entries.
                if (dropDown.TryGetValue2<List<string>>(DropDown.ItemsKey, out result))
                {
                    for (int index = 0; index < result.Count; ++index)
                    {
                        ListEntryFormField entryFormField = new ListEntryFormField(){ Val = result[index] }
                        ;
                        formField.AppendChild<ListEntryFormField>(entryFormField);
                    }
                }
            }
            else
            {
                // This throw comes after the field characters and instruction were already
                // appended to the parent.
                throw new Exception(string.Format("Unsupported form field type '{0}'", field.GetType()));
            }
        }

        private void WriteSectionBreak(SectionBreak sectionBreak) {
            DocumentFormat.OpenXml.Wordprocessing.Paragraph paragraphElement;

            // Word stores section properties on the last paragraph of a section, so they attach to
            // the preceding block paragraph when there is one; that paragraph must already have
            // been written and recorded in paragraphMap, or the lookup throws.
            var paragraph = ElementFilters.FindPreviousBlockSibling(sectionBreak) as Paragraph;
            if (paragraph != null) {
                paragraphElement = this.paragraphMap[paragraph];
            }
            else {
                // With no paragraph before the break (for example, when the break comes first or
                // follows a table), an empty paragraph is appended just to carry the section
                // properties.
                paragraphElement = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
                containerStack.Peek().AppendChild<DocumentFormat.OpenXml.Wordprocessing.Paragraph>(paragraphElement);
            }

            if (paragraphElement.ParagraphProperties == null)
                paragraphElement.ParagraphProperties = new ParagraphProperties();

            // The properties written are those of the section before the break's own section,
            // because the break closes that earlier section. The break's section must be in
            // Sections and must not be the first one. Otherwise index - 1 is negative and the
            // lookup fails. Example: a break whose section is at index 2 writes the properties of
            // section 1.
            int index = this.builder.source.Sections.IndexOf(sectionBreak.Section);
            Section previousSection = this.builder.source.Sections[index - 1];

            paragraphElement.ParagraphProperties.SectionProperties = this.builder.BuildSectionProperties(previousSection);
        }

        private void WriteSpecialCharacter(SpecialCharacter character) {
            OpenXmlLeafElement element;

            // Column, line and page breaks all become w:br elements with different types; a line
            // break uses the textWrapping type. A tab becomes a TabChar. Any other value throws.
            switch (character.Type) {
                case SpecialCharacterType.ColumnBreak:
                    element = new DocumentFormat.OpenXml.Wordprocessing.Break {Type = BreakValues.Column};
                    break;
                case SpecialCharacterType.LineBreak:
                    element = new DocumentFormat.OpenXml.Wordprocessing.Break {Type = BreakValues.TextWrapping};
                    break;
                case SpecialCharacterType.PageBreak:
                    element = new DocumentFormat.OpenXml.Wordprocessing.Break {Type = BreakValues.Page};
                    break;
                case SpecialCharacterType.Tab:
                    element = new TabChar();
                    break;
                default:
                    throw new Exception(
                        string.Format(
                            "The value of type '{0}' is not supported where SpecialCharacterType.{1} was used",
                            typeof (SpecialCharacterType), character.Type));
            }

            containerStack.Peek().AppendChild<DocumentFormat.OpenXml.OpenXmlLeafElement>(element);
        }

        /// <summary>
        /// CreateDrawing does all the shape conversion, and the result is appended as one Drawing
        /// element to the current container.
        /// </summary>
        private void WriteShape(ShapeBase shape) {
            Drawing drawing = this.CreateDrawing(shape);

            containerStack.Peek().AppendChild<Drawing>(drawing);
        }

        private void WriteTable(Cyledex.Documents.ObjectModel.Tables.Table table) {
            var tableElement = new DocumentFormat.OpenXml.Wordprocessing.Table();
            containerStack.Peek().AppendChild<DocumentFormat.OpenXml.Wordprocessing.Table>(tableElement);
            var grid = new TableGrid();
            // The grid goes in first; the table properties are later placed ahead of it.
            tableElement.Append(grid);

            // Adds one grid column per table column, in column order. Only a Fixed preferred width
            // sets a grid width, converted from points to twips (1/20 point), so 72 points becomes
            // "1440". Other rules leave the grid column without a width.
            for (int index = 0; index < table.Columns.Count; ++index) {
                var gridColumn = new GridColumn();
                grid.Append(gridColumn);

                TableWidth preferredWidth = table.Columns[index].PreferredWidth;
                if (preferredWidth.Rule == TableWidthRule.Fixed) {
                    gridColumn.Width =
                        Length
                            .FromPoints(table.Columns[index].PreferredWidth
                                .Value)
                            .ToTwips()
                            .ToString(CultureInfo.InvariantCulture);
                }
            }

            // Table properties are prepended so they come before the grid, as the element order
            // requires. When the builder returns null, no table properties element is written.
            var properties = this.builder.ConvertTableProperties(table);
            if (properties != null)
                tableElement.PrependChild(properties);

            // Rows are written after the grid and properties, so they follow both inside the table
            // element.
            WriteElements(table.Elements, tableElement);
        }

        private void WriteTableRow(TableRow row) {
            var rowElement = new DocumentFormat.OpenXml.Wordprocessing.TableRow();
            containerStack.Peek().AppendChild<DocumentFormat.OpenXml.Wordprocessing.TableRow>(rowElement);

            // Row properties and row-level property exceptions both come from the builder and are
            // assigned before the cells are written.
            rowElement.TableRowProperties = this.builder.CreateTableRowProperties(row);
            rowElement.TablePropertyExceptions = this.builder.ConvertTableRowProperties(row);

            WriteElements(row.Elements, rowElement);

            // FinishTableRow runs only after every child of the row has been written into
            // rowElement.
            FinishTableRow(row, rowElement);
        }
    }
}
