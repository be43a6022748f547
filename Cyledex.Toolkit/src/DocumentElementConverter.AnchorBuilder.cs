/*
 * Converts an in-memory document tree into Open XML WordprocessingML nodes. DispatchElement picks
 * a writer by the element's runtime type, and each writer builds the matching Open XML node and
 * appends it to the node on top of elementStack. Container writers (paragraph, run, table, row)
 * then call ProcessChildren, which pushes their node so that nested elements land inside it and
 * pops it afterwards. Bookmark starts and ends share owner.nameMap to pair up by name, and
 * bookmark ids come from owner.sectionCount. paragraphMap records each written paragraph so a
 * section break inside it can later find its output node.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cyledex.Toolkit.Documents;
using Cyledex.Toolkit.Documents.Fields;
using Cyledex.Toolkit.Documents.Shapes;
using Cyledex.Toolkit.Documents.Tables;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using BookmarkEnd = Cyledex.Toolkit.Documents.BookmarkEnd;
using BookmarkStart = Cyledex.Toolkit.Documents.BookmarkStart;
using CheckBox = Cyledex.Toolkit.Documents.Fields.CheckBox;
using Paragraph = Cyledex.Toolkit.Documents.Paragraph;
using Run = Cyledex.Toolkit.Documents.Run;
using Table = Cyledex.Toolkit.Documents.Tables.Table;
using TableCell = Cyledex.Toolkit.Documents.Tables.TableCell;
using TableRow = Cyledex.Toolkit.Documents.Tables.TableRow;
using Text = Cyledex.Toolkit.Documents.Text;
using TextInput = Cyledex.Toolkit.Documents.Fields.TextInput;

internal sealed partial class DocumentElementConverter
{
  private sealed partial class AnchorBuilder
  {
    private void DispatchElement(Element element)
    {
      // The first matching type test wins, so an element that is an instance of two listed types
      // goes to the earlier branch. An element that matches none of the tests is skipped without
      // output or error.
      if (element is BookmarkEnd)
        WriteBookmarkEnd((BookmarkEnd)element);
      else if (element is BookmarkStart)
        WriteBookmarkStart((BookmarkStart)element);
      else if (element is FieldCharacter)
        WriteFieldCharacter((FieldCharacter)element);
      else if (element is FieldInstructionText)
        WriteFieldInstruction((FieldInstructionText)element);
      else if (element is FormField)
        WriteFormField((FormField)element);
      else if (element is Paragraph)
        WriteParagraph((Paragraph)element);
      else if (element is Run)
        WriteRun((Run)element);
      else if (element is SectionBreak)
        WriteSectionBreak((SectionBreak)element);
      else if (element is ShapeBase)
        WriteShape((ShapeBase)element);
      else if (element is SpecialCharacter)
        WriteSpecialCharacter((SpecialCharacter)element);
      else if (element is Text)
        WriteText((Text)element);
      else if (element is Table)
        WriteTable((Table)element);
      else if (element is TableRow)
        WriteTableRow((TableRow)element);
      else if (element is TableCell)
        AppendCell((TableCell)element);
    }

    /// <summary>
    /// When openXmlNode is null nothing is pushed, so the children are appended straight into
    /// whatever node is already on top of the stack.
    /// </summary>
    private void ProcessChildren(IEnumerable<Element> elements, OpenXmlCompositeElement openXmlNode)
    {
      if (openXmlNode != null)
        elementStack.Push(openXmlNode);

      foreach (Element element in elements)
        DispatchElement(element);

      // This pop balances the push above, which restores the caller's parent for the siblings that
      // follow.
      if (openXmlNode != null)
        elementStack.Pop();
    }

    private void WriteBookmarkStart(BookmarkStart element)
    {
      // A repeated name throws, because the name-to-id map can hold only one id per bookmark name.
      if (owner.nameMap.ContainsKey(element.Name))
        throw new Exception(string.Format(ResourceStrings2.DecodeString(1197443074), element.Name));

      // Post-increment uses the current counter value as the id and then advances it. For example,
      // a counter of 3 gives id "3" and leaves the counter at 4.
      int bookmarkId = owner.sectionCount++;

      // Formatting with the invariant culture keeps the id a plain decimal string whatever the
      // thread culture is.
      var id = bookmarkId.ToString(CultureInfo.InvariantCulture);
      owner.nameMap.Add(element.Name, id);

      DocumentFormat.OpenXml.Wordprocessing.BookmarkStart openXmlBookmarkStart = new DocumentFormat.OpenXml.Wordprocessing.BookmarkStart() { Id = id, Name = element.Name };
      elementStack.Peek().AppendChild(openXmlBookmarkStart);
    }

    private void WriteBookmarkEnd(BookmarkEnd element)
    {
      string id;
      // An end is matched to its start only by name, so the start must already have been written
      // in this conversion, or this throws.
      if (!owner.nameMap.TryGetValue(element.Name, out id))
        throw new Exception(string.Format(ResourceStrings2.DecodeString(1197443184), element.Name));

      DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd openXmlBookmarkEnd = new DocumentFormat.OpenXml.Wordprocessing.BookmarkEnd() { Id = id };

      elementStack.Peek().AppendChild(openXmlBookmarkEnd);
    }

    private void WriteParagraph(Paragraph element)
    {
      var openXmlParagraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
      // The paragraph is attached to its parent before its properties and children are filled in.
      // Later code only adds to this same object.
      elementStack.Peek().AppendChild(openXmlParagraph);

      // The model paragraph is recorded here so that WriteSectionBreak can reuse this output node
      // for a break found inside it.
      paragraphMap.Add(element, openXmlParagraph);

      ParagraphFormat paragraphFormat;
      if (element.TryGetValue3(Paragraph.ParagraphFormatProperty, out paragraphFormat) && paragraphFormat != null)
        openXmlParagraph.ParagraphProperties = owner.BuildParagraphProperties<ParagraphProperties>(paragraphFormat);

      CharacterFormat markerFormat;
      if (element.TryGetValue3(Paragraph.ParagraphMarkCharacterFormatProperty, out markerFormat) && markerFormat != null)
      {
        // The mark formatting is attached only when the builder returns a non-null result. A null
        // result therefore creates no empty ParagraphProperties.
        var openXmlMarkerCharFormat = owner.BuildRunProperties<ParagraphMarkRunProperties>(markerFormat);
        if (openXmlMarkerCharFormat != null)
        {
          // ParagraphProperties is created lazily here and again in the style branch, because
          // either step may be the first to need it.
          if (openXmlParagraph.ParagraphProperties == null)
            openXmlParagraph.ParagraphProperties = new ParagraphProperties();

          openXmlParagraph.ParagraphProperties.ParagraphMarkRunProperties = openXmlMarkerCharFormat;
        }
      }

      if (element.Style != null)
      {
        if (openXmlParagraph.ParagraphProperties == null)
          openXmlParagraph.ParagraphProperties = new ParagraphProperties();

        openXmlParagraph.ParagraphProperties.ParagraphStyleId = new ParagraphStyleId
        {
          Val = owner.GetStyleId(element.Style)
        };
      }

      ProcessChildren(element.Elements, openXmlParagraph);

      // The export context is notified only after all children have been written.
      owner.exportContext.OnParagraphVisited(element);
    }

    private void WriteRun(Run element)
    {
      var openXmlRun = new DocumentFormat.OpenXml.Wordprocessing.Run();
      elementStack.Peek().AppendChild(openXmlRun);

      CharacterFormat characterFormat;
      // Run properties are built only when a character format is stored and non-null, so a plain
      // run carries no RunProperties element.
      if (element.TryGetValue3(Run.CharacterFormatProperty, out characterFormat) && characterFormat != null)
        openXmlRun.RunProperties = owner.BuildRunProperties<RunProperties>(element.CharacterFormat);

      if (element.Style != null)
      {
        // The style must still be recorded even when no character format created the properties
        // container.
        if (openXmlRun.RunProperties == null)
          openXmlRun.RunProperties = new RunProperties();

        openXmlRun.RunProperties.RunStyle = new RunStyle() { Val = owner.GetStyleId(element.Style) };
      }

      ProcessChildren(element.Elements, openXmlRun);
    }

    private void WriteText(Text text)
    {
      DocumentFormat.OpenXml.Wordprocessing.Text openXmlText = new DocumentFormat.OpenXml.Wordprocessing.Text(text.Value);

      // When MultilinePattern matches, the text is marked xml:space="preserve" so consumers keep
      // its whitespace as written. Otherwise the default whitespace handling applies.
      if (MultilinePattern.IsMatch(text.Value))
        openXmlText.Space = SpaceProcessingModeValues.Preserve;

      elementStack.Peek().AppendChild(openXmlText);
    }

    private void WriteFieldCharacter(FieldCharacter element)
    {
      FieldChar openXmlFieldChar = new FieldChar();
      // Only the start, separator and end subclasses map to a WordprocessingML field character.
      // Any other FieldCharacter subtype throws.
      if (element is FieldStart)
        openXmlFieldChar.FieldCharType = FieldCharValues.Begin;
      else if (element is FieldSeparator)
        openXmlFieldChar.FieldCharType = FieldCharValues.Separate;
      else if (element is FieldEnd)
        openXmlFieldChar.FieldCharType = FieldCharValues.End;
      else
        throw new Exception(string.Format(ResourceStrings2.DecodeString(1197443518), element.GetType().Name));
      elementStack.Peek().AppendChild(openXmlFieldChar);
    }

    private void WriteFieldInstruction(FieldInstructionText element)
    {
      FieldCode openXmlFieldCode = new FieldCode(element.Value);

      // This uses the same whitespace-preservation rule as WriteText, applied to field instruction
      // text.
      if (MultilinePattern.IsMatch(element.Value))
        openXmlFieldCode.Space = SpaceProcessingModeValues.Preserve;

      elementStack.Peek().AppendChild(openXmlFieldCode);
    }

    private void WriteFormField(FormField element)
    {
      // The whole field (begin, instruction, separate, optional result text, end) is written as
      // consecutive siblings in the current parent. The form data is then hung on the begin
      // character.
      var parent = elementStack.Peek();
      var fieldStart = new FieldChar() { FieldCharType = FieldCharValues.Begin };
      parent.AppendChild(fieldStart);

      // The instruction string is chosen from the subtype: check box, text input, or anything
      // else.
      String instruction = element is CheckBox ? ResourceStrings2.DecodeString(1197443539) :
                           element is TextInput ? ResourceStrings2.DecodeString(1197443520) :
                                                  ResourceStrings2.DecodeString(1197443581);
      parent.AppendChild(new FieldCode(instruction));
      parent.AppendChild(new FieldChar() { FieldCharType = FieldCharValues.Separate });
      // Only text inputs get a visible result text between the separate and end characters.
      if (element is TextInput)
      {
        parent.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.Text((element as TextInput).GetTextValue()));
      }
      parent.AppendChild(new FieldChar() { FieldCharType = FieldCharValues.End });

      FormFieldData fieldData = new FormFieldData();
      fieldStart.AppendChild(fieldData);

      // Enabled is written only when the field is disabled, so an enabled field carries no Enabled
      // element.
      if (!element.IsEnabled)
      {
        fieldData.AppendChild(new Enabled() { Val = false });
      }
      if (!string.IsNullOrEmpty(element.Name))
      {
        fieldData.AppendChild(new FormFieldName() { Val = element.Name });
      }

      if (element is CheckBox)
      {
        var checkBox = (CheckBox)element;
        var openXmlCheckBox = new DocumentFormat.OpenXml.Wordprocessing.CheckBox();
        fieldData.AppendChild(openXmlCheckBox);

        // Each check-box setting is emitted only when it was explicitly set on the element, which
        // keeps unset options out of the output.
        if (checkBox.IsValueSet(CheckBox.AutoSizeKey))
        {
          var autoSize = new AutomaticallySizeFormField { Val = checkBox.AutoSize };
          openXmlCheckBox.AppendChild(autoSize);
        }
        if (checkBox.IsValueSet(CheckBox.IsCheckedKey))
        {
          var isChecked = new DefaultCheckBoxFormFieldState { Val = checkBox.IsChecked };
          openXmlCheckBox.AppendChild(isChecked);
        }
        if (checkBox.IsValueSet(CheckBox.SizeKey))
        {
          // The size is converted to half-points and written as an invariant-culture integer
          // string.
          var size = new FormFieldSize() { Val = checkBox.Size.ToHalfPoints().ToString(CultureInfo.InvariantCulture) };
          openXmlCheckBox.AppendChild(size);
        }
      }
      else if (element is TextInput)
      {
        var textInput = (TextInput)element;
        var openXmlTextInput = new DocumentFormat.OpenXml.Wordprocessing.TextInput();
        fieldData.AppendChild(openXmlTextInput);

        // A default text is written only when it was set and is non-empty.
        if (textInput.IsValueSet(TextInput.TextProperty) && !string.IsNullOrEmpty(textInput.Text))
        {
          var text = new DefaultTextBoxFormFieldString { Val = textInput.Text };
          openXmlTextInput.AppendChild(text);
        }
        if (textInput.IsValueSet(TextInput.FormatProperty))
        {
          var format = new DocumentFormat.OpenXml.Wordprocessing.Format { Val = textInput.Format };
          openXmlTextInput.AppendChild(format);
        }
        if (textInput.IsValueSet(TextInput.MaxLengthProperty))
        {
          // The maximum length is narrowed to Int16 to match the Open XML element's value type.
          var maxLength = new DocumentFormat.OpenXml.Wordprocessing.MaxLength() { Val = (Int16)textInput.MaxLength };
          openXmlTextInput.AppendChild(maxLength);
        }
        if (textInput.IsValueSet(TextInput.TypeProperty))
        {
          // TextInputType values not listed here write no type element.
          switch (textInput.Type)
          {
            case TextInputType.Expression:
              openXmlTextInput.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.TextBoxFormFieldType() { Val = TextBoxFormFieldValues.Calculated });
              break;
            case TextInputType.CurrentDate:
              openXmlTextInput.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.TextBoxFormFieldType() { Val = TextBoxFormFieldValues.CurrentDate });
              break;
            case TextInputType.CurrentTime:
              openXmlTextInput.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.TextBoxFormFieldType() { Val = TextBoxFormFieldValues.CurrentTime });
              break;
            case TextInputType.Date:
              openXmlTextInput.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.TextBoxFormFieldType() { Val = TextBoxFormFieldValues.Date });
              break;
            case TextInputType.Number:
              openXmlTextInput.AppendChild(new DocumentFormat.OpenXml.Wordprocessing.TextBoxFormFieldType() { Val = TextBoxFormFieldValues.Number });
              break;
          }
        }
      }
      else if (element is DropDown)
      {
        var dropDown = (DropDown)element;
        var openXmlDropDown = new DocumentFormat.OpenXml.Wordprocessing.DropDownListFormField();
        fieldData.AppendChild(openXmlDropDown);

        if (dropDown.IsValueSet(DropDown.SelectedItemIndexKey))
        {
          var index = new DefaultDropDownListItemIndex() { Val = dropDown.SelectedItemIndex };
          openXmlDropDown.AppendChild(index);
        }
        List<String> items;
        // List entries are appended in list order after the default index, so their positions
        // match the indexes used by SelectedItemIndex.
        if (dropDown.TryGetValue3(DropDown.ItemsKey, out items))
        {
          for (Int32 i = 0; i < items.Count; i++)
          {
            openXmlDropDown.AppendChild(new ListEntryFormField { Val = items[i] });
          }
        }
      }
      else
        throw new Exception(string.Format(ResourceStrings2.DecodeString(1197443366), element.GetType()));
    }

    private void WriteSectionBreak(SectionBreak element)
    {
      DocumentFormat.OpenXml.Wordprocessing.Paragraph openXmlParagraph;
      // When the break sits inside a paragraph, that paragraph's output node already exists,
      // because the break is reached while the paragraph's children are being written. That node
      // is then reused.
      var sectionBreakParagraph = ElementQueries.FindEnclosingRow(element) as Paragraph;
      if (sectionBreakParagraph != null)
        openXmlParagraph = paragraphMap[sectionBreakParagraph];
      else
      {
        // Without an enclosing paragraph, an empty paragraph is created just to carry the section
        // properties.
        openXmlParagraph = new DocumentFormat.OpenXml.Wordprocessing.Paragraph();
        elementStack.Peek().AppendChild(openXmlParagraph);
      }

      if (openXmlParagraph.ParagraphProperties == null)
        openXmlParagraph.ParagraphProperties = new ParagraphProperties();

      // In WordprocessingML, section properties inside a paragraph end the section that contains
      // it, so the properties written here are those of the preceding section. For example, a
      // break that starts section 2 carries the properties of section 1.
      int ind = owner.document.Sections.IndexOf(element.Section);
      Section prevSection = owner.document.Sections[ind - 1];
      openXmlParagraph.ParagraphProperties.SectionProperties = owner.CreateSectionProperties(prevSection);
    }

    private void WriteSpecialCharacter(SpecialCharacter element)
    {
      // This initial Break is replaced in every branch that does not throw.
      OpenXmlLeafElement character = new DocumentFormat.OpenXml.Wordprocessing.Break();

      switch (element.Type)
      {
        case SpecialCharacterType.ColumnBreak:
          character = new DocumentFormat.OpenXml.Wordprocessing.Break() { Type = BreakValues.Column };
          break;
        case SpecialCharacterType.LineBreak:
          character = new DocumentFormat.OpenXml.Wordprocessing.Break() { Type = BreakValues.TextWrapping };
          break;
        case SpecialCharacterType.PageBreak:
          character = new DocumentFormat.OpenXml.Wordprocessing.Break() { Type = BreakValues.Page };
          break;
        case SpecialCharacterType.Tab:
          character = new TabChar();
          break;
        default:
          // Special character types other than column, line, page break and tab are rejected with
          // an exception.
          throw new Exception(string.Format(ResourceStrings2.DecodeString(1197356060), typeof(SpecialCharacterType), element.Type));
      }

      elementStack.Peek().AppendChild(character);
    }

    private void WriteShape(ShapeBase element)
    {
      // Building the drawing is delegated to CreateDrawing. This method only places the result
      // under the current parent.
      Drawing openXmlDrawing = CreateDrawing(element);
      elementStack.Peek().AppendChild(openXmlDrawing);
    }

    private void WriteTable(Table element)
    {
      DocumentFormat.OpenXml.Wordprocessing.Table openXmlTable = new DocumentFormat.OpenXml.Wordprocessing.Table();
      elementStack.Peek().AppendChild(openXmlTable);

      // One grid column is written per model column. A width is set only for columns with a fixed
      // preferred width, and other columns get a gridCol with no width.
      TableGrid tableGrid = new TableGrid();
      openXmlTable.Append(tableGrid);

      for (int i = 0; i < element.Columns.Count; i++)
      {
        GridColumn gridColumn = new GridColumn();
        tableGrid.Append(gridColumn);

        if (element.Columns[i].PreferredWidth.Rule == TableWidthRule.Fixed)
        {
          // The width is converted from points to twips (twentieths of a point) as an
          // invariant-culture string. For example, a 72-point fixed width becomes 1440.
          gridColumn.Width = Length.FromPoints(element.Columns[i].PreferredWidth.Value).ToTwips().ToString(CultureInfo.InvariantCulture);
        }
      }

      TableProperties tableProperties = owner.CreateTableProperties(element);
      // Table properties are appended only when the builder returns a non-null result.
      if (tableProperties != null)
        openXmlTable.Append(tableProperties);

      ProcessChildren(element.Elements, openXmlTable);
    }

    private void WriteTableRow(TableRow element)
    {
      DocumentFormat.OpenXml.Wordprocessing.TableRow openXmlRow = new DocumentFormat.OpenXml.Wordprocessing.TableRow();
      elementStack.Peek().AppendChild(openXmlRow);

      // Both row-level property elements come from owner builders and are assigned even if they
      // are null.
      openXmlRow.TableRowProperties = owner.BuildTableRowProperties(element);
      openXmlRow.TablePropertyExceptions = owner.CreateTableRowProperties(element);

      ProcessChildren(element.Elements, openXmlRow);

      // BuildRowCells runs only after every child element has been dispatched into the row.
      BuildRowCells(element, openXmlRow);
    }
  }
}
