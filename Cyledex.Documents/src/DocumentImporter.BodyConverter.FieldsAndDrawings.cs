/*
 * Turns Word field, form-field and drawing elements into object-model elements while the body is
 * converted. Each field becomes a FieldStart, FieldInstructionText and FieldSeparator, then its
 * result content, then a FieldEnd, all added to the collection on top of collectionStack. Result
 * content comes from ProcessChildren, which is given the element on top of elementStack as its
 * parent. Form-field data must arrive while its FieldStart is on top of elementStack: the built
 * form field is inserted just before that FieldStart and recorded in formFields under it. Drawings
 * and VML shapes are handed to the owner's shape converters, and only non-null results are added.
 */
using System.Collections.Generic;
using System.Linq;
using Cyledex.Documents.ObjectModel;
using Cyledex.Documents.ObjectModel.Fields;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using CheckBox = Cyledex.Documents.ObjectModel.Fields.CheckBox;
using OpenXmlCheckBox = DocumentFormat.OpenXml.Wordprocessing.CheckBox;
using OpenXmlHyperlink = DocumentFormat.OpenXml.Wordprocessing.Hyperlink;
using OpenXmlTextInput = DocumentFormat.OpenXml.Wordprocessing.TextInput;
using Run = Cyledex.Documents.ObjectModel.Run;
using TableCell = DocumentFormat.OpenXml.Wordprocessing.TableCell;
using TextInput = Cyledex.Documents.ObjectModel.Fields.TextInput;

// ReSharper disable once CheckNamespace
internal sealed partial class DocumentImporter
{
	internal sealed partial class BodyConverter
	{
		/// <summary>
		/// The target comes from the relationship id when one is set, otherwise from the anchor;
		/// with neither, the instruction is just the fixed prefix. The target is wrapped in the
		/// same resource string on both sides.
		/// </summary>
		private void WriteHyperlinkField(OpenXmlHyperlink hyperlink)
		{
			// The collection is captured once, so FieldEnd is added to the same collection as
			// FieldStart, whatever ProcessChildren does in between.
			var elementCollection = collectionStack.Peek();

			elementCollection.Add(new Run(new FieldStart()));

			string instruction = ResourceStrings.hwa(1626271478);

			if (hyperlink.Id != null && hyperlink.Id.HasValue)
			{
				var rid = hyperlink.Id.Value;
				// Matches the id against the current part's hyperlink relationships and uses
				// Uri.OriginalString, so the target is kept as written in the package.
				var hyperlinkRelationship = CurrentPart.HyperlinkRelationships.Where(r => r.Id == rid).FirstOrDefault();
				instruction += ResourceStrings.hwa(1626225159) + hyperlinkRelationship.Uri.OriginalString + ResourceStrings.hwa(1626225159);
			}
			else if (hyperlink.Anchor != null && hyperlink.Anchor.HasValue)
			{
				instruction += ResourceStrings.hwa(1626225159) + hyperlink.Anchor.Value + ResourceStrings.hwa(1626225159);
			}
			elementCollection.Add(new Run(new FieldInstructionText(instruction)));
			elementCollection.Add(new Run(new FieldSeparator()));

			// With an empty elementStack the children are processed with a null parent.
			Element parent = elementStack.Count > 0 ? elementStack.Peek() : null;
			ProcessChildren(hyperlink.ChildElements, parent);

			elementCollection.Add(new Run(new FieldEnd()));
		}

		private void WriteSimpleField(SimpleField simpleField)
		{
			var elementCollection = collectionStack.Peek();

			elementCollection.Add(new Run(new FieldStart()));

			// A missing instruction still yields a complete field, with empty instruction text.
			var instruction = (simpleField.Instruction != null && simpleField.Instruction.HasValue)
				? simpleField.Instruction.Value
				: string.Empty;

			elementCollection.Add(new Run(new FieldInstructionText(instruction)));
			elementCollection.Add(new Run(new FieldSeparator()));

			Element parent = elementStack.Count > 0 ? elementStack.Peek() : null;
			ProcessChildren(simpleField.ChildElements, parent);

			elementCollection.Add(new Run(new FieldEnd()));
		}

		/// <summary>
		/// InnerText joins the text of every descendant. The instruction text is added directly,
		/// not wrapped in a Run like the instructions written above.
		/// </summary>
		private void WriteFieldCode(FieldCode fieldCodeNode)
		{
			string text = fieldCodeNode.InnerText;
			collectionStack.Peek().Add(new FieldInstructionText(text));
		}

		/// <summary>
		/// Only one kind of form field is built, chosen in this order: check box, then text input,
		/// then drop-down. When none of them is present, nothing is inserted or recorded.
		/// </summary>
		private void ApplyFormFieldData(FormFieldData formFieldData)
		{
			FormField formField;
			var parentFieldStart = elementStack.Peek() as FieldStart;
			if (parentFieldStart == null)
				return;

			var checkBox = formFieldData.GetFirstChild<OpenXmlCheckBox>();
			if (checkBox != null)
			{
				formField = CreateCheckBox(checkBox);
			}
			else
			{
				var text = formFieldData.GetFirstChild<OpenXmlTextInput>();
				if (text != null)
				{
					formField = CreateTextInput(text);

				}
				else
				{
					var drop = formFieldData.GetFirstChild<DropDownListFormField>();
					if (drop != null)
					{
						formField = CreateDropDown(drop);
					}
					else
					{
						return;
					}
				}
			}

			// An Enabled element with no value counts as true. A missing element gives a disabled
			// field.
			var enabled = formFieldData.GetFirstChild<Enabled>();
			if (enabled != null &&
				((enabled.Val == null) || (enabled.Val.HasValue && enabled.Val.Value)))
			{
				formField.IsEnabled = true;
			}
			else
			{
				formField.IsEnabled = false;
			}

			var name = formFieldData.GetFirstChild<FormFieldName>();
			if (name != null && name.Val != null && name.Val.HasValue)
			{
				formField.Name = name.Val.Value;
			}

			// Inserting at the FieldStart's own index shifts the FieldStart one place on. For
			// example, a FieldStart at index 3 moves to 4 and the form field takes index 3.
			int nodeIndex = ((System.Collections.IList)parentFieldStart.GetContainingList()).IndexOf(parentFieldStart);
			((System.Collections.IList)parentFieldStart.GetContainingList()).Insert(nodeIndex, formField);

			if (formFields == null)
			{
				formFields = new Dictionary<FieldStart, FormField>();
			}

			// Dictionary.Add throws on a duplicate key, so each FieldStart can receive form-field
			// data only once.
			formFields.Add(parentFieldStart, formField);
		}

		private CheckBox CreateCheckBox(OpenXmlCheckBox checkBox)
		{
			var cb = new CheckBox();
			var autoSize = checkBox.GetFirstChild<AutomaticallySizeFormField>();
			// Uses the same on/off rule as Enabled: present with no value, or with a true value,
			// means on.
			if (autoSize != null &&
				((autoSize.Val == null) || (autoSize.Val.HasValue && autoSize.Val.Value)))
			{
				cb.AutoSize = true;
			}
			else
			{
				cb.AutoSize = false;
			}

			var defaultCheckBoxState = checkBox.GetFirstChild<DefaultCheckBoxFormFieldState>();
			if (defaultCheckBoxState != null &&
				((defaultCheckBoxState.Val == null) || (defaultCheckBoxState.Val.HasValue && defaultCheckBoxState.Val.Value)))
			{
				cb.IsChecked = true;
			}
			else
			{
				cb.IsChecked = false;
			}

			var size = checkBox.GetFirstChild<FormFieldSize>();
			double parsedVal;
			// Size is set only when the value parses. For example, "10" gives
			// Length.FromPoints(10); an unparsable value leaves Size at its default.
			if (size != null && size.Val != null && size.Val.HasValue && TryParseDouble(size.Val, out parsedVal))
			{
				cb.Size = Length.FromPoints(parsedVal);
			}

			return cb;
		}

		private TextInput CreateTextInput(OpenXmlTextInput text)
		{
			var ti = new TextInput();
			var format = text.GetFirstChild<DocumentFormat.OpenXml.Wordprocessing.Format>();
			if (format != null && format.Val != null && format.Val.HasValue)
			{
				ti.Format = format.Val.Value;
			}

			var maxLength = text.GetFirstChild<MaxLength>();
			if (maxLength != null && maxLength.Val != null && maxLength.Val.HasValue)
			{
				ti.MaxLength = maxLength.Val.Value;
			}

			var defaultTextBoxString = text.GetFirstChild<DefaultTextBoxFormFieldString>();
			if (defaultTextBoxString != null && defaultTextBoxString.Val != null && defaultTextBoxString.Val.HasValue)
			{
				ti.Text = defaultTextBoxString.Val.Value;
			}

			var textBoxType = text.GetFirstChild<TextBoxFormFieldType>();
			// Each case compares with a guard rather than a constant pattern. Both an unrecognised
			// value and a missing element end up as Text.
			if (textBoxType != null && textBoxType.Val != null && textBoxType.Val.HasValue)
			{
				switch (textBoxType.Val.Value)
				{
					case var _ when textBoxType.Val.Value == TextBoxFormFieldValues.Calculated:
						ti.Type = TextInputType.Expression;
						break;
					case var _ when textBoxType.Val.Value == TextBoxFormFieldValues.CurrentDate:
						ti.Type = TextInputType.CurrentDate;
						break;
					case var _ when textBoxType.Val.Value == TextBoxFormFieldValues.CurrentTime:
						ti.Type = TextInputType.CurrentTime;
						break;
					case var _ when textBoxType.Val.Value == TextBoxFormFieldValues.Date:
						ti.Type = TextInputType.Date;
						break;
					case var _ when textBoxType.Val.Value == TextBoxFormFieldValues.Number:
						ti.Type = TextInputType.Number;
						break;
					case var _ when textBoxType.Val.Value == TextBoxFormFieldValues.Regular:
						ti.Type = TextInputType.Text;
						break;
					default:
						ti.Type = TextInputType.Text;
						break;
				}
			}
			else
			{
				ti.Type = TextInputType.Text;
			}

			return ti;
		}

		private DropDown CreateDropDown(DropDownListFormField drop)
		{
			var dropDown = new DropDown();
			dropDown.Items = new List<string>();
			// Entries stay in document order. An entry without a value becomes an empty string, so
			// list positions match the declared entries.
			foreach (var declaredItem in drop.Elements<ListEntryFormField>())
			{
				string item;
				if (declaredItem.Val != null && declaredItem.Val.HasValue)
				{
					item = declaredItem.Val.Value;
				}
				else
				{
					item = string.Empty;
				}
				dropDown.Items.Add(item);
			}

			var index = drop.GetFirstChild<DefaultDropDownListItemIndex>();
			if (index != null && index.Val != null && index.Val.HasValue)
			{
				// The index is copied as is and is not checked against the number of Items.
				dropDown.SelectedItemIndex = index.Val.Value;
			}
			return dropDown;
		}

		private void WriteDrawing(DocumentFormat.OpenXml.Wordprocessing.Drawing drawing)
		{
			string instructionText;
			// ConvertDrawing returns the shape and, through instructionText, optional field code.
			// A null shape means nothing is added, even when instruction text is returned.
			var shape = owner.shapeConverter.ConvertDrawing(drawing.Inline, drawing.Anchor, CurrentPart, out instructionText);
			if (shape != null)
			{
				// When instruction text exists, the shape becomes the result of a field. The
				// instruction is a resource prefix plus the text, closed by the same resource
				// string used around hyperlink targets.
				if (instructionText != null)
				{
					collectionStack.Peek().AddRange(new Element[]
					{
						new FieldStart(), new FieldInstructionText(ResourceStrings.hwa(1626242621) + instructionText + ResourceStrings.hwa(1626225159)), new FieldSeparator()
					});
				}
				collectionStack.Peek().Add(shape);
				if (instructionText != null)
				{
					collectionStack.Peek().AddRange(new Element[]
					{
						new FieldEnd()
					});
				}
			}
		}

		/// <summary>
		/// Shape types are stored on the owner's VML converter, not on this body converter.
		/// </summary>
		private void RegisterShapeType(DocumentFormat.OpenXml.Vml.Shapetype shapeType)
		{
			owner.vmlShapeConverter.RegisterShapeType(shapeType);
		}

		private void WriteVmlShape(DocumentFormat.OpenXml.Vml.Shape shape)
		{
			var s = owner.vmlShapeConverter.CreateShape(CurrentPart, shape);
			if (s != null)
			{
				collectionStack.Peek().Add(s);
			}
		}

		private void WriteVmlLine(DocumentFormat.OpenXml.Vml.Line line)
		{
			var s = owner.vmlShapeConverter.CreateShape(CurrentPart, line);
			if (s != null)
			{
				collectionStack.Peek().Add(s);
			}
		}

		private void WriteVmlRectangle(DocumentFormat.OpenXml.Vml.Rectangle rectangle)
		{
			var s = owner.vmlShapeConverter.CreateShape(CurrentPart, rectangle);
			if (s != null)
			{
				collectionStack.Peek().Add(s);
			}
		}

		private void WriteVmlRoundRectangle(DocumentFormat.OpenXml.Vml.RoundRectangle roundRectangle)
		{
			var s = owner.vmlShapeConverter.CreateShape(CurrentPart, roundRectangle);
			if (s != null)
			{
				collectionStack.Peek().Add(s);
			}
		}

		/// <summary>
		/// Lists the three kinds of story a body converter can process: the main body, headers and
		/// footers, and text boxes.
		/// </summary>
		internal enum StoryKind
		{
			Body,
			HeaderFooter,
			TextBox
		};
		/// <summary>
		/// Holds the state of a table while it is being built: the target table, the cells placed
		/// so far, the current row and column, and the row and column index assigned to each Open
		/// XML cell.
		/// </summary>
		internal sealed class PendingBlock
		{
			public Cyledex.Documents.ObjectModel.Tables.Table Table;
			public SparseGrid<Cyledex.Documents.ObjectModel.Tables.TableCell> Cells = new SparseGrid<Cyledex.Documents.ObjectModel.Tables.TableCell>(true);
			public int RowIndex;
			public int ColumnIndex;
			public Dictionary<TableCell, int> CellColumnIndex = new Dictionary<TableCell, int>();
			public Dictionary<TableCell, int> CellRowIndex = new Dictionary<TableCell, int>();

		}
	}
}
